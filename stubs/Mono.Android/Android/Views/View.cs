// Stand-in for Mono.Android: Android.Views.View, a rectangle of the screen that keeps what is set on it.
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;

namespace Android.Views
{
    /// <summary>
    /// A view: its context, visibility, background, padding, bounds and touch handling. The screen
    /// has no pixels, so nothing is drawn.
    /// </summary>
    public class View
    {
        private ViewStates m_Visibility = ViewStates.Visible;
        private float? m_PivotX;
        private float? m_PivotY;

        /// <summary>
        /// A view in the context (its activity).
        /// </summary>
        public View(Context context)
        {
            Context = context;
        }

        /// <summary>
        /// Raised for each touch event the view gets.
        /// </summary>
        public event EventHandler<TouchEventArgs> Touch;

        /// <summary>
        /// Generic motion events (mouse, trackpad); the phone has neither, so none is raised.
        /// </summary>
#pragma warning disable CS0067
        public event EventHandler<GenericMotionEventArgs> GenericMotion;
#pragma warning restore CS0067

        /// <summary>
        /// The context (activity) the view runs in.
        /// </summary>
        public Context Context { get; }

        /// <summary>
        /// The token of the window the view is in: its activity.
        /// </summary>
        public object WindowToken => Context;

        /// <summary>
        /// Whether the view is shown; a change calls OnVisibilityChanged.
        /// </summary>
        public ViewStates Visibility
        {
            get => m_Visibility;
            set
            {
                if (m_Visibility != value)
                {
                    m_Visibility = value;
                    OnVisibilityChanged(this, value);
                }
            }
        }

        /// <summary>
        /// The background, or null.
        /// </summary>
        public Drawable Background { get; set; }

        /// <summary>Left padding in pixels.</summary>
        public int PaddingLeft { get; private set; }

        /// <summary>Top padding in pixels.</summary>
        public int PaddingTop { get; private set; }

        /// <summary>Right padding in pixels.</summary>
        public int PaddingRight { get; private set; }

        /// <summary>Bottom padding in pixels.</summary>
        public int PaddingBottom { get; private set; }

        /// <summary>Left edge in the parent, pixels.</summary>
        public int Left { get; private set; }

        /// <summary>Top edge in the parent, pixels.</summary>
        public int Top { get; private set; }

        /// <summary>Width in pixels.</summary>
        public int Width { get; private set; }

        /// <summary>Height in pixels.</summary>
        public int Height { get; private set; }

        /// <summary>
        /// X of the point the view rotates and scales about; the centre unless set.
        /// </summary>
        public float PivotX
        {
            get => m_PivotX ?? Width / 2f;
            set => m_PivotX = value;
        }

        /// <summary>
        /// Y of the point the view rotates and scales about; the centre unless set.
        /// </summary>
        public float PivotY
        {
            get => m_PivotY ?? Height / 2f;
            set => m_PivotY = value;
        }

        /// <summary>
        /// True after RequestLayout until the next Layout.
        /// </summary>
        public bool IsLayoutRequested { get; private set; }

        /// <summary>
        /// Whether the view skips OnDraw.
        /// </summary>
        public bool WillNotDraw { get; private set; }

        /// <summary>
        /// Sets a background of the colour.
        /// </summary>
        public void SetBackgroundColor(Color color)
        {
            if (Background is ColorDrawable drawable)
            {
                drawable.Color = color;
            }
            else
            {
                Background = new ColorDrawable(color);
            }
        }

        /// <summary>
        /// Sets the padding in pixels.
        /// </summary>
        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
        }

        /// <summary>
        /// Whether the view skips OnDraw.
        /// </summary>
        public void SetWillNotDraw(bool willNotDraw)
        {
            WillNotDraw = willNotDraw;
        }

        /// <summary>
        /// Asks for the view to be laid out again.
        /// </summary>
        public void RequestLayout()
        {
            IsLayoutRequested = true;
        }

        /// <summary>
        /// Asks for the view to be drawn again; the screen has no pixels, so nothing is drawn.
        /// </summary>
        public void Invalidate()
        {
        }

        /// <summary>
        /// Places the view at the bounds, in pixels of its parent.
        /// </summary>
        public void Layout(int l, int t, int r, int b)
        {
            Left = l;
            Top = t;
            Width = r - l;
            Height = b - t;
            IsLayoutRequested = false;
        }

        /// <summary>
        /// [phone] The view was put on the screen: it learns its visibility (OnVisibilityChanged).
        /// </summary>
        public virtual void DispatchAttachedToWindow()
        {
            OnVisibilityChanged(this, Visibility);
        }

        /// <summary>
        /// Gives a touch event to the view: its Touch handlers, else OnTouchEvent.
        /// </summary>
        public bool DispatchTouchEvent(MotionEvent e)
        {
            var handler = Touch;
            if (handler != null)
            {
                var args = new TouchEventArgs(true, e);
                handler(this, args);
                if (args.Handled)
                {
                    return true;
                }
            }
            return OnTouchEvent(e);
        }

        /// <summary>
        /// A touch event no handler took; not handled unless a subclass does.
        /// </summary>
        public virtual bool OnTouchEvent(MotionEvent e)
        {
            return false;
        }

        /// <summary>
        /// The visibility of the view (or of an ancestor) changed.
        /// </summary>
        protected virtual void OnVisibilityChanged(View changedView, [GeneratedEnum] ViewStates visibility)
        {
        }

        /// <summary>
        /// Draws the view's content.
        /// </summary>
        protected virtual void OnDraw(Canvas canvas)
        {
        }

        /// <summary>
        /// A touch event and whether a handler took it.
        /// </summary>
        public class TouchEventArgs : EventArgs
        {
            /// <summary>
            /// Arguments for the event.
            /// </summary>
            public TouchEventArgs(bool handled, MotionEvent e)
            {
                Handled = handled;
                Event = e;
            }

            /// <summary>
            /// Whether the handler took the event.
            /// </summary>
            public bool Handled { get; set; }

            /// <summary>
            /// The event.
            /// </summary>
            public MotionEvent Event { get; }
        }

        /// <summary>
        /// A generic motion event and whether a handler took it.
        /// </summary>
        public class GenericMotionEventArgs : EventArgs
        {
            /// <summary>
            /// Arguments for the event.
            /// </summary>
            public GenericMotionEventArgs(bool handled, MotionEvent e)
            {
                Handled = handled;
                Event = e;
            }

            /// <summary>
            /// Whether the handler took the event.
            /// </summary>
            public bool Handled { get; set; }

            /// <summary>
            /// The event.
            /// </summary>
            public MotionEvent Event { get; }
        }
    }
}
