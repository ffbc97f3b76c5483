// Stand-in for Mono.Android: Android.Graphics.PorterDuff, how a colour is blended over another.
namespace Android.Graphics
{
    /// <summary>
    /// Porter-Duff blending.
    /// </summary>
    public static class PorterDuff
    {
        /// <summary>
        /// Blend modes.
        /// </summary>
        public enum Mode
        {
            /// <summary>The source colour where the destination is opaque.</summary>
            SrcAtop,
        }
    }
}
