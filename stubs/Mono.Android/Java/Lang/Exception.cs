// Stand-in for Mono.Android: Java.Lang.Exception, the base of the Java exceptions the app catches.
namespace Java.Lang
{
    /// <summary>
    /// An exception raised by the Android system.
    /// </summary>
    public class Exception : System.Exception
    {
        public Exception(string message)
            : base(message)
        {
        }
    }
}
