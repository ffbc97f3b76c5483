// Stand-in for Xamarin.CommunityToolkit: the Xamarin.CommunityToolkit.Behaviors namespace, which the app names in a using.
using System.Runtime.CompilerServices;

namespace Xamarin.CommunityToolkit.Behaviors
{
    /// <summary>
    /// The app names this namespace in a using (Views/Indicators/InfoView.xaml.cs) but calls none of its members; this type only
    /// makes the namespace exist.
    /// </summary>
    [CompilerGenerated]
    internal static class NamespaceDoc
    {
    }
}
