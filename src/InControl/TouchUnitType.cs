/*
 * Two touch measurement units: percent and pixels.
 */
namespace InControl
{
	public enum TouchUnitType
	{
		Percent,
		Pixels
	}
}
