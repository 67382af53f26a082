using System.Windows.Forms;
using dorlafen.Controls;
using dorlafen.Controls.Common;

namespace ControlsTests
{
	static class TestResources
	{
		static DefaultResourceManager _manager;

		/// <summary>
		/// Makes the test assembly's blank icon "blank", image "blank.png" and strings the current
		/// resources again (other tests install their own).
		/// </summary>
		public static DefaultResourceManager Init()
		{
			if(_manager == null)
				_manager = new DefaultResourceManager(typeof(TestResources).Assembly, "ControlsTests.Icons.", "ControlsTests.Images.", "ControlsTests.Headers", "ControlsTests.Messages", "");
			ControlManager.SetControlManager(_manager);
			return _manager;
		}

		public static void Pump()
		{
			for(int i = 0; i < 20; i++)
				Application.DoEvents();
		}
	}
}
