/*
 * Copies the four parts of a System.Version into a plain struct with mutable fields. Build and
 * Revision stay -1 when the source version left them unset.
 */
using System;
using LicenseLoader.Common;

namespace LicenseLoader
{
	public struct Version
	{
		public Version(System.Version ver)
		{
			Major = ver.Major;
			Minor = ver.Minor;
			Build = ver.Build;
			Revision = ver.Revision;
		}
		public int Major;
		public int Minor;
		public int Build;
		public int Revision;
	}

}
