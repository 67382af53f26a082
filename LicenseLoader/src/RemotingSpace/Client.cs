/*
 * Registers an IPC client channel and obtains a proxy to the object that Server publishes under
 * the same port name and object URI. SentShellImagePath forwards image paths through that proxy
 * and depends on the constructor having set server.
 */
using System;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Channels;

namespace RemotingSpace
{
	class Client
	{
		private static log4net.ILog ___log;

		p2xServer server;
		public Client()
		{
			// define channel
			IpcClientChannel clientChannel = new IpcClientChannel();

			// register the channel
			ChannelServices.RegisterChannel(clientChannel);

			// get proxy to remote object
			server = (p2xServer)Activator.GetObject(typeof(p2xServer), "ipc://IPChannelName/ExplorerRemoteObj");
			
			// The logger is named after MountManager.Program, so entries share that program's log
			// category.
			___log = log4net.LogManager.GetLogger(typeof(MountManager.Program).Name);

			if (server == null)
			{
				___log.Info("Could not locate server");
				return;
			}
			___log.Info("Locate to server");
		}
		public void SentShellImagePath(String imagePath)
		{
			server.SentShellImagePath(imagePath);
		}
	}
}
