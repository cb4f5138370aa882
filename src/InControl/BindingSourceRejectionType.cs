/*
 * Reasons a binding is rejected: none, a duplicate on the action, or a duplicate on the action
 * set.
 */
namespace InControl
{
	public enum BindingSourceRejectionType
	{
		None,
		DuplicateBindingOnAction,
		DuplicateBindingOnActionSet
	}
}
