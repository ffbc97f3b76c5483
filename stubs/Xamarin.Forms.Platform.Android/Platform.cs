// Stand-in for Xamarin.Forms.Platform.Android: Platform, which creates the renderers of the elements on the screen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Android.Content;
using Android.Views;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Puts pages on the phone's screen: lays the page out to the screen and gives each of its
    /// elements whose type has a renderer exported with [assembly: ExportRenderer] (the most derived
    /// registered type) its renderer, made with the activity as context when it takes one, once per
    /// element.
    /// </summary>
    public static class Platform
    {
        private static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> s_Renderers = new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();
        private static WeakReference<Page> s_ShownPage = new WeakReference<Page>(null);

        /// <summary>
        /// The renderer of the element, or null when it has none.
        /// </summary>
        public static IVisualElementRenderer GetRenderer(VisualElement element)
        {
            return s_Renderers.TryGetValue(element, out var renderer) ? renderer : null;
        }

        /// <summary>
        /// [phone] Shows the page, on the UI thread: its elements (list rows included) join the
        /// platform, the page is laid out to the screen, the renderers its elements lack are created
        /// and given their element (OnElementChanged); the page shown before is hidden and this one is
        /// made visible (OnVisibilityChanged).
        /// </summary>
        public static void ShowPage(Page page)
        {
            Forms.UiThread.Invoke(() =>
            {
                var elements = Elements(page).OfType<VisualElement>().ToList();
                foreach (var element in elements)
                {
                    element.IsPlatformEnabled = true;
                }
                var screen = Device.Info.ScaledScreenSize;
                page.Layout(new Rectangle(0, 0, screen.Width, screen.Height));

                var created = new List<IVisualElementRenderer>();
                foreach (var element in elements)
                {
                    if (!s_Renderers.TryGetValue(element, out _))
                    {
                        var type = Registrar.Registered.GetHandlerType(element.GetType());
                        if (type != null && typeof(IVisualElementRenderer).IsAssignableFrom(type))
                        {
                            var renderer = (IVisualElementRenderer)(type.GetConstructor(new[] { typeof(Context) }) != null
                                ? Activator.CreateInstance(type, Forms.Context)
                                : Activator.CreateInstance(type));
                            s_Renderers.Add(element, renderer);
                            renderer.SetElement(element);
                            created.Add(renderer);
                        }
                    }
                }

                if (s_ShownPage.TryGetTarget(out var shown) && shown != page && GetRenderer(shown) is IVisualElementRenderer hidden)
                {
                    hidden.View.Visibility = ViewStates.Gone;
                }
                s_ShownPage.SetTarget(page);
                foreach (var renderer in created)
                {
                    renderer.View.DispatchAttachedToWindow();
                }
                var pageRenderer = GetRenderer(page);
                if (pageRenderer != null)
                {
                    pageRenderer.View.Visibility = ViewStates.Visible;
                }
            });
        }

        private static IEnumerable<Element> Elements(Element root)
        {
            yield return root;
            foreach (var child in ((IElementController)root).LogicalChildren)
            {
                foreach (var element in Elements(child))
                {
                    yield return element;
                }
            }
            if (root is ITemplatedItemsView<Cell> list)
            {
                foreach (var cell in list.TemplatedItems.OfType<ViewCell>().Where(cell => cell.View != null))
                {
                    foreach (var element in Elements(cell.View))
                    {
                        yield return element;
                    }
                }
            }
        }
    }
}
