/*
 * Hashes image files with MD5 through MountManager and shows a progress form while it works. When
 * a disk is unmounted it hashes the file again and reports whether the file changed. StartWork
 * hashes a file and records it in a list guarded by sync_obj, and MountManager.Mount writes the
 * disk id into the ImageInfo it is given. The three unmount events pull matching entries out of
 * that list under the lock, then rehash each one on the UI thread after the lock is released.
 * Close unhooks those events and empties the list.
 */
using System;
using System.Collections.Generic;
using dorlafen.Controls.Forms;
using dorlafen.Controls.Utils;
using System.Windows.Forms;
using dorlafen.Controls;
using System.IO;
using dorlafen.Framework;

namespace mm.GUI
{
    public class Md5Calculator
    {
        private MountManager m_manager = null;
        private IMainContainer m_mainContainer = null;
        private string m_appIcon = "";
        private object sync_obj = new object();
        /// <summary>
        /// Entries waiting for an unmount; they are read and changed only under sync_obj.
        /// </summary>
        private List<ImageInfo> list = new List<ImageInfo>(); 
        
        /// <summary>
        /// One hashed file. md5 stays null until the start hash finishes, and diskId stays -1 until
        /// a mount records it.
        /// </summary>
        public class ImageInfo
        {
                
                public byte[] md5= null;
                public string filename = "";
                public string mountpoint = "";
                public Int32 diskId = -1;
        }

        public Md5Calculator(MountManager manager,IMainContainer mainContainer, string appIcon)
        {
            m_manager = manager;
            m_mainContainer = mainContainer;
            m_appIcon = appIcon;
            // The manager's events hold these handlers, so it keeps this object reachable until
            // Close removes them.
            m_manager.DeleteDiskPerId += new MountManager.InternalDeleteMountedDiskPerIdDelegate(m_manager_DeleteDiskPerId);
            m_manager.DeleteDiskAll += new MountManager.InternalDeleteMountedDelegate(m_manager_DeleteDiskAll);
            m_manager.DeleteDisk += new InternalDeleteMountedDiskDelegate(m_manager_DeleteDisk);
        }

        public void Close()
        {
            m_manager.DeleteDiskPerId -= new MountManager.InternalDeleteMountedDiskPerIdDelegate(m_manager_DeleteDiskPerId);
            m_manager.DeleteDiskAll -= new MountManager.InternalDeleteMountedDelegate(m_manager_DeleteDiskAll);
            m_manager.DeleteDisk -= new InternalDeleteMountedDiskDelegate(m_manager_DeleteDisk);
            this.list.Clear();
        }
        public ImageInfo StartWork(string fileName, Form form)
        {
            // The lock is held while Start runs, so no unmount callback can change the list
            // meanwhile. The entry is added only after Start returns.
            lock (sync_obj)
            {
                ImageInfo info = new ImageInfo();
                info.filename = fileName;
                Start(info, form, new StartWorkObserver(info).del);
                this.list.Add(info);
                return info;
            }
        }
        private delegate void FinishWorkInvDelegate(ImageInfo info);
        /// <summary>
        /// Unmount callbacks can arrive off the UI thread, so the rehash and its dialog are
        /// marshalled to the main form. It is called once sync_obj is released: Invoke waits for
        /// the UI thread, which may itself be waiting for sync_obj in StartWork.
        /// </summary>
        private void FinishWorkInv(ImageInfo info)
        {
            m_mainContainer.MainForm.Invoke(new FinishWorkInvDelegate(FinishWork), info);
        }
        /// <summary>
        /// Rehashes with the main form as owner. The message of any exception that reaches this
        /// catch is shown in an information box.
        /// </summary>
        private void FinishWork(ImageInfo info)
        {
            try
            {
                Start(info, m_mainContainer.MainForm, new FinishWorkObserver(info).del);
            }
            catch (Exception exception)
            {
                MessageBox.Show(m_mainContainer.MainForm, exception.Message, "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Compares a fresh hash with the one stored when the work started.
        /// </summary>
        private class FinishWorkObserver
        {
            ImageInfo m_info;
            public OnFinishDelegate del;
            public FinishWorkObserver(ImageInfo info)
            {
                this.m_info = info;
                this.del = new OnFinishDelegate(OnFinish);
            }

            /// <summary>
            /// Every branch ends in an exception, so the outcome is carried by its message: wrong
            /// size, a differing byte, or no change. For example, a 16-byte hash equal to the
            /// stored one falls through the loop to "has not changed".
            /// </summary>
            private void OnFinish(byte[] md5)
            {
                FileStream file = System.IO.File.OpenRead(m_info.filename);
                if (file == null)
                    throw new Exception(m_info.filename + " - is inaccessible.");
                file.Close();

                if (md5.Length != m_info.md5.Length)
                    throw new Exception(m_info.filename + " : Invalid md5 size.");
                for (Int32 i = 0; i < md5.Length;i++ )
                    if (md5[i] != m_info.md5[i])
                        throw new Exception(m_info.filename + " : MD5 has changed. The source file has changed.");
                
                throw new Exception(m_info.filename + " : MD5 has not changed.");
            }
        }
        /// <summary>
        /// Stores the start hash in the shared ImageInfo for the later comparison.
        /// </summary>
        private class StartWorkObserver
        {
            ImageInfo m_info;
            public OnFinishDelegate del;
            public StartWorkObserver(ImageInfo info)
            {
                this.m_info = info;
                this.del = new OnFinishDelegate(OnFinish);
            }

            private void OnFinish(byte[] md5)
            {
                m_info.md5 = md5;
            }
        }
        private delegate void OnFinishDelegate(byte[] md5);

        /// <summary>
        /// Runs CalculateMD5 through WaitFormHelper.Wait with the progress form. The cancel button
        /// is hidden, so the hash cannot be aborted from that form.
        /// </summary>
        private void Start(ImageInfo info, Form form, OnFinishDelegate finishdel)
        {
            ProgressForm progress = new ProgressForm(m_appIcon);
            progress.ButtonCancelVisible = false;
            progress.Text = "Calculation of MD5 in progress...";
            WaitFormHelper.Wait(form, progress, new ThreadFuncDelegate3<string, MountManagerWraper.OnProcessDelegate, OnFinishDelegate>(CalculateMD5), info.filename, new MountManagerWraper.OnProcessDelegate(progress.SafeProgress), finishdel);
        }
        /// <summary>
        /// The manager reports progress through processDel, which points at the form's
        /// SafeProgress, and the finished hash is handed to the observer.
        /// </summary>
        private void CalculateMD5(string fileName, MountManagerWraper.OnProcessDelegate processDel, OnFinishDelegate finishDel)
        {
            finishDel(m_manager.CalculateMD5(fileName, processDel));
        }

        /// <summary>
        /// Takes out only the first entry with this mount point. The break leaves the loop right
        /// after Remove, before the enumerator's next step would see the changed list.
        /// </summary>
        private void m_manager_DeleteDisk(string mountpoint)
        {
            List<ImageInfo> finished = new List<ImageInfo>();
            lock (sync_obj)
            {
                foreach (ImageInfo info in this.list)
                {
                    if (mountpoint == info.mountpoint)
                    {
                        finished.Add(info);
                        this.list.Remove(info);
                        break;
                    }
                }
            }
            foreach (ImageInfo info in finished)
                FinishWorkInv(info);
        }
        /// <summary>
        /// Empties the whole list and rehashes every entry it held.
        /// </summary>
        private void m_manager_DeleteDiskAll()
        {
            List<ImageInfo> finished = new List<ImageInfo>();
            lock (sync_obj)
            {
                foreach (ImageInfo info in this.list)
                {
                    finished.Add(info);
                }
                this.list.Clear();
            }
            foreach (ImageInfo info in finished)
                FinishWorkInv(info);
        }
        /// <summary>
        /// Raised with the hash and path reported by the native unmount. With no pending entries it
        /// builds one from those values, so the file is still rehashed and compared with the
        /// reported hash. Otherwise only the first entry whose diskId matches is taken.
        /// </summary>
        private void m_manager_DeleteDiskPerId(Int32 diskId, byte[] md5, string imagePath)
        {
            List<ImageInfo> finished = new List<ImageInfo>();
            lock (sync_obj)
            {
                if (this.list.Count == 0)
                {
                    ImageInfo info = new ImageInfo();
                    info.md5 = md5;
                    info.diskId = diskId;
                    info.filename = imagePath;
                    finished.Add(info);
                }
                else
                {
                    foreach (ImageInfo info in this.list)
                    {
                        if (diskId == info.diskId)
                        {
                            finished.Add(info);
                            this.list.Remove(info);
                            break;
                        }
                    }
                }

            }
            foreach (ImageInfo info in finished)
                FinishWorkInv(info);
        }
       
    }
}
