// Part of the phone (stubs/Phone): one item of the toolbar's options menu.
using Android.Views;

namespace Phone
{
    /// <summary>
    /// One item of the options menu.
    /// </summary>
    public class PhoneMenuItem : IMenuItem
    {
        /// <summary>Creates the item.</summary>
        public PhoneMenuItem(int itemId, string title)
        {
            ItemId = itemId;
            TitleFormatted = title;
        }

        /// <summary>The item's id.</summary>
        public int ItemId { get; }

        /// <summary>The item's title.</summary>
        public string TitleFormatted { get; }
    }
}
