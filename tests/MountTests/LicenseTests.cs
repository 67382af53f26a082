/*
 * Drives the registration dialog with an empty key and with a well-formed but invalid one. It
 * checks the message shown and that the license stays unregistered with the demo text.
 */
using System.Windows.Forms;
using dorlafen.Controls.Forms;
using LicenseLoader.Common;
using Xunit;

namespace MountTests
{
	public class LicenseTests
	{
		[Fact]
		public void EmptyKeyIsRefusedWithItsMessage()
		{
			Assert.Equal("Enter the activation key.", Register(""));
			Assert.False(KeyLicenseManager.KeyLicenseInfo.IsRegistered);
		}

		[Fact]
		public void KeyRefusedByTheCheckLeavesTheDemoLicence()
		{
			Assert.Equal("The activation key is not valid.", Register("ABCD-EFGH-1234"));
			Assert.Equal(LicenseLoader.Registration.LicenseEnum.Unregistered, Loader.Registration.License);
			Assert.Equal("Demo version", Loader.Registration.LicenseInfo);
		}

		/// <summary>Types the key into the registration dialog, presses OK and returns the message shown.</summary>
		static string Register(string key)
		{
			Ui.UseProgramResources();
			RegistrationForm form = new RegistrationForm("registration.png", "p2x16", "Registration");
			form.Show();
			// The dialog's controls are found by name, so the text box and button must keep the
			// names KeyTextBox and RegisterButton.
			form.Controls["KeyTextBox"].Text = key;
			string message = Ui.Message(((Button)form.Controls["RegisterButton"]).PerformClick);
			Assert.False(form.Visible);
			form.Dispose();
			return message;
		}
	}
}
