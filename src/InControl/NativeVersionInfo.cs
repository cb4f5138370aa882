/*
 * Four unsigned 32-bit version numbers: major, minor, patch and build.
 */
using System;

namespace InControl
{
	public struct NativeVersionInfo
	{
		// Native layer version.
		public UInt32 major;
		public UInt32 minor;
		public UInt32 patch;
		public UInt32 build;
	}
}
