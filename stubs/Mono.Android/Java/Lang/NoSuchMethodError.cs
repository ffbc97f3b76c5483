// Stand-in for Mono.Android: Java.Lang.NoSuchMethodError, raised when an API the app calls is
// missing from the phone's Android version.
namespace Java.Lang
{
    /// <summary>
    /// The called Android method does not exist on this phone.
    /// </summary>
    public class NoSuchMethodError : System.Exception
    {
        public NoSuchMethodError(string message)
            : base(message)
        {
        }
    }
}
