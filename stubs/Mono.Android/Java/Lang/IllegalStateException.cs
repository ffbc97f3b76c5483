// Stand-in for Mono.Android: Java.Lang.IllegalStateException.
namespace Java.Lang
{
    /// <summary>
    /// A system object was used in a state that does not allow it, e.g. a tag not connected.
    /// </summary>
    public class IllegalStateException : Exception
    {
        public IllegalStateException(string message)
            : base(message)
        {
        }
    }
}
