/*
 * Presses MForm's run button against a temporary folder. A missing PDF and an unreadable page list
 * must both stop before the background worker starts, while a real one-page PDF runs until the
 * worker finishes, and check_audio_custom_page is tried on single pages, ranges and bad input.
 * Each test instance makes its own uniquely named folder and deletes it, with everything in it, on
 * Dispose. Private controls are reached by field name through Window, so renaming a field in MForm
 * breaks these tests.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using Xunit;

namespace ePubFix.Tests
{
	public class RunTests : IDisposable
	{
		private readonly string folder = Path.Combine(Path.GetTempPath(), "epubfix-run-" + Guid.NewGuid().ToString("N"));

		public RunTests()
		{
			Directory.CreateDirectory(folder);
		}

		public void Dispose()
		{
			Directory.Delete(folder, true);
		}

		private static string Status(MForm form)
		{
			return Window.Get<KryptonLabel>(form, "statusLabel").Values.Text;
		}

		private static bool Busy(MForm form)
		{
			return Window.Get<BackgroundWorker>(form, "conversionWorker").IsBusy;
		}

		/// <summary>
		/// Builds a 200 by 200 point page with "Hello world" in Helvetica, saved as book.pdf so
		/// that its copy can be found under the same name in the output.
		/// </summary>
		private string WritePdf()
		{
			PdfDocumentBuilder builder = new PdfDocumentBuilder();
			PdfDocumentBuilder.AddedFont font = builder.AddStandard14Font(Standard14Font.Helvetica);
			builder.AddPage(200, 200).AddText("Hello world", 12, new PdfPoint(20, 100), font);
			string path = Path.Combine(folder, "book.pdf");
			File.WriteAllBytes(path, builder.Build());
			return path;
		}

		[Fact]
		public void RunWithNoPdfSaysSoAndStartsNothing()
		{
			using (MForm form = Window.Open())
			{
				Window.Get<KryptonButton>(form, "fixButton").PerformClick();

				Assert.Equal("Choose the PDF file first.", Status(form));
				Assert.False(Busy(form));
				// A hidden progress bar shows the run was refused before anything started.
				Assert.False(Window.Get<ProgressBar>(form, "progressBar").Visible);
			}
		}

		[Fact]
		public void RunWithAPageListThatCannotBeReadSaysSoAndStartsNothing()
		{
			string output = Directory.CreateDirectory(Path.Combine(folder, "out")).FullName;
			using (MForm form = Window.Open())
			{
				Window.Get<KryptonTextBox>(form, "InputPathBox").Text = WritePdf();
				Window.Get<KryptonTextBox>(form, "OutputPathBox").Text = output;
				Window.Get<CheckBox>(form, "UseVoiceCheckBox").Checked = true;
				// Index 1 picks the custom page list; with index 0, as the last test shows,
				// check_audio_custom_page accepts every page.
				Window.Get<ComboBox>(form, "VoicePagesComboBox").SelectedIndex = 1;
				// "x" is not a page number, so the list fails to parse.
				Window.Get<KryptonTextBox>(form, "VoicePageListBox").Text = "1,x";

				Window.Get<KryptonButton>(form, "fixButton").PerformClick();

				Assert.StartsWith("The pages to read aloud can't be read", Status(form));
				Assert.False(Busy(form));
				// Nothing may reach the output folder, not even the copy of the PDF.
				Assert.Empty(Directory.GetFiles(output));
			}
		}

		[Fact]
		public void RunOnAPdfEndsWithTheConversionLogInTheStatusLine()
		{
			string output = Directory.CreateDirectory(Path.Combine(folder, "out")).FullName;
			SynchronizationContext before = SynchronizationContext.Current;
			// A WinForms synchronization context makes the BackgroundWorker post its completion
			// back to this thread, where PumpUntil handles it; the old context is put back in
			// finally.
			SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
			try
			{
				using (MForm form = Window.Open())
				{
					Window.Get<KryptonTextBox>(form, "InputPathBox").Text = WritePdf();
					Window.Get<KryptonTextBox>(form, "OutputPathBox").Text = output;
					ProgressBar progress = Window.Get<ProgressBar>(form, "progressBar");

					Window.Get<KryptonButton>(form, "fixButton").PerformClick();
					// The bar is shown as soon as the click returns, while the worker is still
					// running.
					Assert.True(progress.Visible);
					Window.PumpUntil(() => !Busy(form) && !progress.Visible);

					// convert_start stops at its first hidden string, and its log says which.
					Assert.Equal("string 2424 is not in this source", Status(form));
					// The copy of the PDF is in the output folder even though the run stopped
					// early.
					Assert.True(File.Exists(Path.Combine(output, "book.pdf")));
				}
			}
			finally
			{
				SynchronizationContext.SetSynchronizationContext(before);
			}
		}

		[Fact]
		public void PageListHoldsSinglePagesAndRanges()
		{
			using (MForm form = Window.Open())
			{
				Window.Get<ComboBox>(form, "VoicePagesComboBox").SelectedIndex = 1;
				Window.Get<KryptonTextBox>(form, "VoicePageListBox").Text = "1, 3-5";

				// With "1, 3-5": 1 is listed, 2 falls between the entries, 4 lies inside the
				// range, 5 is its inclusive end, and 6 lies beyond it.
				Assert.True((bool)Window.Call(form, "check_audio_custom_page", 1));
				Assert.False((bool)Window.Call(form, "check_audio_custom_page", 2));
				Assert.True((bool)Window.Call(form, "check_audio_custom_page", 4));
				Assert.True((bool)Window.Call(form, "check_audio_custom_page", 5));
				Assert.False((bool)Window.Call(form, "check_audio_custom_page", 6));

				Window.Get<KryptonTextBox>(form, "VoicePageListBox").Text = "2-3-4";
				// A range with two dashes can't be read, and the call throws FormatException
				// rather than returning false.
				Assert.Throws<FormatException>(() => Window.Call(form, "check_audio_custom_page", 2));

				Window.Get<ComboBox>(form, "VoicePagesComboBox").SelectedIndex = 0;
				Assert.True((bool)Window.Call(form, "check_audio_custom_page", 6));
			}
		}
	}
}
