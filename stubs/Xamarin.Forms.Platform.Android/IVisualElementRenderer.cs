// Stand-in for Xamarin.Forms.Platform.Android: IVisualElementRenderer, what the platform knows of a renderer.
using AView = Android.Views.View;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// A renderer: the element it shows and its Android view.
    /// </summary>
    public interface IVisualElementRenderer
    {
        /// <summary>
        /// The element shown.
        /// </summary>
        VisualElement Element { get; }

        /// <summary>
        /// The renderer's Android view.
        /// </summary>
        AView View { get; }

        /// <summary>
        /// Gives the renderer its element.
        /// </summary>
        void SetElement(VisualElement element);
    }
}
