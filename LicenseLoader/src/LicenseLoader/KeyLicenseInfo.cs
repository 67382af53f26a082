/*
 * A mutable value type that carries the name, the serial key and a registered flag. Because it is
 * a struct, each assignment or by-value argument is an independent copy, so later setter calls do
 * not reach earlier copies.
 */
namespace LicenseLoader
{
	public struct KeyLicenseInfo
	{
		public KeyLicenseInfo(string authText, string key, bool isRegistered)
		{
			auth_ = authText;
			serialKey_ = key;
			registered_ = isRegistered;
		}
		private string auth_;
		public string Auth
		{
			get { return auth_; }
			set { auth_ = value; }
		}
		private string serialKey_;
		public string SerialKey
		{
			get { return serialKey_; }
			set { serialKey_ = value; }
		}
		private bool registered_;
		public bool IsRegistered
		{
			get { return registered_; }
			set { registered_ = value; }
		}
	}
}
