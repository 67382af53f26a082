using System.Runtime.Remoting.Channels;
using System.Windows.Forms;
using dorlafen.Controls.Forms;
using mm.GUI;
using Xunit;

namespace MountTests
{
	public class ProgramTests
	{
		[Fact]
		public void StartAsksForRegistrationThenRunsTheMountManagerAsDemo()
		{
			bool asked = false;
			ContainerForm container = Ui.Start(() => asked = true);
			Assert.True(asked);
			Assert.Equal(RegisterType.Demo, MountManager.Program.loader.MountManager.RegisterType);
			Assert.Equal("Mount Manager - Demo version", container.Text);
			Ui.Stop(container);
		}

		[Fact]
		public void PathSentThroughP2xServerOpensTheMountDialog()
		{
			// The channel is machine-wide: while another instance listens on it, Server only logs
			// and the path would go to that instance. Wait until this process holds it.
			Ui.Until(() => { new RemotingSpace.Server(); return ChannelServices.GetChannel("ipc") != null; });
			Assert.NotNull(ChannelServices.GetChannel("ipc"));
			ContainerForm container = Ui.Start(null);
			container.Show();
			string path = Ui.MountDialogPath(() => new RemotingSpace.Client().SentShellImagePath("/tmp/disk.img"));
			Ui.Stop(container);
			ChannelServices.UnregisterChannel(ChannelServices.GetChannel("ipc"));
			Assert.Equal("/tmp/disk.img", path);
		}
	}
}
