// Stand-in for Mono.Android: Android.Views.IMenu, the options menu of the toolbar.
namespace Android.Views
{
    /// <summary>
    /// The options menu of an activity's toolbar.
    /// </summary>
    public interface IMenu
    {
        /// <summary>
        /// Adds an item with its group, id, order and title.
        /// </summary>
        IMenuItem Add(int groupId, int itemId, int order, string title);
    }
}
