/*
 * Rotates a fixed set of banner images in a panel every 20 seconds and opens the current banner's
 * web address when the picture is clicked. The list and the current index are static, so every
 * BannerManager instance advances and reads the same position. A thread-pool timer drives Fill,
 * which marshals itself onto the panel's UI thread when required. Clicks post OpenLink to that
 * same thread, which hands the address to the shell.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using dorlafen.Controls.Common;
using System.Threading;
using System.Diagnostics;

namespace P2eXplorer
{
    public class BannerManager
    {
        Panel panel;
        PictureBox picture;
        System.Threading.Timer timer;

        class ImageData
        {
            public readonly string name;
            public readonly string url;

            public ImageData(string name, string url)
            {
                this.name = name;
                this.url = url;
            }
        }

        static List<ImageData> list = new List<ImageData>();
        static int currentIndex = -1;

        static BannerManager()
        {
            list.Add(new ImageData("banner_dc.png", "http://www.forensics-vendor.example/handheld_forensics.html"));
            list.Add(new ImageData("banner_p2c.png", "http://www.forensics-vendor.example/hard_drive_forensics.html"));
            list.Add(new ImageData("banner_p2ee.png", "http://www.enterprise-vendor.example"));
            list.Add(new ImageData("banner_training.png", "http://www.training-vendor.example"));
            // Next(Count - 1) yields 0 to Count - 2, so with four entries it picks 0, 1 or 2. Fill
            // increments before showing, so the first banner shown is index 1, 2 or 3.
            currentIndex = (new Random()).Next(list.Count - 1);
        }

        public BannerManager(Panel panel)
        {
            picture = new PictureBox();
            picture.Dock = DockStyle.Top;
            picture.Location = new System.Drawing.Point(0, 0);
            picture.Name = "picture";
            picture.Size = new System.Drawing.Size(240, 560);
            picture.SizeMode = PictureBoxSizeMode.StretchImage; 
            picture.TabIndex = 1;
            picture.TabStop = false;
            picture.Click += new EventHandler(picture_Click);
            picture.Cursor = Cursors.Hand;

            this.panel = panel;
            this.panel.Size = new System.Drawing.Size(240, 560);
            this.panel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel.BackColor = System.Drawing.Color.White;
            this.panel.Controls.Add(picture);
            
            // This shows a banner immediately. The timer below has a zero due time, so it advances
            // once more almost at once, then every 20000 ms.
            Fill(null);

            timer = new System.Threading.Timer(new TimerCallback(Fill), null, 0, 20000);

        }

        void picture_Click(object sender, EventArgs e)
        {
            // The call is posted rather than run inline, so the click handler returns before the
            // link is started.
            panel.BeginInvoke(new ThreadStart(OpenLink));
        }

        void Fill(object state)
        {
            // The timer runs this on a thread-pool thread; once the panel has a window, the
            // rotation is posted to the UI thread, where the click reads currentIndex too.
            if (panel.InvokeRequired)
            {
                panel.BeginInvoke(new TimerCallback(Fill), state);
                return;
            }
            currentIndex++;
            // The index wraps to the first banner after the last one; with four entries, index 3
            // goes to 0.
            if (currentIndex == list.Count)
                currentIndex = 0;
            picture.Image = ControlManager.IconsKeeper.GetImage(list[currentIndex].name);

        }

        void OpenLink()
        {
            // Any failure to start the link is ignored.
            try
            {
                // Opens whatever banner is current when OpenLink runs, which may differ from the one
                // clicked if the timer fired in between.
                Process.Start(list[currentIndex].url);
            }
            catch { }
        }
    }
}
