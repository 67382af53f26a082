namespace LicenseLoader.Common
{
	/// <summary>
	/// The key licence of this run: the licence service's serial and the key installed with it,
	/// none at the start. RegistrationForm stores a key here once it is installed.
	/// </summary>
	public static class KeyLicenseManager
	{
		static KeyLicenseInfo keyLicenseInfo = new KeyLicenseInfo(LicenseService.Serial, "", false);

		public static KeyLicenseInfo KeyLicenseInfo
		{
			get { return keyLicenseInfo; }
			set { keyLicenseInfo = value; }
		}
	}
}
