// Stand-in for Prism.Forms: names one subscription.
namespace Prism.Events
{
    /// <summary>
    /// Returned by Subscribe; give it to Unsubscribe to end that subscription.
    /// </summary>
    public sealed class SubscriptionToken
    {
    }
}
