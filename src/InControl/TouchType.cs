/*
 * Kinds of touch input: direct, indirect, stylus or mouse.
 */
namespace InControl
{
	public enum TouchType
	{
		Direct,
		Indirect,
		Stylus,
		Mouse
	}
}
