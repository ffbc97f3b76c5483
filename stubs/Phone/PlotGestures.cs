// Part of the phone (stubs/Phone): the person's fingers on a plot: drag, pinch and double tap as the
// Android touch events the screen sends to the plot's renderer.
using System;
using System.Globalization;
using Android.Views;

namespace Phone
{
    /// <summary>
    /// Moves fingers over a view of the given size in pixels, starting from its centre; each gesture
    /// is the sequence of MotionEvents Android gives the view.
    /// </summary>
    public static class PlotGestures
    {
        private const int Steps = 5;

        /// <summary>"DX DY": one finger moves by (DX, DY) pixels.</summary>
        public static void Drag(View view, float width, float height, string args)
        {
            string[] parts = args.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 2)
            {
                throw new PhoneException("usage: drag DX DY");
            }
            float dx = float.Parse(parts[0], CultureInfo.InvariantCulture), dy = float.Parse(parts[1], CultureInfo.InvariantCulture);
            float x = width / 2, y = height / 2;
            Send(view, MotionEventActions.Down, 0, new[] { x }, new[] { y });
            for (int i = 1; i <= Steps; i++)
            {
                Send(view, MotionEventActions.Move, 0, new[] { x + dx * i / Steps }, new[] { y + dy * i / Steps });
            }
            Send(view, MotionEventActions.Up, 0, new[] { x + dx }, new[] { y + dy });
        }

        /// <summary>"F": two fingers on a diagonal about the centre; their distance becomes F times as large.</summary>
        public static void Pinch(View view, float width, float height, string args)
        {
            float factor = float.Parse(args, CultureInfo.InvariantCulture);
            float cx = width / 2, cy = height / 2, d = Math.Min(width, height) / 8;
            Send(view, MotionEventActions.Down, 0, new[] { cx - d }, new[] { cy - d });
            Send(view, MotionEventActions.PointerDown, 1, new[] { cx - d, cx + d }, new[] { cy - d, cy + d });
            float step = d;
            for (int i = 1; i <= Steps; i++)
            {
                step = d * (1 + (factor - 1) * i / Steps);
                Send(view, MotionEventActions.Move, 0, new[] { cx - step, cx + step }, new[] { cy - step, cy + step });
            }
            Send(view, MotionEventActions.PointerUp, 1, new[] { cx - step, cx + step }, new[] { cy - step, cy + step });
            Send(view, MotionEventActions.Up, 0, new[] { cx - step }, new[] { cy - step });
        }

        /// <summary>Two quick taps at the centre.</summary>
        public static void DoubleTap(View view, float width, float height)
        {
            for (int i = 0; i < 2; i++)
            {
                Send(view, MotionEventActions.Down, 0, new[] { width / 2 }, new[] { height / 2 });
                Send(view, MotionEventActions.Up, 0, new[] { width / 2 }, new[] { height / 2 });
            }
        }

        private static void Send(View view, MotionEventActions action, int index, float[] x, float[] y)
        {
            var ids = new int[x.Length];
            for (int i = 0; i < ids.Length; i++)
            {
                ids[i] = i;
            }
            view.DispatchTouchEvent(new MotionEvent(action, index, ids, x, y));
        }
    }
}
