// Stand-in for Mono.Android: Java.Lang.RuntimeException.
namespace Java.Lang
{
    /// <summary>
    /// An unchecked error of the system, e.g. a font asset that cannot be read.
    /// </summary>
    public class RuntimeException : Exception
    {
        public RuntimeException(string message)
            : base(message)
        {
        }
    }
}
