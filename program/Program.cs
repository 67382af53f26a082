using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using dorlafen.Controls;
using dorlafen.Controls.Forms;
using dorlafen.Framework.Utils;
using LicenseLoader.Common;
using mm.GUI;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("MountTests")]

namespace MountManager
{
	/// <summary>
	/// Start of the program. One instance runs; a later start hands its image path to it through
	/// RemotingSpace and ends.
	/// </summary>
	class Program
	{
		static ContainerForm container;
		internal static MountManagerLoader loader;

		[STAThread]
		static void Main(string[] args)
		{
			SingleAppInstance instance = new SingleAppInstance("P2eXplorer.SingleInstance");
			if (!instance.MutexWasCreated)
			{
				if (args.Length > 0)
					new RemotingSpace.Client().SentShellImagePath(args[0]);
				return;
			}
			new RemotingSpace.Server();
			Application.Run(Start(args));
			MountManagerLoader.Dispose();
		}

		/// <summary>
		/// Resources, licence, main window and mount manager; an image path given on the command
		/// line opens the mount dialog once the window shows.
		/// </summary>
		internal static ContainerForm Start(string[] args)
		{
			new DefaultResourceManager(Assembly.GetExecutingAssembly(), "P2eXplorer.Resources.Icons.", "P2eXplorer.Resources.Images.",
				"P2eXplorer.Resources.Headers", "P2eXplorer.Resources.Messages", "");
			if (Loader.Registration.License != LicenseLoader.Registration.LicenseEnum.Registered)
				new RegistrationForm("registration.png", "p2x16", "Registration").ShowDialog();

			container = new ContainerForm("p2x16", "Mount Manager - " + Loader.Registration.LicenseInfo, true);
			container.InitMenuTemplate(new string[][] { new string[] { "File" }, new string[] { "View" }, new string[] { "Window" } });
			loader = new MountManagerLoader(container, GetRegisterType(Loader.Registration));
			new P2eXplorer.BannerManager(container.LeftBannerPanel);
			loader.OpenView();
			if (args.Length > 0)
				container.Shown += delegate { loader.ShowMountFile(args[0]); };
			return container;
		}

		static RegisterType GetRegisterType(LicenseLoader.Registration registration)
		{
			return registration.License == LicenseLoader.Registration.LicenseEnum.Registered ? RegisterType.Full : RegisterType.Demo;
		}

		/// <summary>
		/// Called by RemotingSpace.p2xServer on a remoting thread: the dialog opens on the UI thread.
		/// </summary>
		internal static void ShowMountFile(string imagePath)
		{
			container.BeginInvoke(new ThreadStart(delegate { loader.ShowMountFile(imagePath); }));
		}
	}
}
