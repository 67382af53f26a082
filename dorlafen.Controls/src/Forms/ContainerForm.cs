/*
 * Hosts dockable views in a dock panel, toolbars in four edge panels, a main menu built from
 * grouped actions and a status strip. Views added with AddViewer are tracked by name, and their
 * Enter events set the active view and relay its selection changes to subscribers. Services are
 * kept by name and fetched with a type check. Menu groups must be declared with InitMenuTemplate,
 * and toolbars and actions registered, before Update runs at load. Update builds the menu, places
 * the status strip and restores the saved window geometry, which the close handlers save again.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using dorlafen.Controls.Controls;
using dorlafen.Controls.Actions;
using WeifenLuo.WinFormsUI.Docking;
using static dorlafen.Controls.Common.ControlManager;

namespace dorlafen.Controls.Forms {
   /// <summary>
   /// Provides base class for all container forms, which require MDI-functionality support.
   /// </summary>
   public partial class ContainerForm : ShowForm, IMainControler {
      #region Members

      /// <summary>
      /// Keyed by each toolbar's Text, so two toolbars with the same Text make AddToolStrip throw.
      /// </summary>
      Dictionary<string, ToolStrip> _toolStrips = new Dictionary<string, ToolStrip>();
      Dictionary<string, object> _listService = new Dictionary<string, object>();
      /// <summary>
      /// Open views keyed by DockContent.Name; AddViewer adds them, a view's FormClosing removes
      /// them, and the close-all action reads the same dictionary.
      /// </summary>
      Dictionary<string, DockContent> _list = new Dictionary<string, DockContent>();
      /// <summary>
      /// Collected actions are routed into menu groups only when Update runs.
      /// </summary>
      List<IGUIAction> _actions = new List<IGUIAction>();
      object _synchRoot = new object();
      /// <summary>
      /// Maps a menu group name to the group's actions keyed by action text; InitMenuTemplate
      /// creates the groups.
      /// </summary>
      Dictionary<string, Dictionary<string, IGUIAction>> _menuactions = new Dictionary<string,Dictionary<string,IGUIAction>>();

      #endregion // Members


      #region Constructor

      /// <summary>
      /// Initializes a new instance of the <see cref="ContainerForm"/> class.
      /// </summary>
      public ContainerForm(string appIconName, string text,bool fCloseAllActive) {
         InitializeComponent();

         this.MinimumSize = new Size(800,660);
         this.Icon = IconsKeeper.GetIcon(appIconName);
         this.Text = text;
         // Joined before any toolbar: Mono's ToolStripPanel misplaces a strip added once laid out,
         // and grows to all its rows only when not auto-sized (Mono sizes that to one row).
         toolStripTopPanel.AutoSize = false;
         toolStripTopPanel.Controls.Add(mainMenu);

         this.FormClosed += new FormClosedEventHandler(ContainerForm_FormClosed);
         this.Resize += new EventHandler(ContainerForm_Resize);

         // The exit action always receives the close-all action, even when fCloseAllActive keeps
         // it out of the menu.
         _actions.Add(new VisibleAction(statusStrip.ToolStrip));
         ContainerFormCloseAllActions closeActions = new ContainerFormCloseAllActions(_list);
         if(fCloseAllActive)
            _actions.Add(closeActions);
         _actions.Add(new ContainerFormExitActions(this,closeActions));
      }


      /// <summary>
      /// Keeps the status strip's toolbar as wide as the form; Update also calls it once after
      /// placing the strip.
      /// </summary>
      void ContainerForm_Resize(object sender, EventArgs e) {
         statusStrip.ToolStrip.SuspendLayout();
         statusStrip.ToolStrip.Width = this.Width;
         statusStrip.ToolStrip.ResumeLayout(true);         
      }

      protected override void OnLoad(EventArgs e) {
         base.OnLoad(e);
         // Update runs here, so toolbars, actions and the menu template must be registered before
         // the form is first shown.
         Update();
      }

      /// <summary>
      /// Relays selection changes from the active view to this form's SelectedItemChanged
      /// subscribers.
      /// </summary>
      void lastselectedItemControl_SelectedItemChanged(object selectedItem) {
         if(_selectedItemChanged != null)
            _selectedItemChanged(selectedItem);
      }

      
      #endregion // Constructor

      #region Events
      void ContainerForm_FormClosed(object sender, FormClosedEventArgs e) {
         // Saved here too: docked views get no FormClosing when the window itself is closed.
         config.Register("Point",this.Location);
         // Size is stored as a Point of width and height, and Update reads it back in the same
         // shape.
         config.Register("Size",new Point(this.Size.Width,this.Size.Height));
         config.Flush();
         IClosedControl control;
         // Marks every tracked view that implements IClosedControl with CloseControl set to true.
         foreach(DockContent item in _list.Values) {
            control = item as IClosedControl;
            if(control != null)
               control.CloseControl = true;
         }
      }

      /// <summary>
      /// Runs when one view closes: saves the window geometry, unhooks the view's handlers,
      /// disposes it and drops it from _list by Name.
      /// </summary>
      void control_FormClosing(object sender, FormClosingEventArgs e) {
         config.Register("Point",this.Location);
         config.Register("Size",new Point(this.Size.Width,this.Size.Height));
         config.Flush();
         DockContent item = sender as DockContent;
         item.FormClosing -= new FormClosingEventHandler(control_FormClosing);
         item.Enter -= new EventHandler(control_Enter);
         item.Dispose();
         _list.Remove(item.Name);
      }

      #endregion

      #region IMainContainer Members

      
      /// <summary>
      /// leftBannerPanel
      /// </summary>
      /// 	
      public Panel LeftBannerPanel {
         get { return this.panelBanner; }
      }

      public IStatusHandler StatusHandler {
         get { return statusStrip; }
      }

      private SelectedItemChangedHandler _selectedItemChanged;
      /// <summary>Occurrs when selected control singleton changed.</summary>
      public event SelectedItemChangedHandler SelectedItemChanged {
         add { _selectedItemChanged = (SelectedItemChangedHandler)Delegate.Combine(_selectedItemChanged, value); }
         remove { _selectedItemChanged = (SelectedItemChangedHandler)Delegate.Remove(_selectedItemChanged, value); }
      }

      private Form mainForm;
      public Form MainForm {
         get {
            // Defaults to this form when unset, including after null is assigned.
            if (this.mainForm == null) {
               this.mainForm = this;
            }
            return this.mainForm;
         }
         set {
            this.mainForm = value;
         }
      }

      /// <summary>
      /// Returns null when the name is unknown, the entry is null or it is not a CType; with
      /// setActive the view is shown in the dock panel.
      /// </summary>
      public CType GetOpenView<CType>(string name,bool setActive) where CType:class {
         if(!_list.ContainsKey(name))
            return null;
         DockContent content = _list[name];
         if(content != null && content is CType) {
            if(setActive)
               content.Show(panelDock);
            return content as CType;
         }
         return null;
      }

      public object SelectedView {
         get { return activeContent; }
      }
      private SelectedItemChangedHandler _selectedViewChanged;
      /// <summary>Occurrs when selected control singleton changed.</summary>
      public event SelectedItemChangedHandler SelectedViewChanged {
         add { _selectedViewChanged = (SelectedItemChangedHandler)Delegate.Combine(_selectedViewChanged, value); }
         remove { _selectedViewChanged = (SelectedItemChangedHandler)Delegate.Remove(_selectedViewChanged, value); }
      }

      public object SelectedItem {
         // Null when no view is active or the active view does not implement ISelectedItemManager.
         get { return SelectedView is ISelectedItemManager ?(SelectedView as ISelectedItemManager).SelectedItem : null; }
      }



      public void AddViewer(DockContent control) {
         // Names must be unique: Dictionary.Add throws on a duplicate before any handler is
         // attached.
         _list.Add(control.Name, control);
         control.FormClosing += new FormClosingEventHandler(control_FormClosing);
         control.Enter += new EventHandler(control_Enter);
      }

      DockContent activeContent;
      void control_Enter(object sender, EventArgs e) {
         ISelectedItemManager item;
         item = activeContent as ISelectedItemManager;
         // The view left is detached before the entered one is attached, so the same view entered
         // again is not attached twice.
         if(item != null)
            item.SelectedItemChanged -= lastselectedItemControl_SelectedItemChanged;
         activeContent = sender as DockContent;
         item = activeContent as ISelectedItemManager;
         if(item != null)
            item.SelectedItemChanged += new SelectedItemChangedHandler(lastselectedItemControl_SelectedItemChanged);
        
         // After the swap, subscribers get the new view's selected item first, then the new view
         // itself.
         if(_selectedItemChanged != null)
            _selectedItemChanged(SelectedItem);
         if(_selectedViewChanged != null)
            _selectedViewChanged(SelectedView);
      }

      public void AddViewer(DockContent control,DockState dockState) {
         AddViewer(control);
         control.Show(this.panelDock,dockState);
         // A shown view is the active one; Mono raises no Enter for a form docked in the panel.
         control_Enter(control, EventArgs.Empty);
      }

      public void AddToolStrip(ToolStrip control,DockState dockState) {
         // Only the four edge dock states are placed; any other throws, after the strip is already
         // recorded in _toolStrips.
         _toolStrips.Add(control.Text, control);
         switch(dockState) {
            case DockState.DockTop:
               this.toolStripTopPanel.Controls.Add(control);
               break;
            case DockState.DockBottom:
               this.toolStripBottomPanel.Controls.Add(control);
               break;
            case DockState.DockLeft:
               this.toolStripLeftPanel.Controls.Add(control);
               break;
            case DockState.DockRight:
               this.toolStripRightPanel.Controls.Add(control);
               break;
            default:
               throw new Exception("Invalid argument.");
         }
      }

      public void AddToolStrip(ToolStrip control) {
         AddToolStrip(control,DockState.DockTop);
      }

      #endregion // IContentContainer interface

      #region IMainContainer interface

      public void AddMainMenu(IGUIAction action) {
         // Actions with an empty group or text are skipped; an undeclared group throws
         // KeyNotFoundException, and repeated text in one group throws ArgumentException.
         if(action.GroupName == "" || action.Text == "")
            return;
         _menuactions[action.GroupName].Add(action.Text, action);
      }

      public void AddMainMenu(List<IGUIAction> actions) {
         foreach(IGUIAction item in actions) {
            AddMainMenu(item);
         }
      }

      string[][] _menus;
      public void InitMenuTemplate(string[][] menus) {
         _menus = menus;
         // The first element of each row names a group; rows are kept for MenuActionBuilder, and a
         // repeated group name throws.
         for(int i = 0; i < menus.Length; i++) {
            _menuactions.Add(menus[i][0], new Dictionary<string, IGUIAction>());
         }
      }

      #endregion // IMainContainer interface

      #region ISubcribeService Members

      public void RegisterService<CType>(string name, CType service) where CType : class {
         // A name can be registered once; a second Add with it throws.
         _listService.Add(name, service);
      }

      /// <summary>
      /// Returns null for an unknown name, a null entry or a wrong type, e.g. a service registered
      /// as a string but asked for as a Form.
      /// </summary>
      public CType GetService<CType>(string name) where CType : class {
         if(!_listService.ContainsKey(name))return null;
         object item = _listService[name];
         if(item == null)
            return null;
         if(item is CType)
            return item as CType;
         return null;
      }

      public  void Update() {
         // The toolbar action is built from every strip registered so far and routed into the menu
         // with the other actions.
         _actions.Add(ToolBarAction.Build(_toolStrips));
         AddMainMenu(_actions);
         MenuActionBuilder.Build(mainMenu, _menus, _menuactions);
         // The status strip joins the bottom panel only here, after all toolbars are in place.
         toolStripBottomPanel.Controls.Add(statusStrip.ToolStrip);
         ContainerForm_Resize(null, System.EventArgs.Empty);
         // The settings file sits next to the executing assembly, named with ".config" appended to
         // its path.
         this.config = new Configurator (new XmlStorageManager (System.Reflection.Assembly.GetExecutingAssembly().Location+".config"));
         this.Location = (Point)config.Get("Point", typeof(Point),this.Location);
         // The stored Point becomes the size, e.g. a saved (1024, 768) gives 1024 by 768; current
         // values serve as defaults when nothing was saved.
         this.Size = new Size((Point)config.Get("Size", typeof(Point),new Point(this.Size.Width,this.Size.Height)));
         // Subscribers get the initial selection once the window is set up.
         if (_selectedItemChanged != null)
            _selectedItemChanged(SelectedItem);
      }

      #endregion

      /// <summary>
      /// Created only in Update; both close handlers use it to save the window geometry.
      /// </summary>
      Configurator config;

      private dorlafen.Controls.Controls.StatusProgressBar statusStrip;

      // event for IMainContainer interface
      event FormClosingEventHandler IMainContainer.FormClosing {
         // Handlers added through the interface event go straight to the form's own FormClosing
         // event.
         add { FormClosing += value; }
         remove { FormClosing -= value; }
      }
   }
}
