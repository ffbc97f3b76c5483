using System.Windows.Input;
using Xamarin.Forms;

namespace XLabs.Forms.Controls
{
    /// <summary>
    /// Label that runs NavigateCommand when tapped (the link of XLabs.Forms).
    /// </summary>
    public class HyperLinkLabel : Label
    {
        public static readonly BindableProperty NavigateCommandProperty = BindableProperty.Create(nameof(NavigateCommand), typeof(ICommand), typeof(HyperLinkLabel), null);

        /// <summary>
        /// A tap reaches NavigateCommand through this recognizer, bound to it.
        /// </summary>
        public HyperLinkLabel()
        {
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(NavigateCommand), source: this));
            GestureRecognizers.Add(tap);
        }

        /// <summary>
        /// What the link is about.
        /// </summary>
        public string Subject { get; set; }

        /// <summary>
        /// Run when the link is tapped.
        /// </summary>
        public ICommand NavigateCommand
        {
            get { return (ICommand)GetValue(NavigateCommandProperty); }
            set { SetValue(NavigateCommandProperty, value); }
        }
    }
}
