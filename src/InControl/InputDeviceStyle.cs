/*
 * Controller families a device can be tagged with, from Xbox and PlayStation pads to Nintendo
 * consoles and VR headsets, with Unknown first.
 */
namespace InControl
{
	public enum InputDeviceStyle
	{
		Unknown,
		Xbox360,
		XboxOne,
		PlayStation2,
		PlayStation3,
		PlayStation4,
		PlayStationVita,
		PlayStationMove,
		Ouya,
		Steam,
		AppleMFi,
		AmazonFireTV,
		NVIDIAShield,
		NintendoNES,
		NintendoSNES,
		Nintendo64,
		NintendoGameCube,
		NintendoWii,
		NintendoWiiU,
		NintendoSwitch,
		Vive,
		Oculus
	}
}
