// Stand-in for Mono.Android: Java.Lang.IllegalArgumentException.
namespace Java.Lang
{
    /// <summary>
    /// A system call was given an argument it does not take.
    /// </summary>
    public class IllegalArgumentException : Exception
    {
        public IllegalArgumentException(string message)
            : base(message)
        {
        }
    }
}
