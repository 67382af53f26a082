using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using P2eXplorer;
using Xunit;

namespace MountTests
{
	public class BannerTests
	{
		// Placeholder tints of banner_dc, banner_p2c, banner_p2ee and banner_training, in the rotation's order.
		static readonly Color[] tints = { Color.FromArgb(240, 240, 255), Color.FromArgb(240, 255, 240), Color.FromArgb(255, 240, 240), Color.FromArgb(255, 255, 230) };

		[Fact]
		public void PanelsShareOneRotationThroughTheBanners()
		{
			Ui.UseProgramResources();
			int first = ShownBanner(new Panel());
			int second = ShownBanner(new Panel());
			Assert.InRange(first, 0, 3);
			Assert.Equal((first + 2) % 4, second);
		}

		/// <summary>Index of the banner a new panel shows once the timer's first tick has run after its own fill.</summary>
		static int ShownBanner(Panel panel)
		{
			new BannerManager(panel);
			Thread.Sleep(1000);
			Ui.StopBanner(panel);
			Color shown = ((Bitmap)((PictureBox)panel.Controls[0]).Image).GetPixel(10, 10);
			return Array.FindIndex(tints, tint => tint.ToArgb() == shown.ToArgb());
		}
	}
}
