/*
 * Publishes the p2xServer type on a local IPC port for Client to call. Access to the port is
 * limited to the current Windows account, and the binary formatter runs at the Low type filter
 * level. SingleCall mode creates a new server object for each call, so no state survives between
 * calls. Any failure during setup is logged and swallowed, which leaves the service unregistered.
 */
using System;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting;
using System.Collections;
using System.Security.Principal;
using System.Runtime.Serialization.Formatters;

namespace RemotingSpace
{
	class Server
	{
		private static log4net.ILog ___log;

		public Server()
		{
			try
			{
				___log = log4net.LogManager.GetLogger(typeof(MountManager.Program).Name);

				// define channel
				IDictionary channelProperties = new Hashtable();
				// This port name must match the host part of the URI that Client uses.
				channelProperties["portName"] = "IPChannelName";
				channelProperties["authorizedGroup"] = WindowsIdentity.GetCurrent().Name;
				BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
				serverProvider.TypeFilterLevel = TypeFilterLevel.Low;
				IpcChannel serverChannel = new IpcChannel(channelProperties, null, serverProvider);

				// register channel
				ChannelServices.RegisterChannel(serverChannel);

				// expose an object
				RemotingConfiguration.RegisterWellKnownServiceType(Type.GetType("RemotingSpace.p2xServer,P2eXplorer"),
																   "ExplorerRemoteObj",
																   WellKnownObjectMode.SingleCall);
			}
			catch (Exception e)
			{
				___log.Info("Server - system exception " + e.Message);
			}
		}
	}
}
