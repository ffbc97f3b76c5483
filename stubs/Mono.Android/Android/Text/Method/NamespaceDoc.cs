// Stand-in for Mono.Android: the Android.Text.Method namespace, which the app names in a using.
using System.Runtime.CompilerServices;

namespace Android.Text.Method
{
    /// <summary>
    /// The app names this namespace in a using (Droid/Controls/EditTextRenderer.cs) but calls none of
    /// its members; this type only makes the namespace exist.
    /// </summary>
    [CompilerGenerated]
    internal static class NamespaceDoc
    {
    }
}
