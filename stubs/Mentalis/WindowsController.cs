// Stand-in for the Mentalis WindowsController (a device stand-in): it powers nothing off and
// writes the request to standard output.
using System;

namespace Org.Mentalis.Utilities
{
	public enum RestartOptions
	{
		PowerOff
	}

	public static class WindowsController
	{
		public static void ExitWindows(RestartOptions how, bool force)
		{
			Console.WriteLine("ExitWindows requested: {0}, force {1}", how, force);
		}
	}
}
