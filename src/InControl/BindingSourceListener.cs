/*
 * Binding listener contract with Reset and a Listen call that returns a BindingSource.
 */
namespace InControl
{
	public interface BindingSourceListener
	{
		void Reset();

		BindingSource Listen( InControl.BindingListenOptions listenOptions, InputDevice device );
	}
}
