/*
 * Contract for objects updated with a 64-bit tick count and a frame delta time.
 */
using System;

namespace InControl
{
	// @cond nodoc
	public interface IUpdateable
	{
		void Update( UInt64 updateTick, float deltaTime );
	}
	// @endcond
}
