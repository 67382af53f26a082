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

		[Fact]
		public void TimerRotatesTheShownBannerOnTheWindowThread()
		{
			Ui.UseProgramResources();
			Form form = new Form();
			Panel panel = new Panel();
			form.Controls.Add(panel);
			new BannerManager(panel);
			Thread.Sleep(1000);
			form.Show();
			int shown = Shown(panel);
			Ui.BannerTimer(panel).Change(0, Timeout.Infinite);
			Thread.Sleep(1000);
			Assert.Equal(shown, Shown(panel));
			Ui.Until(() => Shown(panel) != shown);
			Ui.StopBanner(panel);
			Assert.Equal((shown + 1) % 4, Shown(panel));
			form.Dispose();
		}

		/// <summary>Index of the banner a new panel shows once the timer's first tick has run after its own fill.</summary>
		static int ShownBanner(Panel panel)
		{
			new BannerManager(panel);
			Thread.Sleep(1000);
			Ui.StopBanner(panel);
			return Shown(panel);
		}

		static int Shown(Panel panel)
		{
			Color shown = ((Bitmap)((PictureBox)panel.Controls[0]).Image).GetPixel(10, 10);
			return Array.FindIndex(tints, tint => tint.ToArgb() == shown.ToArgb());
		}
	}
}
