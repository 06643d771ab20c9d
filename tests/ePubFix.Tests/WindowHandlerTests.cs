/*
 * Tests that open the main window, change check boxes or combo-box selections, and check which
 * linked controls become enabled or visible. Each test gets controls by name through Window.Get
 * and sets their values directly, without simulating user input. The margin and read-aloud tests
 * dispose the form through using blocks.
 */
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using Xunit;

namespace ePubFix.Tests
{
	public class WindowHandlerTests
	{
		[Fact]
		public void MarginSpinnersAreEnabledExactlyWhileCroppingIsOn()
		{
			using (MForm form = Window.Open())
			{
				CheckBox crop = Window.Get<CheckBox>(form, "UseMarginsCheckBox");
				string[] spinners = { "LeftMarginUpDown", "RightMarginUpDown", "TopMarginUpDown", "BottomMarginUpDown" };

				crop.Checked = true;
				Assert.All(spinners, name => Assert.True(Window.Get<KryptonNumericUpDown>(form, name).Enabled));

				crop.Checked = false;
				Assert.All(spinners, name => Assert.False(Window.Get<KryptonNumericUpDown>(form, name).Enabled));
			}
		}

		[Fact]
		public void ReadAloudShowsThePageChoiceAndThePageListOnlyForTheSecondChoice()
		{
			using (MForm form = Window.Open())
			{
				CheckBox readAloud = Window.Get<CheckBox>(form, "UseVoiceCheckBox");
				ComboBox pageChoice = Window.Get<ComboBox>(form, "VoicePagesComboBox");
				KryptonTextBox pageList = Window.Get<KryptonTextBox>(form, "VoicePageListBox");

				readAloud.Checked = true;
				Assert.True(Window.Get<KryptonLabel>(form, "VoicePagesLabel").Visible);
				Assert.True(pageChoice.Visible);
				Assert.True(Window.Get<ComboBox>(form, "VoiceListComboBox").Enabled);
				Assert.False(pageList.Visible);

				// Selecting index 1 while read-aloud is on must make the page list appear.
				pageChoice.SelectedIndex = 1;
				Assert.True(pageList.Visible);

				readAloud.Checked = false;
				Assert.False(Window.Get<KryptonLabel>(form, "VoicePagesLabel").Visible);
				Assert.False(pageChoice.Visible);
				Assert.False(pageList.Visible);
				Assert.False(Window.Get<ComboBox>(form, "VoiceListComboBox").Enabled);

				// Index 1 stays selected while read-aloud is off, so turning it back on must show
				// the page list again without reselecting.
				readAloud.Checked = true;
				Assert.True(pageList.Visible);
				pageChoice.SelectedIndex = 0;
				Assert.False(pageList.Visible);
			}
		}

		[Fact]
		public void ExitClosesTheWindow()
		{
			MForm form = Window.Open();
			Window.Get<KryptonButton>(form, "cancelButton").PerformClick();
			// Processes pending window messages so the close from the click takes effect before
			// the asserts.
			Application.DoEvents();
			Assert.False(form.Visible);
			Assert.Empty(Application.OpenForms);
			// There is no using block here, so the form is disposed explicitly after the checks.
			form.Dispose();
		}
	}
}
