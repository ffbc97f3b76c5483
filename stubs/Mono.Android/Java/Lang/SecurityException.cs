// Stand-in for Mono.Android: Java.Lang.SecurityException.
namespace Java.Lang
{
    /// <summary>
    /// The system refused an operation, e.g. on a tag that is no longer there.
    /// </summary>
    public class SecurityException : Exception
    {
        public SecurityException(string message)
            : base(message)
        {
        }
    }
}
