/*
 * Defines a navigation button whose settings (menu toggle command and parameter, menu button and
 * chevron visibility, and an image) are bindable properties, so XAML and view models can drive it.
 * The chevron is shown only while the control is enabled, so an override re-announces chevron
 * visibility whenever the enabled state changes. Setting ImageSource also updates HasImageSource
 * through a change callback.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MineTra.Controls
{
    public partial class NavigationButton : ContentViewControl
    {
        public static readonly BindableProperty ToggleMenuCommandProperty =
           BindableProperty.Create("ToggleMenuCommand",
          typeof(ICommand),
          typeof(ContentViewControl),
          null,
          BindingMode.OneWay);

        public static readonly BindableProperty IsMenuButtonVisibleProperty =
           BindableProperty.Create("IsMenuButtonVisible",
          typeof(bool),
          typeof(ContentViewControl),
          false,
          BindingMode.OneWay);

        public static readonly BindableProperty ToggleMenuCommandParameterProperty =
           BindableProperty.Create("ToggleMenuCommandParameter",
          typeof(object),
          typeof(ContentViewControl),
          null,
          BindingMode.OneWay);

        /// <summary>
        /// Defaults to true, but this stored value is only half of what the IsChevronVisible getter
        /// returns; IsEnabled is the other half.
        /// </summary>
        public static readonly BindableProperty IsChevronVisibleProperty =
           BindableProperty.Create("IsChevronVisible",
          typeof(bool),
          typeof(ContentViewControl),
          true,
          BindingMode.OneWay);

        /// <summary>
        /// The change callback keeps HasImageSource in step with this value.
        /// </summary>
        public static readonly BindableProperty ImageSourceProperty =
           BindableProperty.Create("ImageSource",
          typeof(ImageSource),
          typeof(ContentViewControl),
          null,
          BindingMode.OneWay,
          propertyChanged: OnImageSourceChanged);

        public static readonly BindableProperty ImageNameProperty =
           BindableProperty.Create("ImageName",
          typeof(string),
          typeof(ContentViewControl),
          null,
          BindingMode.OneWay);

        /// <summary>
        /// Normally written by OnImageSourceChanged, though a direct set or binding can also change
        /// it until the next image source change.
        /// </summary>
        public static readonly BindableProperty HasImageSourceProperty =
           BindableProperty.Create("HasImageSource",
          typeof(bool),
          typeof(ContentViewControl),
          false,
          BindingMode.OneWay);

        public NavigationButton()
        {
            InitializeComponent();
        }

        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // The IsChevronVisible getter depends on IsEnabled, so bindings to it must be told to
            // re-read when IsEnabled changes, or they would keep showing a stale value.
            if (propertyName == nameof(IsEnabled))
            {
                // This is raised before IsEnabled's own notification.
                base.OnPropertyChanged(nameof(IsChevronVisible));
            }
            base.OnPropertyChanged(propertyName);
        }

        public ICommand ToggleMenuCommand
        {
            get { return (ICommand)GetValue(ToggleMenuCommandProperty); }
            set { SetValue(ToggleMenuCommandProperty, value); }
        }

        public bool IsMenuButtonVisible
        {
            get { return (bool)GetValue(IsMenuButtonVisibleProperty); }
            set { SetValue(IsMenuButtonVisibleProperty, value); }
        }

        public bool IsChevronVisible
        {
            // For example, with a stored value of true and IsEnabled false, this returns false;
            // after IsEnabled becomes true it returns true without the stored value changing.
            get { return IsEnabled && (bool)GetValue(IsChevronVisibleProperty); }
            set { SetValue(IsChevronVisibleProperty, value); }
        }

        public object ToggleMenuCommandParameter
        {
            get { return GetValue(ToggleMenuCommandParameterProperty); }
            set { SetValue(ToggleMenuCommandParameterProperty, value); }
        }

        public ImageSource ImageSource
        {
            get { return (ImageSource)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }

        public ImageSource ImageName
        {
            // The bindable value is a string. The getter turns it into an ImageSource through the
            // string conversion, and the setter keeps a file source's file name.
            get { return (ImageSource)(string)GetValue(ImageNameProperty); }
            // Any value that is not a FileImageSource, including null, stores null here.
            set { SetValue(ImageNameProperty, (value as FileImageSource)?.File); }
        }

        public bool HasImageSource
        {
            get { return (bool)GetValue(HasImageSourceProperty); }
            set { SetValue(HasImageSourceProperty, value); }
        }

        static void OnImageSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var button = (NavigationButton)bindable;
            // A null source gives false; any non-null source object gives true, regardless of
            // whether it can actually load an image.
            button.HasImageSource = newValue is not null;
        }
    }
}
