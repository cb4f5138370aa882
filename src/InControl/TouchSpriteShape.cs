/*
 * Two sprite shapes for touch controls: oval and rectangle.
 */
namespace InControl
{
	public enum TouchSpriteShape
	{
		Oval,
		Rectangle
	}
}
