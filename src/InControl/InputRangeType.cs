/*
 * Value ranges an input can span, named by start and end, plus None and Everything.
 */
namespace InControl
{
	public enum InputRangeType
	{
		None,
		MinusOneToOne,
		OneToMinusOne,
		ZeroToOne,
		ZeroToMinusOne,
		OneToZero,
		MinusOneToZero,
		ZeroToNegativeInfinity,
		ZeroToPositiveInfinity,
		Everything
	}
}
