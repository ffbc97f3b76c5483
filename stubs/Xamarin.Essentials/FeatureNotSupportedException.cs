// Stand-in for Xamarin.Essentials: FeatureNotSupportedException, which the app catches around mail.
using System;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The phone has nothing that can do what was asked. The phone's system opens every intent
    /// this stand-in starts (Context.StartActivity), so nothing here throws it; the app catches it.
    /// </summary>
    public class FeatureNotSupportedException : NotSupportedException
    {
    }
}
