/*
 * Gesture listener nested in PlotViewRenderer that raises DoubleTap with the motion event, then
 * returns the base handler's result.
 */
using System;
using Android.Views;

namespace MineTra.Droid.Controls
{
	public partial class PlotViewRenderer
    {
		public class MyDoubleTapListener : GestureDetector.SimpleOnGestureListener
		{
			public event EventHandler<Android.Views.MotionEvent> DoubleTap;
			public override bool OnDoubleTap(MotionEvent e)
			{
				DoubleTap?.Invoke(this, e);
				return base.OnDoubleTap(e);
			}
		}
	}
}
