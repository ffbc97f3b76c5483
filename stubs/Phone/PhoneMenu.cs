// Part of the phone (stubs/Phone): the toolbar's options menu, as Android keeps it for the activity.
using System.Collections.Generic;
using Android.Views;

namespace Phone
{
    /// <summary>
    /// The options menu an activity fills in OnCreateOptionsMenu.
    /// </summary>
    public class PhoneMenu : IMenu
    {
        /// <summary>The items, in the order added.</summary>
        public List<PhoneMenuItem> Items { get; } = new List<PhoneMenuItem>();

        /// <summary>Adds an item.</summary>
        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var item = new PhoneMenuItem(itemId, title);
            Items.Add(item);
            return item;
        }
    }
}
