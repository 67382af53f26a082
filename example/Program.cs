using System;
using System.Windows.Forms;
using dorlafen.Controls;
using dorlafen.Controls.Actions;
using dorlafen.Controls.Forms;
using mm.GUI;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("MountTests")]

namespace Example
{
	/// <summary>
	/// The mount manager hosted in a program's own window, in one of the two library set-ups:
	/// no argument takes MountManagerLoader(IMainContainer), "remote" the one with a remote source
	/// manager (this machine as the one agent). The host's toolbar is built from ToolBarActions.
	/// </summary>
	class Program
	{
		internal static MountManagerLoader loader;

		[STAThread]
		static void Main(string[] args)
		{
			Application.Run(Start(args));
			MountManagerLoader.Dispose();
		}

		internal static ContainerForm Start(string[] args)
		{
			new DefaultResourceManager(typeof(Program).Assembly, "Example.Resources.Icons.", "Example.Resources.Images.",
				"Example.Resources.Headers", "Example.Resources.Messages", "");
			ContainerForm container = new ContainerForm("p2c", "Mount Manager Example", false);
			container.InitMenuTemplate(new string[][] { new string[] { "File" }, new string[] { "View" } });
			if (args.Length > 0 && args[0] == "remote")
				loader = new MountManagerLoader(container, true, new RemoteAgents.RemoteSourceManager(), "p2c");
			else
				loader = new MountManagerLoader(container);
			container.AddToolStrip(new ActionToolbar("Show Toolbar", container, loader.ToolBarActions));
			return container;
		}
	}
}
