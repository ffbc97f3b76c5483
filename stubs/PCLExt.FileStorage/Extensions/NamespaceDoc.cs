// Stand-in for PCLExt.FileStorage: the PCLExt.FileStorage.Extensions namespace, which the app names in a using.
using System.Runtime.CompilerServices;

namespace PCLExt.FileStorage.Extensions
{
    /// <summary>
    /// The app names this namespace in a using (Views/Indicators/InfoView.xaml.cs) but calls none
    /// of its members; this type only makes the namespace exist.
    /// </summary>
    [CompilerGenerated]
    internal static class NamespaceDoc
    {
    }
}
