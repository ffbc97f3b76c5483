/*
 * A recycling list view that never keeps a selection and turns each tap into a call of its
 * bindable Command with the tapped item. The command runs only when it is set and CanExecute
 * accepts that item.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace MineTra.Controls
{
    public class ProjectsListView : ListView
    {
        public ProjectsListView() : base(ListViewCachingStrategy.RecycleElement)
        {
            ItemTapped += OnItemTapped;
            ItemSelected += OnItemSelected;
        }

        protected override Cell CreateDefault(object item)
        {
            return base.CreateDefault(item);
        }

        protected override void SetupContent(Cell content, int index)
        {
            base.SetupContent(content, index);
        }

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create("Command", typeof(ICommand), typeof(CommandAwareListView));

        private void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing every selection straight away keeps rows from staying highlighted.
            SelectedItem = null;
        }

        public ICommand Command
        {
            get { return (ICommand) GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            // With no command bound, taps do nothing.
            if (Command == null)
            {
                return;
            }

            if (!Command.CanExecute(e.Item))
            {
                return;
            }


            // The selection is cleared before the command runs, so the list is already reset when
            // the command acts on the item.
            SelectedItem = null;
            Command.Execute(e.Item);
        }
    }
}
