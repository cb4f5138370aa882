// Stand-in for InControl's BindingSource and BindingListenOptions (InControl input library): named by src/InControl's BindingSourceListener, no bindings are made.
namespace InControl
{
    public abstract class BindingSource
    {
    }

    public class BindingListenOptions
    {
    }
}
