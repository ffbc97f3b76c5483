/*
 * A picker control whose item list and current selection are bindable properties, with the
 * selection binding two-way by default. A tap handler passes focus to the inner m_Picker element,
 * so tapping the helper area acts like tapping the picker itself.
 */
namespace MineTra.Controls {
    using System;
    using System.IO;
    using System.Collections.Generic;
    using System.Collections;
    using System.Xml.Serialization;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using Xamarin.CommunityToolkit.UI.Views;
    using MineTra.Enums;

    

    public partial class Picker : ContentViewControl {
        
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create("ItemsSource", typeof(System.Collections.IList), typeof(ContentViewControl), defaultValue: null, validateValue: null);
        
        /// <summary>
        /// The two-way default sends a selection made in the control back to the bound source
        /// without the binding having to say so.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create("SelectedItem", typeof(object), typeof(ContentViewControl), defaultValue: null, validateValue: null, defaultBindingMode: Xamarin.Forms.BindingMode.TwoWay);
        
        public Picker() {
            // This builds the XAML tree and sets m_Picker, which the tap handler relies on.
            this.InitializeComponent();
        }
        
        public System.Collections.IList ItemsSource {
            get {
                return ((System.Collections.IList)(base.GetValue(ItemsSourceProperty)));
            }
            set {
                base.SetValue(ItemsSourceProperty, value);
            }
        }
        
        public object SelectedItem {
            get {
                return base.GetValue(SelectedItemProperty);
            }
            set {
                // A null assignment is ignored, so once this setter has stored an item, it cannot
                // clear the selection.
                if (value != null) {
                    base.SetValue(SelectedItemProperty, value);
                }
            }
        }
        
        private void OnPickerHelperTapped(object sender, EventArgs args) {
            m_Picker.Focus();
        }
    }
}
