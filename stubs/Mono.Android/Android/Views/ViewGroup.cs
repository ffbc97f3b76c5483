// Stand-in for Mono.Android: Android.Views.ViewGroup, a view that holds child views.
using System.Collections.Generic;
using Android.Content;

namespace Android.Views
{
    /// <summary>
    /// A view holding child views.
    /// </summary>
    public class ViewGroup : View
    {
        private readonly List<View> m_Children = new List<View>();

        /// <summary>
        /// An empty group in the context.
        /// </summary>
        public ViewGroup(Context context) : base(context)
        {
        }

        /// <summary>
        /// Adds a child at the end.
        /// </summary>
        public void AddView(View child)
        {
            m_Children.Add(child);
        }

        /// <summary>
        /// Removes a child.
        /// </summary>
        public void RemoveView(View child)
        {
            m_Children.Remove(child);
        }

        /// <summary>
        /// [phone] The group and its children were put on the screen.
        /// </summary>
        public override void DispatchAttachedToWindow()
        {
            base.DispatchAttachedToWindow();
            foreach (var child in m_Children.ToArray())
            {
                child.DispatchAttachedToWindow();
            }
        }
    }
}
