/*
 * Gesture callbacks that the platform renderer forwards to a plot control.
 */
namespace MineTra.Controls
{
	public interface IPlotView
	{
		void DoubleTap(float x, float y);
		void PanZoom(float dX, float dY, float zoomX, float zoomY);
	}
}
