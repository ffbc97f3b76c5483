/*
 * Turns Android touches on a PlotView into PanZoom and DoubleTap calls on the element. Each event
 * goes first through HandlePanZoom, which tracks up to two pointers and their movement per event,
 * and then through a GestureDetector whose listener reports double taps. One finger pans by its
 * own movement. Two fingers pan by the move of their center and zoom by how their movements
 * differ. Nothing reaches the element until the summed movement since the last touch down passes a
 * threshold.
 */
using System.Collections.Generic;
using System.Linq;
using SkiaSharp.Views.Forms;
using SkiaSharp.Views.Android;
using Android.Views;
using Xamarin.Forms.Platform.Android;
using MineTra.Controls;
using Xamarin.Forms;
using MineTra.Utilities;

[assembly: ExportRenderer(typeof(PlotView), typeof(MineTra.Droid.Controls.PlotViewRenderer))]

namespace MineTra.Droid.Controls
{
	public partial class PlotViewRenderer : SKCanvasViewRenderer
	{

		#region Private classes

		/// <summary>
		/// A tracked pointer: its last position, and its movement since the previous move event,
		/// which is reset after each handled move.
		/// </summary>
		private class TouchState
		{
			public Point Position;

			public Point Delta;

			public int TouchID;

			public TouchState(int touchID, float x, float y)
			{
				TouchID = touchID;
				Position = new Point(x, y);
				Delta = new Point(0, 0);
			}

			public void Update(Point p)
			{
				Delta.X = p.X - Position.X;
				Delta.Y = p.Y - Position.Y;
				Position.X = p.X;
				Position.Y = p.Y;
			}

			public void ZeroDelta()
			{
				Delta.X = 0;
				Delta.Y = 0;
			}
		}

		MyDoubleTapListener _listener;
		GestureDetector _detector;

		#endregion

		#region Instance fields

		List<TouchState> activeTouches = new List<TouchState>();

		/// <summary>
		/// Offset between the two touches when the second one went down; only its sign is used, to
		/// set the direction of each scale value.
		/// </summary>
		VectorF startingDistance;
		/// <summary>
		/// Center of the two touches as of the last handled event, so each move gives the pan step
		/// since then.
		/// </summary>
		Point zoomCenter;

		readonly int movementThreshold = 10;
		/// <summary>
		/// Sum of absolute pixel moves since the last touch down; IsActive compares it with
		/// movementThreshold.
		/// </summary>
		int movementSum;

		#endregion

		#region Properties
		/// <summary>
		/// The touch trackers movement has to be above some threshold to be considered active
		/// This is to prevent the trackers from performing an action while the touch is still mean
		/// </summary>
		public bool IsActive { get { return movementSum > movementThreshold; } }

		#endregion

		#region Lifecycle

		public PlotViewRenderer(Android.Content.Context context) : base(context)
		{
			_listener = new MyDoubleTapListener();
			_listener.DoubleTap += _listener_DoubleTap;
			_detector = new GestureDetector(context, _listener);
		}

		private void _listener_DoubleTap(object sender, Android.Views.MotionEvent e)
		{
            var element = (IPlotView)this.Element;
            try
            {
    			element?.DoubleTap(e.GetX(), e.GetY());
            }
            catch (Java.Lang.IllegalArgumentException ex) { }
		}

		protected override void OnElementChanged(ElementChangedEventArgs<SkiaSharp.Views.Forms.SKCanvasView> e)
		{
			base.OnElementChanged(e);

			// Detaches the handlers when the element goes away and attaches them when the renderer
			// gets its first element; touch state is cleared in both cases, so no pointer carries
			// over.
			if (e.NewElement == null)
			{
				activeTouches.Clear();
				GenericMotion -= HandleGenericMotion;
				Touch -= HandleTouch;
			}
			if (e.OldElement == null)
			{
				activeTouches.Clear();
				GenericMotion += HandleGenericMotion;
				Touch += HandleTouch;
			}
		}
		#endregion

		#region Interactions

		void HandleTouch (object sender, TouchEventArgs e)
		{
			HandlePanZoom (e.Event);
			_detector.OnTouchEvent(e.Event);
		}

		void HandleGenericMotion (object sender, GenericMotionEventArgs e)
		{
			HandlePanZoom(e.Event);
			_detector.OnTouchEvent(e.Event);
		}

		void CalculateStartingDistance()
		{
			if (activeTouches.Count == 1)
			{
				startingDistance.Set(0, 0);
				return;
			}

			if (activeTouches.Count == 2)
			{
				var touch1 = activeTouches[0];
				var touch2 = activeTouches[1];

				zoomCenter = PointMath.Center(touch1.Position, touch2.Position);
				startingDistance.Set(PointMath.Substract(touch1.Position, touch2.Position));
			}
		}

		bool HandlePanZoom (MotionEvent args)
		{
			int index = args.ActionIndex;
			int id = args.GetPointerId (index);

            try
            {
    			switch (args.ActionMasked)
    			{
				case MotionEventActions.Down:
				case MotionEventActions.PointerDown:
				{
					// Pointers beyond the second are ignored, and each accepted down restarts the
					// threshold count.
					if (activeTouches.Count < 2)
					{
						var state = new TouchState(id, args.GetX(index), args.GetY(index));
						activeTouches.Add(state);
						movementSum = 0;
						CalculateStartingDistance();
					}
				}
				break;
				case MotionEventActions.Move:
                {
                    var element = (IPlotView)this.Element;

					// A move event carries every pointer, so each one is read by its position in
					// the event rather than by ActionIndex; untracked pointers are skipped.
					index = 0;

					while (index < args.PointerCount)
					{
						id = args.GetPointerId(index);

                        var pos = new Point()
                        {
                            X = args.GetX(index),
                            Y = args.GetY(index)
                        };

						var state = activeTouches.FirstOrDefault(x => x.TouchID == id);
						state?.Update(pos);

						index++;
					}

					// With one finger moving 4 and 3 pixels per event, the sum is 7 after the
					// first move and 14 after the second, so panning starts with the second
					// event's (4, 3).
					if (activeTouches.Count == 1)
					{
						var touch = activeTouches[0];

						movementSum += (int)System.Math.Abs(touch.Delta.X);
						movementSum += (int)System.Math.Abs(touch.Delta.Y);

						if (this.IsActive && element != null)
						{
							element.PanZoom((float)touch.Delta.X, (float)touch.Delta.Y, 0, 0);
						}
					}
					else if (activeTouches.Count == 2)
					{
						var touch1 = activeTouches[0];
						var touch2 = activeTouches[1];

						var centerMove = PointMath.Substract(PointMath.Center(touch1.Position, touch2.Position), zoomCenter);
						zoomCenter = PointMath.Center(touch1.Position, touch2.Position);

						// The zoom comes from how the two touches' movements differ; equal
						// movements cancel out and leave a pure pan.
						var distanceChange = PointMath.Substract(touch1.Delta, touch2.Delta);

						movementSum += (int)System.Math.Abs(touch1.Delta.X);
						movementSum += (int)System.Math.Abs(touch1.Delta.Y);

						movementSum += (int)System.Math.Abs(touch2.Delta.X);
						movementSum += (int)System.Math.Abs(touch2.Delta.Y);

						// Math.Sign gives 0 when the starting offset on an axis was 0, so that
						// axis never zooms; the Y value is also negated.
						double scaleX =  (distanceChange.X * System.Math.Sign(startingDistance.X));
						double scaleY = (-1) * (distanceChange.Y * System.Math.Sign(startingDistance.Y));

						if (this.IsActive && element != null)
						{
							element.PanZoom((float) centerMove.X, (float) centerMove.Y, (float) scaleX, (float) scaleY);
						}
					}

					// Clearing the deltas makes the next move measure only its own motion.
					activeTouches.ForEach(x => x.ZeroDelta());
				}
				break;
				case MotionEventActions.Up:
				case MotionEventActions.PointerUp:
				{
					activeTouches.RemoveAll(x => x.TouchID == id);
				}
				break;
				case MotionEventActions.Cancel:
				{
					activeTouches.Clear();
				}
				break;
			}
            }
            catch (Java.Lang.IllegalArgumentException ex) { }

			return true;
		}
		#endregion
	}
}
