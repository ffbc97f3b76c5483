// Stand-in for Xamarin.Forms.Platform.Android: ElementChangedEventArgs, the element a renderer had and has.
using System;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// The element a renderer had and the one it has now.
    /// </summary>
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        /// <summary>
        /// Arguments for the change.
        /// </summary>
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        /// <summary>
        /// The element before, or null.
        /// </summary>
        public TElement OldElement { get; }

        /// <summary>
        /// The element now, or null.
        /// </summary>
        public TElement NewElement { get; }
    }
}
