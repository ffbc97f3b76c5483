// Stand-in for Mono.Android: Android.Content.DialogButtonType, the buttons of an alert dialog.
namespace Android.Content
{
    /// <summary>
    /// The three buttons an alert dialog can have.
    /// </summary>
    public enum DialogButtonType
    {
        /// <summary>The neutral button.</summary>
        Neutral = -3,

        /// <summary>The negative button.</summary>
        Negative = -2,

        /// <summary>The positive button.</summary>
        Positive = -1,
    }
}
