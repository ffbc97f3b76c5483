// Stand-in for Mono.Android: Android.Views.MotionEventActions, what a touch event reports.
namespace Android.Views
{
    /// <summary>
    /// The action of a touch event (the masked action).
    /// </summary>
    public enum MotionEventActions
    {
        /// <summary>The first finger touched.</summary>
        Down = 0,

        /// <summary>The last finger lifted.</summary>
        Up = 1,

        /// <summary>Fingers moved.</summary>
        Move = 2,

        /// <summary>The gesture was cancelled.</summary>
        Cancel = 3,

        /// <summary>Another finger touched.</summary>
        PointerDown = 5,

        /// <summary>A finger lifted while others stay.</summary>
        PointerUp = 6,
    }
}
