namespace LicenseLoader.Common
{
	/// <summary>
	/// Licence state of this build, which is a Full build: the licence is Registered only once a
	/// key has passed the licence service's check and been installed.
	/// </summary>
	public static class Loader
	{
		public static string LicenseName
		{
			get { return KeyLicenseManager.KeyLicenseInfo.Auth; }
		}

		public static LicenseLoader.Registration Registration
		{
			get
			{
				return new LicenseLoader.Registration(LicenseLoader.Registration.BuildEnum.Full,
					KeyLicenseManager.KeyLicenseInfo.IsRegistered ? LicenseLoader.Registration.LicenseEnum.Registered : LicenseLoader.Registration.LicenseEnum.Unregistered);
			}
		}

		public static bool CheckKeyLicense(KeyLicenseInfo info)
		{
			return LicenseService.CheckKey(info.Auth, info.SerialKey);
		}

		public static void InstallKeyLicense(KeyLicenseInfo info)
		{
			LicenseService.InstallKey(info.Auth, info.SerialKey);
		}
	}
}
