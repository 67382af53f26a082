// Stand-in, not the real theme packages: DockPanelSuite 3.1.1 refuses to show content until
// DockPanel.Theme is set, and no theme package is served. This theme copies each factory of the
// library's internal default theme into its own Extender, which is enough to show DockContents.
using System;
using System.Reflection;
using WeifenLuo.WinFormsUI.Docking;

namespace Stubs
{
	public class DefaultDockTheme : ThemeBase
	{
		public DefaultDockTheme()
		{
			Type type = typeof(ThemeBase).Assembly.GetType("WeifenLuo.WinFormsUI.Docking.DefaultTheme");
			ThemeBase theme = (ThemeBase)Activator.CreateInstance(type, true);
			foreach (PropertyInfo property in typeof(DockPanelExtender).GetProperties())
				if (property.CanWrite)
					property.SetValue(Extender, property.GetValue(theme.Extender, null), null);
		}
	}
}
