// Stand-in for Mono.Android: Java.IO.IOException.
namespace Java.IO
{
    /// <summary>
    /// An I/O operation of the system failed, e.g. a tag's transceive.
    /// </summary>
    public class IOException : Java.Lang.Exception
    {
        public IOException(string message)
            : base(message)
        {
        }
    }
}
