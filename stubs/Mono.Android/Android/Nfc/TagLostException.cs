// Stand-in for Mono.Android: Android.Nfc.TagLostException.
namespace Android.Nfc
{
    /// <summary>
    /// The tag left the field during an operation.
    /// </summary>
    public class TagLostException : Java.IO.IOException
    {
        public TagLostException()
            : base("Tag was lost.")
        {
        }
    }
}
