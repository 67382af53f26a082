/*
 * Shows a warning dialog on its own thread while waiting for a dongle, counting a number down once
 * per second. Loader_RequestDongleWaitForm resets closeEvent_, stores the start count and starts a
 * thread running ThreadFunction. ThreadFunction starts a one-second thread-pool timer, builds the
 * DescriptionForm and passes it to WaitFormHelper.Wait together with DongleWait, which blocks
 * until closeEvent_ is set. Each timer tick runs ProcessTimerEvent, which decrements timerValue_
 * and rewrites the dialog text. Loader_RequestDongleAttached sets the event and disposes the
 * timer, while Loader_RequestDongleFail sets the event and then kills the current process.
 */
using System;
using dorlafen.Controls.Forms;
using dorlafen.Controls.Common;
using System.Threading;
using System.Windows.Forms;

using dorlafen.Controls;

namespace LicenseLoader
{
    public class DongleManager
    {
        /// <summary>
        /// Both values go into static fields, so every DongleManager shares them. ThreadFunction
        /// reads both, so Init has to run before the wait form is requested.
        /// </summary>
        public void Init(Form form, string appIconName)
        {
            _appIconName = appIconName;
            mainform = form;
        }
		
        static Form mainform;
        Thread threadTimer_;
        DescriptionForm dongleRequestForm_;
        int timerValue_;
        System.Threading.Timer waitDongleTimer_;
        ManualResetEvent closeEvent_ = new ManualResetEvent(false);

        static string _appIconName = "";

        void Hook()
        {
        }
        void Unhook()
        {
        }
        void DongleWait()
        {
            closeEvent_.WaitOne();
        }

        void ThreadFunction()
        {
            TimerCallback tcb = new TimerCallback(ProcessTimerEvent);
            waitDongleTimer_ = new System.Threading.Timer(tcb, null, 0, 1000);
            dongleRequestForm_ = new DescriptionForm(_appIconName);
            dongleRequestForm_.SetHeader("Warning");
            dongleRequestForm_.ShowImage(dorlafen.Controls.Common.ControlManager.IconsKeeper.GetImage("warning.bmp"));
            Loader_RequestDongleTick(timerValue_);
            WaitFormHelper.Wait(mainform, dongleRequestForm_, new dorlafen.Controls.Utils.ThreadFuncDelegate(DongleWait));
            // The field is cleared after the wait returns, so later timer ticks, which check for
            // null, stop writing to the form.
            dongleRequestForm_ = null;
        }
        public void Initialize()
        {
            Hook();
        }
        void Loader_RequestDongleWaitForm(int timerValue)
        {
            closeEvent_.Reset();
            timerValue_ = timerValue;
            threadTimer_ = new Thread(new System.Threading.ThreadStart(ThreadFunction));
            threadTimer_.Start();
        }
        private void Loader_RequestDongleTick(int timerValue)
        {
            if (dongleRequestForm_ != null)
                dongleRequestForm_.SetText(String.Format(Common.ResourceManager.GetMessage("PDAConstructor.ctor.DongleWaiting"), timerValue));
        }

        private void Loader_RequestDongleFail()
        {
            // The event is set first so DongleWait returns; then the process is terminated without
            // a normal shutdown.
            closeEvent_.Set();
            timerValue_ = 0;
            Unhook();
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }

        private void Loader_RequestDongleAttached()
        {
            closeEvent_.Set();
            // Only this path stops the countdown timer; the fail path ends the process instead.
            waitDongleTimer_.Dispose();
        }
        void ProcessTimerEvent(Object obj)
        {
            timerValue_--;
            // The dialog turns red when one second remains. With a start of 3, that happens on the
            // second tick (3 → 2 → 1).
            if (timerValue_ == 1 && dongleRequestForm_ != null)
                dongleRequestForm_.BackColor = System.Drawing.Color.Red;
            if (timerValue_ <= 0)
                Loader_RequestDongleTick(0);
            Loader_RequestDongleTick(timerValue_);
        }
    }
}
