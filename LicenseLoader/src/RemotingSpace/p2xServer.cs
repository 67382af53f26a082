using System;

namespace RemotingSpace
{
	/// <summary>
	/// The object Server publishes. A second start of the program hands its image path here
	/// (Client.SentShellImagePath), and the running program opens the mount dialog for it.
	/// </summary>
	public class p2xServer : MarshalByRefObject
	{
		public void SentShellImagePath(String imagePath)
		{
			MountManager.Program.ShowMountFile(imagePath);
		}
	}
}
