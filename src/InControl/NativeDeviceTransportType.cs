/*
 * Device transport types stored as ushort, with Unknown fixed at zero.
 */
namespace InControl
{
	// @cond nodoc
	public enum NativeDeviceTransportType : ushort
	{
		Unknown = 0,
		USB,
		Bluetooth
	}
	// @endcond
}
