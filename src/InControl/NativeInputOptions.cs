/*
 * Native input settings: a 16-bit update rate and two feature switches.
 */
using System;

namespace InControl
{
	// @cond nodoc
	public struct NativeInputOptions
	{
		public UInt16 updateRate;
		public bool enableXInput;
		public bool preventSleep;
	}
	// @endcond
}
