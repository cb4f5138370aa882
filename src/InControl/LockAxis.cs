/*
 * Axis lock choice: none, horizontal or vertical.
 */
namespace InControl
{
	public enum LockAxis
	{
		None,
		Horizontal,
		Vertical
	}
}
