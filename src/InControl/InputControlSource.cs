/*
 * Control source contract that returns a float value and a bool state for a device.
 */
namespace InControl
{
	public interface InputControlSource
	{
		float GetValue( InputDevice inputDevice );

		bool GetState( InputDevice inputDevice );
	}
}
