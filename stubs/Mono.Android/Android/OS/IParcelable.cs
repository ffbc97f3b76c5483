// Stand-in for Mono.Android: Android.OS.IParcelable, an object an intent or bundle can carry.
namespace Android.OS
{
    /// <summary>
    /// Marks an object that intents and bundles can carry as an extra.
    /// </summary>
    public interface IParcelable
    {
    }
}
