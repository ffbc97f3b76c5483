/*
 * Contract for list entries that supply the text a list shows.
 */
namespace MineTra.Controls
{
    public interface IListViewItem
    {
        string ItemDisplayText { get;}
    }
}
