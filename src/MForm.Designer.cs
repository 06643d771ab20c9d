namespace ePubFix
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using ComponentFactory.Krypton.Toolkit;

	public partial class MForm : KryptonForm
	{
		/// <summary>
		/// Layout stays suspended until every control is added; four two-decimal spinners start
		/// disabled.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(MForm));
			this.mainPanel = new KryptonPanel();
			this.helpLink = new LinkLabel();
			this.statusLabel = new KryptonLabel();
			this.progressBar = new ProgressBar();
			this.cancelButton = new KryptonButton();
			this.fixButton = new KryptonButton();
			this.settingsGroup = new KryptonGroupBox();
			this.resolutionUpDown = new KryptonNumericUpDown();
			this.resolutionLabel = new KryptonLabel();
			this.marginLabel = new KryptonLabel();
			this.spacingLabel = new KryptonLabel();
			this.flattenCheck = new CheckBox();
			this.flattenLabel = new KryptonLabel();
			this.topMarginLabel = new KryptonLabel();
			this.TopMarginUpDown = new KryptonNumericUpDown();
			this.bottomMarginLabel = new KryptonLabel();
			this.BottomMarginUpDown = new KryptonNumericUpDown();
			this.leftMarginLabel = new KryptonLabel();
			this.LeftMarginUpDown = new KryptonNumericUpDown();
			this.rightMarginLabel = new KryptonLabel();
			this.RightMarginUpDown = new KryptonNumericUpDown();
			this.UseMarginsCheckBox = new CheckBox();
			this.cropLabel = new KryptonLabel();
			this.VoiceListComboBox = new ComboBox();
			this.voiceListLabel = new KryptonLabel();
			this.VoicePageListBox = new KryptonTextBox();
			this.VoicePagesComboBox = new ComboBox();
			this.VoicePagesLabel = new KryptonLabel();
			this.UseVoiceCheckBox = new CheckBox();
			this.readAloudLabel = new KryptonLabel();
			this.kindleCheckBox = new CheckBox();
			this.kindleLabel = new KryptonLabel();
			this.versionLabel = new KryptonLabel();
			this.browseOutputButton = new KryptonButton();
			this.authorBox = new KryptonTextBox();
			this.authorLabel = new KryptonLabel();
			this.titleBox = new KryptonTextBox();
			this.titleLabel = new KryptonLabel();
			this.OutputPathBox = new KryptonTextBox();
			this.outputPathLabel = new KryptonLabel();
			this.browseButton = new KryptonButton();
			this.InputPathBox = new KryptonTextBox();
			this.sourcePathLabel = new KryptonLabel();
			((ISupportInitialize)this.mainPanel).BeginInit();
			this.mainPanel.SuspendLayout();
			((ISupportInitialize)this.settingsGroup).BeginInit();
			this.settingsGroup.Panel.SuspendLayout();
			this.settingsGroup.SuspendLayout();
			base.SuspendLayout();
			this.mainPanel.Controls.Add(this.helpLink);
			this.mainPanel.Controls.Add(this.statusLabel);
			this.mainPanel.Controls.Add(this.progressBar);
			this.mainPanel.Controls.Add(this.cancelButton);
			this.mainPanel.Controls.Add(this.fixButton);
			this.mainPanel.Controls.Add(this.settingsGroup);
			this.mainPanel.Dock = DockStyle.Fill;
			this.mainPanel.Location = new Point(0, 0);
			this.mainPanel.Name = "kryptonPanel1";
			this.mainPanel.Size = new Size(547, 504);
			this.mainPanel.TabIndex = 0;
			this.mainPanel.Paint += this.OnMainPanelPaint;
			this.helpLink.AutoSize = true;
			this.helpLink.BackColor = Color.Transparent;
			this.helpLink.Location = new Point(488, 480);
			this.helpLink.Name = "donat";
			this.helpLink.Size = new Size(35, 13);
			this.helpLink.TabIndex = 17;
			this.helpLink.TabStop = true;
			this.helpLink.Text = "Donate";
			this.helpLink.LinkClicked += this.OnAboutLinkClicked;
			this.statusLabel.Location = new Point(9, 473);
			this.statusLabel.Name = "label11";
			this.statusLabel.Size = new Size(50, 20);
			this.statusLabel.TabIndex = 16;
			this.statusLabel.Values.Text = "Console:";
			this.progressBar.BackColor = SystemColors.GradientActiveCaption;
			this.progressBar.Location = new Point(9, 445);
			this.progressBar.Name = "bar";
			this.progressBar.Size = new Size(365, 20);
			this.progressBar.Style = ProgressBarStyle.Continuous;
			this.progressBar.TabIndex = 15;
			this.progressBar.Visible = false;
			this.cancelButton.Location = new Point(469, 442);
			this.cancelButton.Name = "beenden";
			this.cancelButton.Size = new Size(63, 25);
			this.cancelButton.TabIndex = 14;
			this.cancelButton.Values.Text = "Exit";
			this.cancelButton.Click += this.OnCancelClick;
			this.fixButton.Location = new Point(394, 442);
			this.fixButton.Name = "start";
			this.fixButton.Size = new Size(63, 25);
			this.fixButton.TabIndex = 13;
			this.fixButton.Values.Text = "Run";
			this.fixButton.Click += this.OnFixClick;
			this.settingsGroup.Location = new Point(3, 3);
			this.settingsGroup.Name = "kryptonGroupBox1";
			this.settingsGroup.Panel.Controls.Add(this.resolutionUpDown);
			this.settingsGroup.Panel.Controls.Add(this.resolutionLabel);
			this.settingsGroup.Panel.Controls.Add(this.marginLabel);
			this.settingsGroup.Panel.Controls.Add(this.spacingLabel);
			this.settingsGroup.Panel.Controls.Add(this.flattenCheck);
			this.settingsGroup.Panel.Controls.Add(this.flattenLabel);
			this.settingsGroup.Panel.Controls.Add(this.topMarginLabel);
			this.settingsGroup.Panel.Controls.Add(this.TopMarginUpDown);
			this.settingsGroup.Panel.Controls.Add(this.bottomMarginLabel);
			this.settingsGroup.Panel.Controls.Add(this.BottomMarginUpDown);
			this.settingsGroup.Panel.Controls.Add(this.leftMarginLabel);
			this.settingsGroup.Panel.Controls.Add(this.LeftMarginUpDown);
			this.settingsGroup.Panel.Controls.Add(this.rightMarginLabel);
			this.settingsGroup.Panel.Controls.Add(this.RightMarginUpDown);
			this.settingsGroup.Panel.Controls.Add(this.UseMarginsCheckBox);
			this.settingsGroup.Panel.Controls.Add(this.cropLabel);
			this.settingsGroup.Panel.Controls.Add(this.VoiceListComboBox);
			this.settingsGroup.Panel.Controls.Add(this.voiceListLabel);
			this.settingsGroup.Panel.Controls.Add(this.VoicePageListBox);
			this.settingsGroup.Panel.Controls.Add(this.VoicePagesComboBox);
			this.settingsGroup.Panel.Controls.Add(this.VoicePagesLabel);
			this.settingsGroup.Panel.Controls.Add(this.UseVoiceCheckBox);
			this.settingsGroup.Panel.Controls.Add(this.readAloudLabel);
			this.settingsGroup.Panel.Controls.Add(this.kindleCheckBox);
			this.settingsGroup.Panel.Controls.Add(this.kindleLabel);
			this.settingsGroup.Panel.Controls.Add(this.versionLabel);
			this.settingsGroup.Panel.Controls.Add(this.browseOutputButton);
			this.settingsGroup.Panel.Controls.Add(this.authorBox);
			this.settingsGroup.Panel.Controls.Add(this.authorLabel);
			this.settingsGroup.Panel.Controls.Add(this.titleBox);
			this.settingsGroup.Panel.Controls.Add(this.titleLabel);
			this.settingsGroup.Panel.Controls.Add(this.OutputPathBox);
			this.settingsGroup.Panel.Controls.Add(this.outputPathLabel);
			this.settingsGroup.Panel.Controls.Add(this.browseButton);
			this.settingsGroup.Panel.Controls.Add(this.InputPathBox);
			this.settingsGroup.Panel.Controls.Add(this.sourcePathLabel);
			this.settingsGroup.Panel.Paint += this.OnSettingsPanelPaint;
			this.settingsGroup.Size = new Size(540, 419);
			this.settingsGroup.TabIndex = 0;
			this.settingsGroup.Text = "Epub-Settings";
			this.settingsGroup.Values.Heading = "Epub-Settings";
			this.marginLabel.Location = new Point(174, 260);
			this.marginLabel.Name = "koponLabel2";
			this.marginLabel.Size = new Size(121, 20);
			this.marginLabel.TabIndex = 35;
			this.marginLabel.Values.Text = "seconds pause";
			this.spacingLabel.Location = new Point(218, 324);
			this.spacingLabel.Name = "kryptonLabel1";
			this.spacingLabel.Size = new Size(146, 20);
			this.spacingLabel.TabIndex = 34;
			this.spacingLabel.Values.Text = " paragraph length (max:640)";
			this.flattenCheck.AutoSize = true;
			this.flattenCheck.BackColor = Color.Transparent;
			this.flattenCheck.Location = new Point(106, 326);
			this.flattenCheck.Name = "checkBox1";
			this.flattenCheck.Size = new Size(106, 17);
			this.flattenCheck.TabIndex = 33;
			this.flattenCheck.Text = "bold break-lines";
			this.flattenCheck.UseVisualStyleBackColor = false;
			this.flattenLabel.Location = new Point(16, 323);
			this.flattenLabel.Name = "koponLabel4";
			this.flattenLabel.Size = new Size(90, 20);
			this.flattenLabel.TabIndex = 32;
			this.flattenLabel.Values.Text = "Speaktime";
			this.topMarginLabel.Location = new Point(406, 287);
			this.topMarginLabel.Name = "kryptonLabel3";
			this.topMarginLabel.Size = new Size(54, 20);
			this.topMarginLabel.TabIndex = 31;
			this.topMarginLabel.Values.Text = "rate (1):";
			this.TopMarginUpDown.DecimalPlaces = 2;
			this.TopMarginUpDown.Enabled = false;
			this.TopMarginUpDown.Location = new Point(462, 287);
			this.TopMarginUpDown.Name = "08";
			this.TopMarginUpDown.Size = new Size(55, 22);
			this.TopMarginUpDown.TabIndex = 30;
			this.bottomMarginLabel.Location = new Point(307, 287);
			this.bottomMarginLabel.Name = "kryptonLabel1";
			this.bottomMarginLabel.Size = new Size(34, 20);
			this.bottomMarginLabel.TabIndex = 29;
			this.bottomMarginLabel.Values.Text = "min.:";
			this.BottomMarginUpDown.DecimalPlaces = 2;
			this.BottomMarginUpDown.Enabled = false;
			this.BottomMarginUpDown.Location = new Point(347, 287);
			this.BottomMarginUpDown.Name = "07";
			this.BottomMarginUpDown.Size = new Size(55, 22);
			this.BottomMarginUpDown.TabIndex = 28;
			this.leftMarginLabel.Location = new Point(205, 287);
			this.leftMarginLabel.Name = "koponLabel3";
			this.leftMarginLabel.Size = new Size(42, 20);
			this.leftMarginLabel.TabIndex = 27;
			this.leftMarginLabel.Values.Text = "rate (1):";
			this.LeftMarginUpDown.DecimalPlaces = 2;
			this.LeftMarginUpDown.Enabled = false;
			this.LeftMarginUpDown.Location = new Point(248, 287);
			this.LeftMarginUpDown.Name = "06";
			this.LeftMarginUpDown.Size = new Size(55, 22);
			this.LeftMarginUpDown.TabIndex = 26;
			this.rightMarginLabel.Location = new Point(106, 287);
			this.rightMarginLabel.Name = "koponLabel1";
			this.rightMarginLabel.Size = new Size(34, 20);
			this.rightMarginLabel.TabIndex = 25;
			this.rightMarginLabel.Values.Text = "min.:";
			this.RightMarginUpDown.DecimalPlaces = 2;
			this.RightMarginUpDown.Enabled = false;
			this.RightMarginUpDown.Location = new Point(146, 287);
			this.RightMarginUpDown.Name = "01";
			this.RightMarginUpDown.Size = new Size(55, 22);
			this.RightMarginUpDown.TabIndex = 24;
			this.UseMarginsCheckBox.AutoSize = true;
			this.UseMarginsCheckBox.BackColor = Color.Transparent;
			this.UseMarginsCheckBox.Location = new Point(106, 262);
			this.UseMarginsCheckBox.Name = "xAloud";
			this.UseMarginsCheckBox.Size = new Size(72, 17);
			this.UseMarginsCheckBox.TabIndex = 23;
			this.UseMarginsCheckBox.Text = "Speak it!";
			this.UseMarginsCheckBox.UseVisualStyleBackColor = false;
			this.UseMarginsCheckBox.CheckedChanged += this.OnMarginCheckedChanged;
			this.cropLabel.Location = new Point(16, 259);
			this.cropLabel.Name = "koponLabel2";
			this.cropLabel.Size = new Size(68, 20);
			this.cropLabel.TabIndex = 22;
			this.cropLabel.Values.Text = "Filter:";
			this.VoiceListComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.VoiceListComboBox.FormattingEnabled = true;
			this.VoiceListComboBox.Location = new Point(106, 190);
			this.VoiceListComboBox.Name = "xRono";
			this.VoiceListComboBox.Size = new Size(121, 21);
			this.VoiceListComboBox.TabIndex = 21;
			this.voiceListLabel.Location = new Point(16, 191);
			this.voiceListLabel.Name = "label5";
			this.voiceListLabel.Size = new Size(83, 20);
			this.voiceListLabel.TabIndex = 20;
			this.voiceListLabel.Values.Text = "Synthesizer:";
			this.VoicePageListBox.Location = new Point(305, 159);
			this.VoicePageListBox.Name = "tPresenter";
			this.VoicePageListBox.Size = new Size(165, 20);
			this.VoicePageListBox.TabIndex = 19;
			this.VoicePageListBox.Visible = false;
			this.VoicePagesComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.VoicePagesComboBox.FormattingEnabled = true;
			this.VoicePagesComboBox.Items.AddRange(new object[]
			{
				"One1",
				"Two2"
			});
			this.VoicePagesComboBox.Location = new Point(206, 158);
			this.VoicePagesComboBox.Name = "presenter";
			this.VoicePagesComboBox.Size = new Size(89, 21);
			this.VoicePagesComboBox.TabIndex = 18;
			this.VoicePagesComboBox.Visible = false;
			this.VoicePagesComboBox.SelectedIndexChanged += this.OnVoicePagesSelectedIndexChanged;
			this.VoicePagesLabel.Location = new Point(161, 158);
			this.VoicePagesLabel.Name = "koponLabel2";
			this.VoicePagesLabel.Size = new Size(44, 20);
			this.VoicePagesLabel.TabIndex = 17;
			this.VoicePagesLabel.Values.Text = "Person";
			this.VoicePagesLabel.Visible = false;
			this.UseVoiceCheckBox.AutoSize = true;
			this.UseVoiceCheckBox.BackColor = Color.Transparent;
			this.UseVoiceCheckBox.Location = new Point(106, 161);
			this.UseVoiceCheckBox.Name = "multiLang";
			this.UseVoiceCheckBox.Size = new Size(47, 17);
			this.UseVoiceCheckBox.TabIndex = 16;
			this.UseVoiceCheckBox.Text = "Multi";
			this.UseVoiceCheckBox.UseVisualStyleBackColor = false;
			this.UseVoiceCheckBox.CheckedChanged += this.OnVoiceCheckedChanged;
			this.readAloudLabel.Location = new Point(16, 158);
			this.readAloudLabel.Name = "koponLabel4";
			this.readAloudLabel.Size = new Size(80, 20);
			this.readAloudLabel.TabIndex = 15;
			this.readAloudLabel.Values.Text = "Language:";
			this.kindleCheckBox.AutoSize = true;
			this.kindleCheckBox.BackColor = Color.Transparent;
			this.kindleCheckBox.Location = new Point(106, 229);
			this.kindleCheckBox.Name = "xFuturegraph";
			this.kindleCheckBox.Size = new Size(104, 17);
			this.kindleCheckBox.TabIndex = 12;
			this.kindleCheckBox.Text = "Embed graphics";
			this.kindleCheckBox.UseVisualStyleBackColor = false;
			this.kindleLabel.Location = new Point(16, 226);
			this.kindleLabel.Name = "koponLabel1";
			this.kindleLabel.Size = new Size(74, 20);
			this.kindleLabel.TabIndex = 14;
			this.kindleLabel.Values.Text = "Options:";
			this.versionLabel.LabelStyle = LabelStyle.BoldControl;
			this.versionLabel.Location = new Point(472, 18);
			this.versionLabel.Name = "kryptonLabel7";
			this.versionLabel.Size = new Size(16, 20);
			this.versionLabel.TabIndex = 13;
			this.versionLabel.Values.Text = "*";
			this.browseOutputButton.Location = new Point(418, 48);
			this.browseOutputButton.Name = "read";
			this.browseOutputButton.Size = new Size(53, 25);
			this.browseOutputButton.TabIndex = 12;
			this.browseOutputButton.Values.Text = "Open";
			this.browseOutputButton.Click += this.OnBrowseOutputClick;
			this.authorBox.Location = new Point(106, 120);
			this.authorBox.Name = "editPic";
			this.authorBox.Size = new Size(211, 20);
			this.authorBox.TabIndex = 11;
			this.authorLabel.Location = new Point(16, 123);
			this.authorLabel.Name = "label4";
			this.authorLabel.Size = new Size(85, 20);
			this.authorLabel.TabIndex = 10;
			this.authorLabel.Values.Text = "Pagepicture:";
			this.titleBox.Location = new Point(106, 85);
			this.titleBox.Name = "editCSS";
			this.titleBox.Size = new Size(211, 20);
			this.titleBox.TabIndex = 9;
			this.titleLabel.Location = new Point(16, 88);
			this.titleLabel.Name = "label1";
			this.titleLabel.Size = new Size(71, 20);
			this.titleLabel.TabIndex = 8;
			this.titleLabel.Values.Text = "CSS-file*:";
			this.OutputPathBox.Location = new Point(106, 51);
			this.OutputPathBox.Name = "sPresenter";
			this.OutputPathBox.ReadOnly = true;
			this.OutputPathBox.Size = new Size(306, 20);
			this.OutputPathBox.TabIndex = 7;
			this.outputPathLabel.Location = new Point(16, 54);
			this.outputPathLabel.Name = "label3";
			this.outputPathLabel.Size = new Size(79, 20);
			this.outputPathLabel.TabIndex = 6;
			this.outputPathLabel.Values.Text = "txt-folder*:";
			this.browseButton.Location = new Point(418, 17);
			this.browseButton.Name = "browse";
			this.browseButton.Size = new Size(53, 25);
			this.browseButton.TabIndex = 4;
			this.browseButton.Values.Text = "Open";
			this.browseButton.Click += this.OnBrowseInputClick;
			this.InputPathBox.Location = new Point(106, 19);
			this.InputPathBox.Name = "path0";
			this.InputPathBox.ReadOnly = true;
			this.InputPathBox.Size = new Size(306, 20);
			this.InputPathBox.TabIndex = 2;
			this.sourcePathLabel.Location = new Point(16, 22);
			this.sourcePathLabel.Name = "label";
			this.sourcePathLabel.Size = new Size(74, 20);
			this.sourcePathLabel.TabIndex = 0;
			this.sourcePathLabel.Values.Text = "ePub-file*:";
			this.resolutionLabel.Location = new Point(16, 359);
			this.resolutionLabel.Name = "koponLabel8";
			this.resolutionLabel.Size = new Size(107, 20);
			this.resolutionLabel.TabIndex = 36;
			this.resolutionLabel.Values.Text = "Max. col. width px.:";
			this.resolutionUpDown.Increment = new decimal(new int[]
			{
				50,
				0,
				0,
				0
			});
			this.resolutionUpDown.Location = new Point(123, 357);
			this.resolutionUpDown.Maximum = new decimal(new int[]
			{
				1200,
				0,
				0,
				0
			});
			this.resolutionUpDown.Minimum = new decimal(new int[]
			{
				150,
				0,
				0,
				0
			});
			this.resolutionUpDown.Name = "01";
			this.resolutionUpDown.Size = new Size(55, 22);
			this.resolutionUpDown.TabIndex = 37;
			this.resolutionUpDown.Value = new decimal(new int[]
			{
				150,
				0,
				0,
				0
			});
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.ClientSize = new Size(547, 504);
			base.Controls.Add(this.mainPanel);
			base.FormBorderStyle = FormBorderStyle.FixedSingle;
			base.Icon = (Icon)resources.GetObject("$this.Icon");
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "MForm";
			base.PaletteMode = PaletteMode.ProfessionalSystem;
			base.SizeGripStyle = SizeGripStyle.Hide;
			base.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "ePubFix";
			base.Load += this.OnFormLoad;
			((ISupportInitialize)this.mainPanel).EndInit();
			this.mainPanel.ResumeLayout(false);
			this.mainPanel.PerformLayout();
			this.settingsGroup.Panel.ResumeLayout(false);
			this.settingsGroup.Panel.PerformLayout();
			((ISupportInitialize)this.settingsGroup).EndInit();
			this.settingsGroup.ResumeLayout(false);
			base.ResumeLayout(false);
		}
	}
}
