// Stand-in for the licence server, which cannot be had here. It gives this machine's name as the
// serial, has no installed key, and refuses every key: the check always fails and an install is
// refused, so the licence stays Unregistered.
using System;

namespace LicenseLoader.Common
{
	static class LicenseService
	{
		public static string Serial
		{
			get { return Environment.MachineName; }
		}

		public static bool CheckKey(string serial, string key)
		{
			return false;
		}

		public static void InstallKey(string serial, string key)
		{
			throw new InvalidOperationException("The licence server refuses the key.");
		}
	}
}
