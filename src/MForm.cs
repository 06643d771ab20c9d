using ComponentFactory.Krypton.Toolkit;
using System.Collections;
using System.ComponentModel;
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

		private KryptonTextBox outputPathBox;

		private KryptonLabel outputPathLabel;

		private KryptonTextBox titleBox;

		private KryptonLabel titleLabel;

		/// <summary>
		/// OutputPathBox and outputPathBox are separate controls; C# tells them apart by case
		/// alone.
		/// </summary>
		private KryptonTextBox OutputPathBox;

		private KryptonLabel authorLabel;

		private KryptonButton saveButton;

		private KryptonButton cancelButton;

		private KryptonButton fixButton;

		private ProgressBar progressBar;

		private KryptonLabel statusLabel;

		private KryptonLabel versionLabel;

		private LinkLabel helpLink;

		private CheckBox backupCheckBox;

		private KryptonLabel encodingLabel;

		private KryptonTextBox VoiceNameBox;

		private ComboBox VoiceComboBox;

		private KryptonLabel VoiceLabel;

		private CheckBox UseVoiceCheckBox;

		private KryptonLabel imageQualityLabel;

		private ComboBox VoiceListComboBox;

		private KryptonLabel maxWidthLabel;

		private KryptonLabel maxHeightLabel;

		private KryptonNumericUpDown TopMarginUpDown;

		private KryptonLabel qualityLabel;

		private KryptonNumericUpDown BottomMarginUpDown;

		private KryptonLabel dpiLabel;

		private KryptonNumericUpDown LeftMarginUpDown;

		private KryptonLabel compressionLabel;

		private KryptonNumericUpDown RightMarginUpDown;

		private CheckBox UseMarginsCheckBox;

		private KryptonLabel embedFontsLabel;

		private CheckBox flattenCheck;

		private KryptonLabel flattenLabel;

		private KryptonLabel spacingLabel;

		private KryptonLabel marginLabel;

		private KryptonNumericUpDown marginUpDown;

		private KryptonLabel marginUnitLabel;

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

		private string workingFolder = "";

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

		private string encodingText = "";

		private int errorCount = 0;

		private string tocText = "";

		/// <summary>
		/// ArrayList holds untyped items, so readers must cast each one.
		/// </summary>
		private ArrayList imageList = new ArrayList();

		private ArrayList fileList = new ArrayList();

		public MForm()
		{
			InitializeComponent();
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
