namespace MineTra.Controls
{
    /// <summary>
    /// ListView that passes each tapped item to Command; ProjectsListView is the same list, so
    /// this name takes all of it.
    /// </summary>
    public class CommandAwareListView : ProjectsListView
    {
    }
}
