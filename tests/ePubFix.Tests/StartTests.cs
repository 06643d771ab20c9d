/*
 * Opens MForm and checks how it starts. The voice list contains English_(America), sits on its
 * first entry and is disabled, the page choice sits on index 0 and is hidden, and the run button
 * shows.
 */
using System.Linq;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using Xunit;

namespace ePubFix.Tests
{
	public class StartTests
	{
		[Fact]
		public void LoadListsTheVoicesAndOpensWithReadAloudOff()
		{
			using (MForm form = Window.Open())
			{
				ComboBox voices = Window.Get<ComboBox>(form, "VoiceListComboBox");
				Assert.Contains("English_(America)", voices.Items.Cast<object>());
				Assert.Equal(0, voices.SelectedIndex);
				Assert.False(voices.Enabled);
				Assert.Equal(0, Window.Get<ComboBox>(form, "VoicePagesComboBox").SelectedIndex);
				Assert.False(Window.Get<ComboBox>(form, "VoicePagesComboBox").Visible);
				Assert.True(Window.Get<KryptonButton>(form, "fixButton").Visible);
			}
		}
	}
}
