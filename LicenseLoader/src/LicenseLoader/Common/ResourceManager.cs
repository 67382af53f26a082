namespace LicenseLoader.Common
{
	/// <summary>
	/// Messages of the licence parts, from this assembly's Messages resource; an unknown key comes
	/// back as it is.
	/// </summary>
	public static class ResourceManager
	{
		static System.Resources.ResourceManager messages = new System.Resources.ResourceManager("LicenseLoader.Messages", typeof(ResourceManager).Assembly);

		public static string GetMessage(string key)
		{
			string message = messages.GetString(key);
			if (message != null)
				return message;
			return key;
		}
	}
}
