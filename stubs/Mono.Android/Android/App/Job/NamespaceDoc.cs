// Stand-in for Mono.Android: the Android.App.Job namespace, which the app names in a using.
using System.Runtime.CompilerServices;

namespace Android.App.Job
{
    /// <summary>
    /// The app names this namespace in a using (Droid/Nfc/NfcService.cs) but calls none of its
    /// members; this type only makes the namespace exist.
    /// </summary>
    [CompilerGenerated]
    internal static class NamespaceDoc
    {
    }
}
