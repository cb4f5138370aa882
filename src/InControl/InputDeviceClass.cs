/*
 * Broad device classes, from keyboard and mouse to controller, remote and flight stick.
 */
namespace InControl
{
	public enum InputDeviceClass
	{
		Unknown,
		Keyboard,
		Mouse,
		Controller,
		Remote,
		FlightStick
	}
}
