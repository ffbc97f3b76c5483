// Stand-in for Mono.Android: the Java.Util namespace, which the app names in a using.
using System.Runtime.CompilerServices;

namespace Java.Util
{
    /// <summary>
    /// The app names this namespace in a using (Utils/Assets.cs, Droid/Services/BLEPermissionAndroid12.cs)
    /// but calls none of its members; this type only makes the namespace exist.
    /// </summary>
    [CompilerGenerated]
    internal static class NamespaceDoc
    {
    }
}
