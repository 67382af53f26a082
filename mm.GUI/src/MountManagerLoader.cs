/*
 * Creates the mount controller for a host application and keeps one native mount manager, shared
 * by all instances, in a static field. Each public constructor passes a fixed configuration, such
 * as native library name, icon, MountControler feature flags and product name, to the private one,
 * which builds the shared manager on first use, requires its driver and then builds this
 * instance's controller. The static Dispose releases the shared manager for the whole process.
 */
using System;
using System.Collections.Generic;
using static mm.GUI.MountControler;
using dorlafen.Controls.Forms;
using dorlafen.Controls.Actions;
using dorlafen.Controls;

namespace mm.GUI
{
    public class MountManagerLoader
    {
        static MountManager manager;
        private MountManagerLoader(string dllNativeName, string appIcon, IMainContainer mainContainer, int plugsmask, bool autoRun, bool fShowOpenView, bool useF5, IRemoteSourceManager remoteSourceManager, bool fLocal, RegisterType registerType, string productName)
        {
            // Only the first loader's library name, source manager, locality and registration type
            // take effect; later loaders reuse that manager and ignore their own values for these.
            if (manager == null)
                manager = new MountManager(dllNativeName, remoteSourceManager, fLocal, registerType);

            // When the driver is missing the constructor throws after the manager has been stored,
            // so later loaders fail the same check.
            if (!manager.MountDriverIsPresent)
                throw new Exception("The P2 Mount Driver is not found. You can't use this functionally without the driver. Please install the P2 Mount Driver.");

            _controler = new MountControler(appIcon, mainContainer, manager, plugsmask, autoRun, fShowOpenView, useF5, productName);
        }

        public MountManagerLoader(IMainControler mainContainer, RegisterType registerType)
            : this("Mount", "p2x16", mainContainer, MountControler.Plugin, true, false, true, null, false, registerType, "P2eXplorer")
        {
            // Runs after the chained constructor, so _controler is already set when the menu and
            // toolbar are added.
            InitMainContainerMenu(mainContainer);
        }

        public MountManagerLoader(IMainContainer mainContainer)
            : this("P2CNative", "p2c", mainContainer, MountControler.Plugin | MountControler.StorageCreate, true, true, true, null, true, RegisterType.Full, "P2Commander")
        {
        }

        //Для библиотеки Capatin
        public MountManagerLoader(IMainContainer mainContainer, bool fAutoRun, IRemoteSourceManager remoteSourceManager, string appicon)
            : this("Mount", appicon, mainContainer, MountControler.Plugin | MountControler.Remote | MountControler.StorageCreate, fAutoRun, true, false, remoteSourceManager, true, RegisterType.Full, "Captain")
        {
        }

        void InitMainContainerMenu(IMainControler mainContainer)
        {
            mainContainer.AddMainMenu(_controler.Actions);
            mainContainer.AddToolStrip(new ActionToolbar("Show Toolbar", mainContainer, _controler.ToolBarActions), WeifenLuo.WinFormsUI.Docking.DockState.DockTop);
        }

        /// <summary>
        /// Does nothing without a manager or without the driver; otherwise disposes it and clears
        /// the field, so the next loader creates a fresh one and the MountManager property returns
        /// null until then.
        /// </summary>
        public static void Dispose()
        {
            if (manager == null)
                return;

            if (!manager.MountDriverIsPresent)
                return;

            manager.Dispose();
            manager = null;
        }

        MountControler _controler;

        public List<IGUIAction> ToolBarActions
        {
            get
            {
                return _controler.ToolBarActions;
            }
        }

        public void ShowMountFile(string pathOfShellImage)
        {
            _controler.ShowMountFile(pathOfShellImage);
        }

        public void OpenView()
        {
            if(_controler != null)
                _controler.OpenView();
        }

        public int MountedDiskCount
        {
            get
            {
                return _controler.MountedDiskCount;
            }
        }

        public void Refresh()
        {
            _controler.Refresh();
        }

        public MountManager MountManager
        {
            get
            {
                return manager;
            }
        }
    }
}
