// Part of the phone (stubs/Phone), the stand-in for the Android phone and the person holding it:
// what the phone's screen shows of the Xamarin.Forms pages, and where a tap, a typed text or a pick lands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Input;
using Xamarin.Forms;

namespace Phone
{
    /// <summary>
    /// One thing the screen shows: its text, what kind it is and the element behind it.
    /// </summary>
    public class ScreenItem
    {
        /// <summary>Text as printed.</summary>
        public string Text;

        /// <summary>The element behind the text.</summary>
        public Element Element;

        /// <summary>The row (list item) the element stands in, if any.</summary>
        public string Row;

        /// <summary>What a tap on it does, if anything.</summary>
        public Action Tap;
    }

    /// <summary>
    /// Walks the visible elements of a page in order and prints them: label text, [entry: text], (button),
    /// [switch: on|off], [picker: item], labels painted on a canvas as text, list rows as "- ...", group headers of grouped lists as lines; " [invalid]"
    /// follows a control that shows a validation error, " [disabled]" one that is not enabled.
    /// </summary>
    public class Screen
    {
        readonly Dictionary<object, View> m_ItemViews = new Dictionary<object, View>();
        string m_Row;

        /// <summary>The items of the last walk.</summary>
        public List<ScreenItem> Items { get; } = new List<ScreenItem>();

        /// <summary>Walks the element and returns its lines.</summary>
        public List<string> Walk(Element root)
        {
            Items.Clear();
            m_Row = null;
            Visit(root, null);
            return Items.Select(i => i.Text).ToList();
        }

        /// <summary>The name of an icon-font glyph: its key in the application's resources.</summary>
        public static string GlyphName(string text)
        {
            if (!IsGlyph(text))
            {
                return text;
            }
            var resources = Application.Current?.Resources;
            if (resources != null)
            {
                foreach (var pair in resources)
                {
                    if (pair.Value is string s && s == text)
                    {
                        return pair.Key;
                    }
                }
            }
            return "icon";
        }

        void Add(string text, Element element, Action tap)
        {
            if (!string.IsNullOrWhiteSpace(text))
            {
                string disabled = element is VisualElement visual && !(element is Label) && !visual.IsEnabled ? " [disabled]" : "";
                Items.Add(new ScreenItem { Text = (m_Row != null ? "  " : "") + text + disabled, Element = element, Row = m_Row, Tap = tap });
            }
        }

        static bool Visible(Element e) => !(e is VisualElement v) || v.IsVisible;

        static Action TapOf(Element e)
        {
            if (e is View view)
            {
                var tap = view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                if (tap != null)
                {
                    return () => typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(tap, new object[] { view });
                }
            }
            if (e is IButtonController button && e is VisualElement ve)
            {
                return () =>
                {
                    if (ve.IsEnabled)
                    {
                        button.SendPressed();
                        button.SendReleased();
                        button.SendClicked();
                    }
                };
            }
            var commandProperty = e.GetType().GetField("CommandProperty", BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy)?.GetValue(null) as BindableProperty;
            if (commandProperty != null && e.GetValue(commandProperty) is ICommand command)
            {
                var parameterProperty = e.GetType().GetField("CommandParameterProperty", BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy)?.GetValue(null) as BindableProperty;
                var touch = e.GetType().GetMethod("Tap", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (touch != null)
                {
                    return () => touch.Invoke(e, null);
                }
                return () =>
                {
                    var parameter = parameterProperty != null ? e.GetValue(parameterProperty) : null;
                    if (command.CanExecute(parameter))
                    {
                        command.Execute(parameter);
                    }
                };
            }
            return null;
        }

        static string TextOf(Element e)
        {
            switch (e)
            {
                case Label label when label.TextType == TextType.Html && label.Text != null:
                    return System.Net.WebUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Replace(label.Text, "<[^>]+>", "")).Trim();
                case Label label:
                    return GlyphName(label.FormattedText != null ? label.FormattedText.ToString() : label.Text);
                case Button button:
                    return button.Text;
                case Span span:
                    return span.Text;
                default:
                    return null;
            }
        }

        /// <summary>The texts under an element, joined.</summary>
        string Inner(Element e)
        {
            var inner = new Screen();
            inner.m_ItemViews.Clear();
            foreach (var pair in m_ItemViews)
            {
                inner.m_ItemViews[pair.Key] = pair.Value;
            }
            inner.Visit(e, null, true);
            var texts = inner.Items.Where(i => !(i.Element is Label label && IsGlyph(label.Text))).ToList();
            return string.Join(" ", (texts.Count > 0 ? texts : inner.Items).Select(i => Unbracket(i)));
        }

        /// <summary>The item's text without the one pair of brackets the phone puts around a button, image or indicator.</summary>
        static string Unbracket(ScreenItem item)
        {
            string text = item.Text.Trim();
            bool bracketed = item.Element is Button || item.Element is ImageButton || item.Element is Image || item.Element is ActivityIndicator;
            return bracketed && text.StartsWith("(") && text.EndsWith(")") ? text.Substring(1, text.Length - 2) : text;
        }

        void Visit(Element e, Action tapParent, bool inside = false)
        {
            if (e == null || !Visible(e))
            {
                return;
            }
            var tap = TapOf(e);
            if (tap != null && !inside && !(e is Button) && !(e is ImageButton) && !(e is ListView) && !(e is ItemsView) && HasChildren(e) && !HasInput(e))
            {
                string text = Inner(e);
                Add("(" + (string.IsNullOrWhiteSpace(text) ? "icon" : text) + ")" + Invalid(e), e, tap);
                VisitNestedTaps(e);
                return;
            }
            switch (e)
            {
                case Label label:
                    if (IsGlyph(label.Text) && tap == null && !inside)
                    {
                        return;
                    }
                    Add(TextOf(label), label, tap ?? tapParent);
                    return;
                case Button button:
                    Add("(" + (string.IsNullOrEmpty(button.Text) ? GlyphName(button.ImageSource?.ToString()) : button.Text) + ")", button, tap);
                    return;
                case ImageButton imageButton:
                    Add("(" + Name(imageButton.Source) + ")", imageButton, tap);
                    return;
                case Entry entry:
                    Add("[entry: " + (entry.IsPassword && !string.IsNullOrEmpty(entry.Text) ? new string('*', entry.Text.Length) : entry.Text) + "]" + Invalid(entry), entry, null);
                    return;
                case Editor editor:
                    Add("[editor: " + editor.Text + "]", editor, null);
                    return;
                case Switch sw:
                    // Tapping this switch flips IsToggled even when the switch is not enabled,
                    // unlike an Android switch, which a user cannot toggle while it is disabled.
                    Add("[switch: " + (sw.IsToggled ? "on" : "off") + "]", sw, () => sw.IsToggled = !sw.IsToggled);
                    return;
                case Xamarin.Forms.Picker picker:
                    Add("[picker: " + (picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "") + "]", picker, null);
                    return;
                case ActivityIndicator indicator:
                    if (indicator.IsRunning)
                    {
                        Add("(busy)", indicator, null);
                    }
                    return;
                case Image image:
                    if (tap != null)
                    {
                        Add("(" + Name(image.Source) + ")", image, tap);
                    }
                    return;
                case MineTra.Controls.SkiaLabel skiaLabel:
                    Add(skiaLabel.Text, skiaLabel, tap);
                    return;
                case ListView list:
                    VisitList(list);
                    return;
                case ItemsView items:
                    VisitItems(items);
                    return;
                case SwipeView swipe:
                    Visit(swipe.Content, tapParent, inside);
                    foreach (var item in swipe.RightItems.Concat(swipe.LeftItems).OfType<SwipeItemView>().GroupBy(v => Inner(v)).Select(g => g.First()))
                    {
                        Visit(item.Content, tapParent, inside);
                    }
                    return;
            }
            foreach (var child in Children(e))
            {
                Visit(child, tap ?? tapParent, inside);
            }
        }

        void VisitNestedTaps(Element e)
        {
            foreach (var child in Children(e))
            {
                if (!Visible(child))
                {
                    continue;
                }
                var tap = TapOf(child);
                if (tap != null)
                {
                    string text = child is Label || child is Button ? TextOf(child) : Inner(child);
                    Add("  (" + (string.IsNullOrWhiteSpace(text) ? "icon" : text) + ")", child, tap);
                }
                else
                {
                    VisitNestedTaps(child);
                }
            }
        }

        static string Name(ImageSource source)
        {
            return source is FileImageSource file ? System.IO.Path.GetFileNameWithoutExtension(file.File) : "image";
        }

        /// <summary>" [invalid]" when the control (or the one around an entry) shows a validation error (its HasValidationError).</summary>
        static string Invalid(Element e)
        {
            for (; e is Entry || e is Layout; e = e.Parent)
            {
                var property = e.GetType().GetField("HasValidationErrorProperty", BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy)?.GetValue(null) as BindableProperty;
                if (property != null)
                {
                    return e.GetValue(property) is bool error && error ? " [invalid]" : "";
                }
            }
            return "";
        }

        static bool HasChildren(Element e) => Children(e).Any();

        static bool IsGlyph(string text) => !string.IsNullOrEmpty(text) && text.All(c => c >= '\uE000' && c <= '\uF8FF');

        static bool HasInput(Element e) => Children(e).Any(c => c is InputView || c is Xamarin.Forms.Picker || c is Switch || HasInput(c));

        /// <summary>The visual children of an element.</summary>
        public static IEnumerable<Element> Children(Element e)
        {
            switch (e)
            {
                case ContentPage page:
                    return page.Content != null ? new Element[] { page.Content } : new Element[0];
                case ScrollView scroll:
                    return scroll.Content != null ? new Element[] { scroll.Content } : new Element[0];
                case ContentView view:
                    return view.Content != null ? new Element[] { view.Content } : new Element[0];
                case Layout<View> layout:
                    return layout.Children;
                case ViewCell cell:
                    return cell.View != null ? new Element[] { cell.View } : new Element[0];
                default:
                    return e is IElementController controller ? controller.LogicalChildren : new Element[0];
            }
        }

        void VisitList(ListView list)
        {
            if (list.IsGroupingEnabled)
            {
                VisitGroupedList(list);
                return;
            }
            var cells = list.TemplatedItems;
            for (int i = 0; i < cells.Count; i++)
            {
                Cell cell = cells[i];
                int index = i;
                ListRow(cell, index, () => list.NotifyRowTapped(index, cell));
            }
        }

        /// <summary>A grouped list: each group's header as a line, then its rows.</summary>
        void VisitGroupedList(ListView list)
        {
            var groups = (ITemplatedItemsList<Cell>)list.TemplatedItems;
            for (int g = 0; g < groups.Count; g++)
            {
                var group = groups.GetGroup(g);
                if (group.HeaderContent != null)
                {
                    Visit(group.HeaderContent, null);
                }
                for (int i = 0; i < group.Count; i++)
                {
                    Cell cell = group[i];
                    int groupIndex = g, index = i;
                    ListRow(cell, index, () => list.NotifyRowTapped(groupIndex, index, cell));
                }
            }
        }

        void ListRow(Cell cell, int index, Action tap)
        {
            ScreenItem first = null;
            int before = Items.Count;
            m_Row = "row";
            if (cell is TextCell textCell)
            {
                Add(textCell.Text + (string.IsNullOrEmpty(textCell.Detail) ? "" : " " + textCell.Detail), cell, null);
            }
            else
            {
                Visit(cell, null);
            }
            m_Row = null;
            string row = string.Join(" ", Items.Skip(before).Select(it => it.Text.Trim()));
            if (Items.Count > before)
            {
                first = Items[before];
                first.Text = "- " + first.Text.Trim();
            }
            else
            {
                Items.Add(first = new ScreenItem { Text = "- (row " + (index + 1) + ")" });
            }
            first.Element = first.Element ?? cell;
            first.Tap = first.Tap ?? tap;
            foreach (var item in Items.Skip(before))
            {
                item.Row = row;
            }
        }

        void VisitItems(ItemsView items)
        {
            if (!(items.ItemsSource is IEnumerable source))
            {
                return;
            }
            int index = 0;
            foreach (var item in source)
            {
                if (!m_ItemViews.TryGetValue(item, out View view))
                {
                    var template = items.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, items) : items.ItemTemplate;
                    view = template?.CreateContent() as View ?? new Label { Text = item?.ToString() };
                    view.BindingContext = item;
                    view.Parent = items;
                    m_ItemViews[item] = view;
                }
                int before = Items.Count;
                m_Row = "row";
                Visit(view, null);
                m_Row = null;
                string row = string.Join(" ", Items.Skip(before).Select(it => it.Text.Trim()));
                if (Items.Count == before)
                {
                    Items.Add(new ScreenItem { Text = "- (item " + (index + 1) + ")" });
                }
                var first = Items[before];
                first.Text = "- " + first.Text.Trim();
                object selected = item;
                // A tap sets SelectedItem even when SelectionMode is None, as long as the item's
                // view has no tap of its own. A Xamarin.Forms CollectionView with SelectionMode
                // None selects nothing on a tap. In Multiple mode this stub sets SelectedItem,
                // while the real control adds the item to SelectedItems.
                if (items is SelectableItemsView selectable && (first.Tap == null || selectable.SelectionMode != SelectionMode.None))
                {
                    first.Tap = () =>
                    {
                        // Clearing SelectedItem first makes every tap raise a selection change,
                        // even on the item already selected. In Xamarin.Forms, setting
                        // SelectedItem to its current value raises nothing.
                        selectable.SelectedItem = null;
                        selectable.SelectedItem = selected;
                    };
                }
                foreach (var it in Items.Skip(before))
                {
                    it.Row = row;
                }
                index++;
            }
        }

        /// <summary>Finds the item that shows the text: a tappable one first, within the row named before " > " if given.</summary>
        public ScreenItem Find(string text, Func<ScreenItem, bool> accept = null)
        {
            string row = null;
            int split = text.IndexOf(" > ", StringComparison.Ordinal);
            if (split >= 0)
            {
                row = text.Substring(0, split).Trim();
                text = text.Substring(split + 3).Trim();
            }
            var candidates = Items.Where(i => row == null || (i.Row != null && i.Row.IndexOf(row, StringComparison.OrdinalIgnoreCase) >= 0)).Where(i => accept == null || accept(i)).ToList();
            string Clean(string s) => s.Trim().TrimStart('-', ' ').Trim('(', ')', ' ');
            return candidates.FirstOrDefault(i => Clean(i.Text).Equals(text, StringComparison.OrdinalIgnoreCase) && i.Tap != null)
                ?? candidates.FirstOrDefault(i => Clean(i.Text).Equals(text, StringComparison.OrdinalIgnoreCase))
                ?? candidates.FirstOrDefault(i => i.Text.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0 && i.Tap != null)
                ?? candidates.FirstOrDefault(i => i.Text.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        /// <summary>Finds the input (entry, editor, picker or switch) that the field name labels: the input whose
        /// nearest text before it contains the name, or whose placeholder does.</summary>
        public ScreenItem FindInput<T>(string field) where T : Element
        {
            string last = null;
            foreach (var item in Items)
            {
                if (item.Element is T)
                {
                    string placeholder = (item.Element as Entry)?.Placeholder ?? (item.Element as Xamarin.Forms.Picker)?.Title;
                    if ((last != null && last.IndexOf(field, StringComparison.OrdinalIgnoreCase) >= 0)
                        || (placeholder != null && placeholder.IndexOf(field, StringComparison.OrdinalIgnoreCase) >= 0))
                    {
                        return item;
                    }
                }
                else if (!(item.Element is InputView) && !(item.Element is Xamarin.Forms.Picker) && !(item.Element is Switch))
                {
                    last = item.Text;
                }
            }
            return null;
        }
    }
}
