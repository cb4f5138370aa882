/*
 * Names the kind of source a binding comes from, or None.
 */
namespace InControl
{
	// @cond nodoc
	public enum BindingSourceType
	{
		None,
		DeviceBindingSource,
		KeyBindingSource,
		MouseBindingSource,
		UnknownDeviceBindingSource
	}
	// @endcond
}
