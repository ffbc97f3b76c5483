// Stand-in for Mono.Android: Android.Views.IMenuItem, one item of the options menu.
namespace Android.Views
{
    /// <summary>
    /// One item of the options menu.
    /// </summary>
    public interface IMenuItem
    {
        /// <summary>
        /// The id given when the item was added.
        /// </summary>
        int ItemId { get; }

        /// <summary>
        /// The title shown.
        /// </summary>
        string TitleFormatted { get; }
    }
}
