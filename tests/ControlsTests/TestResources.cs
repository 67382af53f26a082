using System.Windows.Forms;
using dorlafen.Controls;

namespace ControlsTests
{
	static class TestResources
	{
		static DefaultResourceManager _manager;

		/// <summary>The test assembly's blank icon "blank", image "blank.png" and strings.</summary>
		public static DefaultResourceManager Init()
		{
			if(_manager == null)
				_manager = new DefaultResourceManager(typeof(TestResources).Assembly, "ControlsTests.Icons.", "ControlsTests.Images.", "ControlsTests.Headers", "ControlsTests.Messages", "");
			return _manager;
		}

		public static void Pump()
		{
			for(int i = 0; i < 20; i++)
				Application.DoEvents();
		}
	}
}
