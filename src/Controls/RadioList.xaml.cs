/*
 * Shows a headed list of tappable rows, one per item of a bound collection, and keeps one row
 * marked as active to match a two-way bound selection. Changes to the source collection, the text
 * style or the selection all pass through the static helpers (AddItems, RemoveItems, ResetItems,
 * UpdateSelected). These helpers keep the Stackitems children and the RadioItems list in the same
 * order. A tap on any row writes that row's value back into ItemSelected. Setting ItemSelected
 * re-runs the active marking.
 */
using MineTra.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

namespace MineTra.Controls
{
    public partial class RadioList : ContentView
    {
        /// <summary>
        /// Mirrors the rows in Stackitems in the same order, so one index addresses both; AddItems
        /// relies on this when it inserts.
        /// </summary>
        private readonly List<RadioListItem> RadioItems = new List<RadioListItem>();
        /// <summary>
        /// One recognizer is shared by every row; the sender of its Tapped event is the row that
        /// was tapped.
        /// </summary>
        private readonly TapGestureRecognizer singleTap = new TapGestureRecognizer();
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create("ItemsSource", typeof(IEnumerable), typeof(RadioList), null, BindingMode.OneWay, null, OnItemsSourceChanged);

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        /// <summary>
        /// If the new collection raises change events, later edits arrive through
        /// OnCollectionChanged. The old collection is unhooked so it no longer changes this
        /// control.
        /// </summary>
        private static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var radioList = bindable as RadioList;
            if (oldValue is INotifyCollectionChanged observableoldValue && radioList != null)
            {
                observableoldValue.CollectionChanged -= radioList.OnCollectionChanged;
            }
            if (newValue is INotifyCollectionChanged observablenewValue && radioList != null)
            {
                observablenewValue.CollectionChanged += radioList.OnCollectionChanged;
            }

            // Rows must exist before UpdateSelected, or the bound selection would have nothing to
            // mark. The rows of the old collection go first.
            ResetItems(radioList);
            // A source that is not an IList gives null here, and AddItems then returns without
            // adding rows.
            AddItems(radioList, newValue as IList);
            UpdateSelected(radioList);
        }

        /// <summary>
        /// Add inserts at the reported start index, and Remove drops matching rows; both re-mark
        /// the selection. Reset only clears the rows, and other actions leave the rows as they are.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    AddItems(this, e.NewItems, e.NewStartingIndex);
                    UpdateSelected(this);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    RemoveItems(this, e.OldItems);
                    UpdateSelected(this);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    ResetItems(this);
                    break;
            }
        }

        public object ItemSelected
        {
            get => GetValue(ItemSelectedProperty);
            set => SetValue(ItemSelectedProperty, value);
        }

        public static readonly BindableProperty ItemSelectedProperty =
          BindableProperty.Create("ItemSelected", typeof(object), typeof(RadioList), null, BindingMode.TwoWay, null, OnItemSelectedChanged);

        /// <summary>
        /// Fires both for a binding update and for a tap, so both paths mark rows the same way.
        /// </summary>
        private static void OnItemSelectedChanged(BindableObject bindable, object oldValue, object newValue)
        {
            UpdateSelected(bindable as RadioList);

        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        public static readonly BindableProperty TextColorProperty =
          BindableProperty.Create("TextColor", typeof(Color), typeof(RadioList), Color.Black, BindingMode.OneWay, null, OnTextColorChanged);

        /// <summary>
        /// Pushes the new colour onto the existing rows; rows made later copy TextColor when
        /// AddItems creates them.
        /// </summary>
        private static void OnTextColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            try
            {
                if (newValue != null)
                {
                    if (bindable is RadioList radioList)
                    {
                        if (radioList.RadioItems != null)
                        {
                            foreach (RadioListItem row in radioList.RadioItems)
                            {
                                row.TextColor = (Color)newValue;
                            }
                        }
                    }
                }
            }
            catch
            {

            }
        }
        public double FontSize
        {
            get => (double)GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }

        public static readonly BindableProperty FontSizeProperty =
              BindableProperty.Create("FontSize", typeof(double), typeof(RadioList), 16.0, BindingMode.OneWay, null, OnFontSizeChanged);

        /// <summary>
        /// Same as OnTextColorChanged but for the size; the default is 16.
        /// </summary>
        private static void OnFontSizeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            try
            {
                if (bindable is RadioList radioList)
                {
                    if (radioList.RadioItems != null)
                    {
                        foreach (RadioListItem row in radioList.RadioItems)
                        {
                            row.FontSize = (double)newValue;
                        }
                    }
                }
            }
            catch
            {

            }
        }

        public Color HeaderTextColor
        {
            get => (Color)GetValue(HeaderTextColorProperty);
            set => SetValue(HeaderTextColorProperty, value);
        }

        public static readonly BindableProperty HeaderTextColorProperty =
          BindableProperty.Create("HeaderTextColor", typeof(Color), typeof(RadioList), Color.Black, BindingMode.OneWay, null, (b, o, n) =>
          {
              (b as RadioList).Title.TextColor = n as Color? ?? Color.Black;
          });

        public double HeaderFontSize
        {
            get => (double)GetValue(HeaderFontSizeProperty);
            set => SetValue(HeaderFontSizeProperty, value);
        }

        public static readonly BindableProperty HeaderFontSizeProperty =
          BindableProperty.Create("HeaderFontSize", typeof(double), typeof(RadioList), 16.0, BindingMode.OneWay, null, (b, o, n) =>
          {
              (b as RadioList).Title.FontSize = n as double? ?? 16;
          });

        public string Header
        {
            get => (string)GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }

        public static readonly BindableProperty HeaderProperty =
              BindableProperty.Create("Header", typeof(string), typeof(RadioList), "", BindingMode.OneWay, null, (b, o, n) =>
              {
                  (b as RadioList).Title.Text = (string)n;
              });


        /// <summary>
        /// A row is active only when its value compares equal to ItemSelected, so if no row
        /// matches, every row ends up inactive.
        /// </summary>
        public static void UpdateSelected(RadioList radioList)
        {
            try
            {
                foreach (RadioListItem item in radioList.RadioItems)
                {
                    item.IsActive = item.value == radioList.ItemSelected;
                }
            }
            catch (Exception)
            {

            }
        }

        public static void ResetItems(RadioList radioList)
        {
            try
            {
                // Both lists are cleared together so they stay in step for the next AddItems.
                radioList.Stackitems.Children.Clear();
                radioList.RadioItems.Clear();
            }
            catch (Exception)
            {

            }
        }
        public static void RemoveItems(RadioList radioList, IList items)
        {
            try
            {
                if (radioList == null || items == null)
                {
                    return;
                }
                foreach (var item in items)
                {
                    // Takes the first row whose value matches, so if the same item is listed
                    // twice, two rows go.
                    RadioListItem row = radioList.RadioItems.Where(x => x.value == item).FirstOrDefault();
                    if (row != null)
                    {
                        radioList.Stackitems.Children.Remove(row);
                        radioList.RadioItems.Remove(row);

                    }
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Inserts the rows from the index on, or appends them when the index is negative.
        /// </summary>
        public static void AddItems(RadioList radioList, IList items, int index = -1)
        {
            try
            {
                if (radioList == null || items == null)
                {
                    return;
                }
                foreach (var item in items)
                {
                    RadioListItem row = new RadioListItem(item)
                    {
                        FontSize = radioList.FontSize,
                        TextColor = radioList.TextColor
                    };
                    row.GestureRecognizers.Add(radioList.singleTap);
                    // A non-negative index rises by one per item, so index 2 with three items puts
                    // them at 2, 3 and 4 in order. With -1 each item is appended at the current
                    // count.
                    int at = index < 0 ? radioList.RadioItems.Count : index++;
                    // The same position is used for the view child and the list entry, which
                    // assumes Stackitems holds nothing but these rows.
                    radioList.Stackitems.Children.Insert(at, row);
                    radioList.RadioItems.Insert(at, row);
                }
            }
            catch (Exception)
            {

            }
        }

        public RadioList()
        {
            // Must come first, since Title and Stackitems are created by the XAML load.
            InitializeComponent();
            singleTap.Tapped += SingleTap_Tapped;
            Title.TextColor = Color.Black;

        }
        private void SingleTap_Tapped(object sender, EventArgs e)
        {
            // Setting the property triggers OnItemSelectedChanged and, through the two-way
            // binding, updates the bound source.
            ItemSelected = (sender as RadioListItem).value;
        }
    }
}
