// Stand-in for Mono.Android: Android.Views.InputMethods.HideSoftInputFlags.
namespace Android.Views.InputMethods
{
    /// <summary>
    /// How the soft keyboard is hidden.
    /// </summary>
    public enum HideSoftInputFlags
    {
        None = 0
    }
}
