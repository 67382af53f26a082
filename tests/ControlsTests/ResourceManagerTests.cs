/*
 * Checks that TestResources.Init installs the test assembly's resources behind ControlManager. The
 * icon keeper serves icons and images by name, the language manager serves headers and messages by
 * key, and the error observer reports an exception as a modal box captioned "Error".
 */
using System;
using System.Windows.Forms;
using dorlafen.Controls.Common;
using Xunit;

namespace ControlsTests
{
	public class ResourceManagerTests
	{
		[Fact]
		public void ResourcesComeFromTheAssemblyAndErrorsAreShown()
		{
			TestResources.Init();
			Assert.Equal(16, ControlManager.IconsKeeper.GetIcon("blank").Width);
			Assert.Equal(0, ControlManager.IconsKeeper.GetIndex("blank"));
			// An unknown icon name gives index -1 instead of throwing.
			Assert.Equal(-1, ControlManager.IconsKeeper.GetIndex("missing"));
			Assert.Equal(4, ControlManager.IconsKeeper.GetImage("blank.png").Width);
			Assert.Equal("&File", ControlManager.LanguageManager.GetHeader("file"));
			Assert.Equal("Test message", ControlManager.LanguageManager.GetMessage("Test.Message"));
			Assert.Equal("No.Such.Key", ControlManager.LanguageManager.GetMessage("No.Such.Key"));

			// The message box is modal: a timer closes it and notes its caption.
			string caption = null;
			Timer timer = new Timer { Interval = 200 };
			timer.Tick += delegate
			{
				foreach(Form form in Application.OpenForms)
				{
					// Only a form whose type is declared inside MessageBox counts as the message
					// box; any other open form is skipped.
					if(form.GetType().DeclaringType != typeof(MessageBox))
						continue;
					caption = form.Text;
					timer.Stop();
					form.Close();
					return;
				}
			};
			timer.Start();
			ControlManager.ErrorObserver.OnError(new Exception("boom"));
			Assert.Equal("Error", caption);
		}
	}
}
