// Stand-in for Xamarin.CommunityToolkit: ToastOptions, what a toast shows and for how long.
using System;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views.Options
{
    /// <summary>
    /// A toast: its message, colours, corners and how long it stays.
    /// </summary>
    public class ToastOptions
    {
        /// <summary>
        /// The message and how it is written.
        /// </summary>
        public MessageOptions MessageOptions { get; set; } = new MessageOptions();

        /// <summary>
        /// The toast's background colour.
        /// </summary>
        public Color BackgroundColor { get; set; } = Color.Default;

        /// <summary>
        /// How long the toast stays on the screen.
        /// </summary>
        public TimeSpan Duration { get; set; } = TimeSpan.FromSeconds(3);

        /// <summary>
        /// The rounding of the toast's corners.
        /// </summary>
        public CornerRadius CornerRadius { get; set; }
    }
}
