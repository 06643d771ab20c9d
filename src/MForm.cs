using ComponentFactory.Krypton.Toolkit;
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Security;
using System.Speech.AudioFormat;
using System.Speech.Synthesis;
using System.Text;
using System.Windows.Forms;

namespace ePubFix
{
	public partial class MForm : KryptonForm
	{
		private KryptonPanel mainPanel;

		private KryptonGroupBox settingsGroup;

		private KryptonButton browseButton;

		private KryptonTextBox InputPathBox;

		private KryptonLabel sourcePathLabel;

		private KryptonTextBox authorBox;

		private KryptonLabel authorLabel;

		private KryptonTextBox titleBox;

		private KryptonLabel titleLabel;

		private KryptonTextBox OutputPathBox;

		private KryptonLabel outputPathLabel;

		private KryptonButton browseOutputButton;

		private KryptonButton cancelButton;

		private KryptonButton fixButton;

		private ProgressBar progressBar;

		private KryptonLabel statusLabel;

		private KryptonLabel versionLabel;

		private LinkLabel helpLink;

		private CheckBox kindleCheckBox;

		private KryptonLabel kindleLabel;

		private KryptonTextBox VoicePageListBox;

		private ComboBox VoicePagesComboBox;

		private KryptonLabel VoicePagesLabel;

		private CheckBox UseVoiceCheckBox;

		private KryptonLabel readAloudLabel;

		private ComboBox VoiceListComboBox;

		private KryptonLabel voiceListLabel;

		private KryptonLabel topMarginLabel;

		private KryptonNumericUpDown TopMarginUpDown;

		private KryptonLabel bottomMarginLabel;

		private KryptonNumericUpDown BottomMarginUpDown;

		private KryptonLabel leftMarginLabel;

		private KryptonNumericUpDown LeftMarginUpDown;

		private KryptonLabel rightMarginLabel;

		private KryptonNumericUpDown RightMarginUpDown;

		private CheckBox UseMarginsCheckBox;

		private KryptonLabel cropLabel;

		private CheckBox flattenCheck;

		private KryptonLabel flattenLabel;

		private KryptonLabel spacingLabel;

		private KryptonLabel marginLabel;

		private KryptonNumericUpDown resolutionUpDown;

		private KryptonLabel resolutionLabel;

		/// <summary>
		/// DoWork handlers on this worker run off the UI thread, so they must not touch the
		/// controls directly.
		/// </summary>
		private BackgroundWorker conversionWorker;

		private IContainer components = null;

		/// <summary>
		/// Text state starts as empty strings rather than null.
		/// </summary>
		private string currentFilePath = "";

		private string conversionLog = "";

		private string tempFolder = "";

		private int processedCount = 0;

		private bool isRunning = false;

		private string htmlHeaderBuffer = "";

		private string authorText = "";

		private string languageText = "";

		private int segmentIndex = 1;

		private string coverPath = "";

		private string endMarkup = "";

		private string sourceHtml = "";

		private string voicedText = "";

		private int errorCount = 0;

		private string voiceName = "";

		/// <summary>
		/// ArrayList holds untyped items, so readers must cast each one.
		/// </summary>
		private ArrayList imageList = new ArrayList();

		private ArrayList fileList = new ArrayList();

		public MForm()
		{
			InitializeComponent();
			conversionWorker = new BackgroundWorker();
			conversionWorker.DoWork += OnConversionDoWork;
			conversionWorker.RunWorkerCompleted += OnConversionCompleted;
		}

		/// <summary>
		/// Lists the installed voices in the synthesizer list, and opens with read-aloud off.
		/// </summary>
		private void OnFormLoad(object sender, EventArgs e)
		{
			using (SpeechSynthesizer synthesizer = new SpeechSynthesizer())
			{
				foreach (InstalledVoice voice in synthesizer.GetInstalledVoices())
				{
					VoiceListComboBox.Items.Add(voice.VoiceInfo.Name);
				}
			}
			if (VoiceListComboBox.Items.Count > 0)
			{
				VoiceListComboBox.SelectedIndex = 0;
			}
			VoicePagesComboBox.SelectedIndex = 0;
			OnVoiceCheckedChanged(sender, e);
		}

		private void OnBrowseInputClick(object sender, EventArgs e)
		{
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.Filter = "PDF files (*.pdf)|*.pdf";
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					InputPathBox.Text = dialog.FileName;
				}
			}
		}

		private void OnBrowseOutputClick(object sender, EventArgs e)
		{
			using (FolderBrowserDialog dialog = new FolderBrowserDialog())
			{
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					OutputPathBox.Text = dialog.SelectedPath;
				}
			}
		}

		/// <summary>
		/// The four crop margins can be set only while cropping is on.
		/// </summary>
		private void OnMarginCheckedChanged(object sender, EventArgs e)
		{
			bool crop = UseMarginsCheckBox.Checked;
			LeftMarginUpDown.Enabled = crop;
			RightMarginUpDown.Enabled = crop;
			TopMarginUpDown.Enabled = crop;
			BottomMarginUpDown.Enabled = crop;
		}

		/// <summary>
		/// Read-aloud on shows the page choice and enables the voice list; off hides and disables
		/// them.
		/// </summary>
		private void OnVoiceCheckedChanged(object sender, EventArgs e)
		{
			bool voice = UseVoiceCheckBox.Checked;
			VoicePagesLabel.Visible = voice;
			VoicePagesComboBox.Visible = voice;
			VoiceListComboBox.Enabled = voice;
			VoicePageListBox.Visible = voice && VoicePagesComboBox.SelectedIndex == 1;
		}

		/// <summary>
		/// The first choice reads every page aloud, the second the pages typed into
		/// VoicePageListBox.
		/// </summary>
		private void OnVoicePagesSelectedIndexChanged(object sender, EventArgs e)
		{
			VoicePageListBox.Visible = VoicePagesComboBox.SelectedIndex == 1;
		}

		private void OnAboutLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			MessageBox.Show(this, Application.ProductName + " " + Application.ProductVersion, Application.ProductName);
		}

		private void OnCancelClick(object sender, EventArgs e)
		{
			Application.Exit();
		}

		private void OnMainPanelPaint(object sender, PaintEventArgs e)
		{
		}

		private void OnSettingsPanelPaint(object sender, PaintEventArgs e)
		{
		}

		/// <summary>
		/// Checks the window's inputs, copies the PDF into the output folder under its own name and
		/// starts the conversion on the worker. A wrong input is said in the status line, and
		/// nothing runs.
		/// </summary>
		private void OnFixClick(object sender, EventArgs e)
		{
			if (InputPathBox.Text == "")
			{
				statusLabel.Values.Text = "Choose the PDF file first.";
				return;
			}
			if (!File.Exists(InputPathBox.Text))
			{
				statusLabel.Values.Text = "The PDF file does not exist: " + InputPathBox.Text;
				return;
			}
			if (!Directory.Exists(OutputPathBox.Text))
			{
				statusLabel.Values.Text = "Choose the output folder first.";
				return;
			}
			if (UseVoiceCheckBox.Checked)
			{
				try
				{
					check_audio_custom_page(1);
				}
				catch (FormatException)
				{
					statusLabel.Values.Text = "The pages to read aloud can't be read: " + VoicePageListBox.Text;
					return;
				}
			}

			voiceName = VoiceListComboBox.Text;
			PdfJob job = new PdfJob();
			job.usrfolder = OutputPathBox.Text;
			job.b_filename = Path.GetFileNameWithoutExtension(InputPathBox.Text);
			job.b_title = titleBox.Text;
			job.b_author = authorBox.Text;
			job.b_resolution = resolutionUpDown.Value.ToString(CultureInfo.InvariantCulture);
			job.b_kf = kindleCheckBox.Checked;

			try
			{
				File.Copy(InputPathBox.Text, Path.Combine(job.usrfolder, Path.GetFileName(InputPathBox.Text)), true);
			}
			catch (IOException ex)
			{
				statusLabel.Values.Text = ex.Message;
				return;
			}

			fixButton.Enabled = false;
			progressBar.Visible = true;
			conversionWorker.RunWorkerAsync(job);
		}

		private void OnConversionDoWork(object sender, DoWorkEventArgs e)
		{
			convert_start((PdfJob)e.Argument);
		}

		/// <summary>
		/// Shows convert_start's log, where its catch appends every error message.
		/// </summary>
		private void OnConversionCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			progressBar.Visible = false;
			fixButton.Enabled = true;
			statusLabel.Values.Text = conversionLog == "" ? "The conversion finished." : conversionLog;
		}

		/// <summary>
		/// Shows the conversion's progress; the worker thread may call it. An empty text leaves the
		/// status line as it is.
		/// </summary>
		private void probar_update(string text, int max, int value)
		{
			if (InvokeRequired)
			{
				Invoke(new Action<string, int, int>(probar_update), text, max, value);
				return;
			}
			if (text != "")
			{
				statusLabel.Values.Text = text;
			}
			progressBar.Maximum = max;
			progressBar.Value = value;
		}

		/// <summary>
		/// Whether the page is read aloud: every page with the first page choice, the pages listed
		/// in VoicePageListBox (such as "1,3-5") with the second. A list that can't be read throws
		/// a FormatException, whatever the page.
		/// </summary>
		private bool check_audio_custom_page(int page)
		{
			if (VoicePagesComboBox.SelectedIndex != 1)
			{
				return true;
			}
			bool listed = false;
			foreach (string part in VoicePageListBox.Text.Split(','))
			{
				string[] range = part.Split('-');
				if (range.Length > 2)
				{
					throw new FormatException("Not a page or a range of pages: " + part);
				}
				int first = int.Parse(range[0].Trim(), CultureInfo.InvariantCulture);
				int last = int.Parse(range[range.Length - 1].Trim(), CultureInfo.InvariantCulture);
				if (first <= page && page <= last)
				{
					listed = true;
				}
			}
			return listed;
		}

		/// <summary>
		/// Speaks a page's text with the voice into audioFolder as page{n}.wav, and writes the
		/// page's media overlay, page{n}.smil, into pagesFolder: one par for each spoken word, its
		/// clip running from that word to the next one, on the mp3 that convert_mp3 makes of the
		/// wave. The page file and ids it points at have plain names of its own.
		/// </summary>
		private void read_aloud_html(string text, string audioFolder, string pagesFolder, string pageNumber, string voice)
		{
			string wavePath = Path.Combine(audioFolder, "page" + pageNumber + ".wav");
			string smilPath = Path.Combine(pagesFolder, "page" + pageNumber + ".smil");
			string audioSource = SecurityElement.Escape(new Uri(smilPath).MakeRelativeUri(new Uri(Path.ChangeExtension(wavePath, ".mp3"))).ToString());
			ArrayList wordStarts = new ArrayList();

			using (SpeechSynthesizer synthesizer = new SpeechSynthesizer())
			{
				synthesizer.SpeakProgress += (sender, e) => wordStarts.Add(e.AudioPosition.TotalSeconds.ToString("0.000", CultureInfo.InvariantCulture) + "s");
				synthesizer.SpeakCompleted += (sender, e) =>
				{
					StringBuilder smil = new StringBuilder();
					smil.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
					smil.AppendLine("<smil xmlns=\"http://www.w3.org/ns/SMIL\" xmlns:epub=\"http://www.idpf.org/2007/ops\" version=\"3.0\">");
					smil.AppendLine("<body>");
					smil.AppendLine("<seq id=\"seq" + pageNumber + "\" epub:textref=\"page" + pageNumber + ".xhtml\">");
					for (int i = 0; i < wordStarts.Count; i++)
					{
						string clip = " clipBegin=\"" + wordStarts[i] + "\"";
						if (i + 1 < wordStarts.Count)
						{
							clip += " clipEnd=\"" + wordStarts[i + 1] + "\"";
						}
						smil.AppendLine("<par id=\"par" + (i + 1) + "\"><text src=\"page" + pageNumber + ".xhtml#word" + (i + 1) + "\"/><audio src=\"" + audioSource + "\"" + clip + "/></par>");
					}
					smil.AppendLine("</seq>");
					smil.AppendLine("</body>");
					smil.AppendLine("</smil>");
					File.WriteAllText(smilPath, smil.ToString());
				};
				if (voice != "")
				{
					synthesizer.SelectVoice(voice);
				}
				synthesizer.SetOutputToWaveFile(wavePath, new SpeechAudioFormatInfo(44100, AudioBitsPerSample.Sixteen, AudioChannel.Mono));
				synthesizer.Speak(text);
			}
		}

		/// <summary>
		/// Turns each wave file in the folder into an mp3 beside it with lame; a wave is deleted
		/// once its mp3 is there.
		/// </summary>
		private void convert_mp3(string folder)
		{
			foreach (string wave in Directory.GetFiles(folder, "*.wav"))
			{
				string mp3 = Path.ChangeExtension(wave, ".mp3");
				ProcessStartInfo start = new ProcessStartInfo();
				start.CreateNoWindow = true;
				start.UseShellExecute = false;
				start.WindowStyle = ProcessWindowStyle.Hidden;
				start.FileName = "lame";
				start.Arguments = "--quiet \"" + wave + "\" \"" + mp3 + "\"";
				try
				{
					using (Process process = Process.Start(start))
					{
						process.WaitForExit();
					}
				}
				catch (Exception ex)
				{
					conversionLog = conversionLog + ex.Message;
				}
				if (File.Exists(mp3))
				{
					File.Delete(wave);
				}
			}
		}

		/// <summary>
		/// Writes the stream's bytes to the file.
		/// </summary>
		private void SaveStreamToFile(string fileFullPath, Stream stream)
		{
			using (FileStream file = File.Create(fileFullPath))
			{
				stream.CopyTo(file);
			}
		}

		/// <summary>
		/// Sets the Aspose.Pdf licence from the licence file beside the program, where there is
		/// one. A refused licence leaves the run going on unlicensed.
		/// </summary>
		private void aspose_license_update()
		{
			string licenseFile = Path.Combine(Application.StartupPath, "Aspose.Pdf.lic");
			if (File.Exists(licenseFile))
			{
				try
				{
					new Aspose.Pdf.License().SetLicense(licenseFile);
				}
				catch (InvalidOperationException)
				{
				}
			}
		}

		/// <summary>
		/// Managed components are released only when disposing is true; on the finalizer path they
		/// may already be collected. base.Dispose runs last so the form is torn down after its
		/// components.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
