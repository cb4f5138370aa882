/*
 * Axes a drag may act along: both, horizontal or vertical.
 */
namespace InControl
{
	public enum DragAxis
	{
		Both,
		Horizontal,
		Vertical
	}
}
