/*
 * XInput button states and the four player indices, One through Four.
 */
namespace XInputDotNetPure
{
	public enum ButtonState
	{
		Pressed,
		Released
	};

	/// <summary>
	/// Player index (existing up to 4 controllers)
	/// </summary>
	public enum PlayerIndex
	{
		One,
		Two,
		Three,
		Four
	};
}
