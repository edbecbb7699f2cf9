/*
 * Loads up to 1000 JPEG files from one folder as thumbnails, lets the user reorder them by
 * clicking, and renames the files on disk to match the new order. Loading fills the parallel
 * static arrays photo and photoname, and every later step reads only the first photoCount entries.
 * Paint and all three mouse handlers share one grid formula built from CELL, the client width and
 * the scroll bar, so a click maps back to the thumbnail drawn there. Every reorder goes through
 * swapArrays, which keeps both arrays aligned and sets changesMade, the flag that the close and
 * reload prompts check. While the full-size preview is open, preview.Enabled is true, thumbnail
 * painting stops and the grid ignores clicks.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.IO;

namespace Sortphotos
{
	public partial class Form1 : Form
	{
		// Max number of photos 1000 x 1000 x 1.2M File = 1.2Gig or 2Gig Max when using 32bit compiled.
		static string[] photoname = new string[1000];
		static Image[] photo = new Image[1000];

		// Thumbnail processing variables
		static Image previewImage = null;
		/// <summary>
		/// The index Pnext_Click shows next, which is one past the photo on screen.
		/// </summary>
		static int previewCurrent = 0;
		static int photoCount = 0;
		/// <summary>
		/// When false, Paint returns at once; it is cleared during loading, resizing and preview.
		/// </summary>
		static bool thumbPaintEnable = true;
		static bool changesMade = false;
		static bool mAbortFlag = false;
		/// <summary>
		/// The grid slot that the next plain left click fills; the red frame marks it.
		/// </summary>
		static int retagIndex = 0;
		/// <summary>
		/// Grid cell size in pixels, set from the Pixels control; thumbnails are stored at up to
		/// 160 and scaled by CELL/160 when drawn.
		/// </summary>
		static int CELL = 160;
		/// <summary>
		/// A folder waiting to be loaded, from a drop or the command line; getfolder_Click takes it
		/// once and clears it.
		/// </summary>
		static string dragFolder = null;
		static bool hideNumbers = false;

		private System.Windows.Forms.TextBox folder;
		private System.Windows.Forms.Button getfolder;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button resetbutton;
		private System.Windows.Forms.Button button_rr;
		private System.Windows.Forms.Button reset2button;
		private System.Windows.Forms.ProgressBar LoadingPhotosBar;
		private System.Windows.Forms.NumericUpDown Pixels;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.PictureBox preview;
		private System.Windows.Forms.RichTextBox helpTextBox;
		private System.Windows.Forms.Button helpClose;
		private System.Windows.Forms.Button mixup;
		private System.Windows.Forms.PictureBox Logo;
		private System.Windows.Forms.GroupBox Header;
		private System.Windows.Forms.Label DateTimeLabel;
		private System.Windows.Forms.Label DT_name;
		private System.Windows.Forms.Button Pnext;
		private System.Windows.Forms.Button Pback;
		private System.Windows.Forms.Label mVersion;
		private System.Windows.Forms.PictureBox LoadPreview;
		private System.Windows.Forms.Label quickInfo;
		private System.Windows.Forms.Timer dropTimer;
		private System.Windows.Forms.Timer QuickInfoTimer;
		private System.Windows.Forms.VScrollBar vScrollBar1;
		private System.ComponentModel.IContainer components;

		public Form1()
		{
			// The fields are static, so they are reset here rather than left to their
			// initializers.
			InitializeComponent();

			//Initialize Variables.
			retagIndex = 0;
			photoCount = 0;
			thumbPaintEnable = true;
			this.DoubleBuffered = true;
			CELL = 160;
			changesMade = false;
			previewCurrent = 0;
			mAbortFlag = false;
			dragFolder = null;
			// KeyPreview lets Form1_KeyDown see F1 and F4 even when a child control has focus.
			this.KeyPreview = true;
			hideNumbers = false;
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
			this.folder = new System.Windows.Forms.TextBox();
			this.getfolder = new System.Windows.Forms.Button();
			this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
			this.label2 = new System.Windows.Forms.Label();
			this.resetbutton = new System.Windows.Forms.Button();
			this.button_rr = new System.Windows.Forms.Button();
			this.reset2button = new System.Windows.Forms.Button();
			this.LoadingPhotosBar = new System.Windows.Forms.ProgressBar();
			this.Pixels = new System.Windows.Forms.NumericUpDown();
			this.label3 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.mixup = new System.Windows.Forms.Button();
			this.preview = new System.Windows.Forms.PictureBox();
			this.helpTextBox = new System.Windows.Forms.RichTextBox();
			this.helpClose = new System.Windows.Forms.Button();
			this.Logo = new System.Windows.Forms.PictureBox();
			this.Header = new System.Windows.Forms.GroupBox();
			this.mVersion = new System.Windows.Forms.Label();
			this.DateTimeLabel = new System.Windows.Forms.Label();
			this.DT_name = new System.Windows.Forms.Label();
			this.Pnext = new System.Windows.Forms.Button();
			this.Pback = new System.Windows.Forms.Button();
			this.LoadPreview = new System.Windows.Forms.PictureBox();
			this.quickInfo = new System.Windows.Forms.Label();
			this.dropTimer = new System.Windows.Forms.Timer(this.components);
			this.vScrollBar1 = new System.Windows.Forms.VScrollBar();
			this.QuickInfoTimer = new System.Windows.Forms.Timer(this.components);
			((System.ComponentModel.ISupportInitialize)(this.Pixels)).BeginInit();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.preview)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.Logo)).BeginInit();
			this.Header.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.LoadPreview)).BeginInit();
			this.SuspendLayout();
			// 
			// folder
			// 
			this.folder.AcceptsReturn = true;
			this.folder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.folder.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.folder.Location = new System.Drawing.Point(12, 475);
			this.folder.Name = "folder";
			this.folder.ReadOnly = true;
			this.folder.Size = new System.Drawing.Size(709, 26);
			this.folder.TabIndex = 1;
			this.folder.TabStop = false;
			// 
			// getfolder
			// 
			this.getfolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.getfolder.Font = new System.Drawing.Font("Wingdings", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
			this.getfolder.Location = new System.Drawing.Point(737, 475);
			this.getfolder.Name = "getfolder";
			this.getfolder.Size = new System.Drawing.Size(43, 26);
			this.getfolder.TabIndex = 0;
			this.getfolder.Text = "lll";
			this.getfolder.UseVisualStyleBackColor = true;
			this.getfolder.Click += new System.EventHandler(this.getfolder_Click);
			// 
			// folderBrowserDialog1
			// 
			this.folderBrowserDialog1.Description = "Select Picture Folder";
			this.folderBrowserDialog1.ShowNewFolderButton = false;
			// 
			// label2
			// 
			this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label2.AutoSize = true;
			this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label2.Location = new System.Drawing.Point(87, 7);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(111, 20);
			this.label2.TabIndex = 0;
			this.label2.Text = "Next click=000";
			// 
			// resetbutton
			// 
			this.resetbutton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.resetbutton.AutoSize = true;
			this.resetbutton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.resetbutton.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.resetbutton.Location = new System.Drawing.Point(227, 2);
			this.resetbutton.Name = "resetbutton";
			this.resetbutton.Size = new System.Drawing.Size(28, 30);
			this.resetbutton.TabIndex = 2;
			this.resetbutton.Text = ">";
			this.resetbutton.UseVisualStyleBackColor = true;
			this.resetbutton.Click += new System.EventHandler(this.resetbutton_Click);
			// 
			// button_rr
			// 
			this.button_rr.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.button_rr.AutoSize = true;
			this.button_rr.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.button_rr.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.button_rr.Location = new System.Drawing.Point(359, 1);
			this.button_rr.Name = "button_rr";
			this.button_rr.Size = new System.Drawing.Size(143, 30);
			this.button_rr.TabIndex = 4;
			this.button_rr.Text = "Rename / Reload";
			this.button_rr.UseVisualStyleBackColor = true;
			this.button_rr.Click += new System.EventHandler(this.button_rr_Click);
			// 
			// reset2button
			// 
			this.reset2button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.reset2button.AutoSize = true;
			this.reset2button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.reset2button.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.reset2button.Location = new System.Drawing.Point(199, 2);
			this.reset2button.Name = "reset2button";
			this.reset2button.Size = new System.Drawing.Size(28, 30);
			this.reset2button.TabIndex = 1;
			this.reset2button.Text = "<";
			this.reset2button.UseVisualStyleBackColor = true;
			this.reset2button.Click += new System.EventHandler(this.reset2button_Click);
			// 
			// LoadingPhotosBar
			// 
			this.LoadingPhotosBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.LoadingPhotosBar.Location = new System.Drawing.Point(42, 212);
			this.LoadingPhotosBar.Name = "LoadingPhotosBar";
			this.LoadingPhotosBar.Size = new System.Drawing.Size(859, 28);
			this.LoadingPhotosBar.TabIndex = 2;
			this.LoadingPhotosBar.Visible = false;
			// 
			// Pixels
			// 
			this.Pixels.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.Pixels.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Pixels.Increment = new decimal(new int[] {
			8,
			0,
			0,
			0});
			this.Pixels.Location = new System.Drawing.Point(32, 5);
			this.Pixels.Maximum = new decimal(new int[] {
			160,
			0,
			0,
			0});
			this.Pixels.Minimum = new decimal(new int[] {
			48,
			0,
			0,
			0});
			this.Pixels.Name = "Pixels";
			this.Pixels.Size = new System.Drawing.Size(50, 26);
			this.Pixels.TabIndex = 4;
			this.Pixels.TabStop = false;
			this.Pixels.Value = new decimal(new int[] {
			160,
			0,
			0,
			0});
			this.Pixels.ValueChanged += new System.EventHandler(this.Pixels_ValueChanged);
			// 
			// label3
			// 
			this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label3.AutoSize = true;
			this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label3.Location = new System.Drawing.Point(4, 7);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(26, 20);
			this.label3.TabIndex = 3;
			this.label3.Text = "Px";
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.groupBox1.Controls.Add(this.mixup);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.Pixels);
			this.groupBox1.Controls.Add(this.reset2button);
			this.groupBox1.Controls.Add(this.resetbutton);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.button_rr);
			this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.groupBox1.Location = new System.Drawing.Point(219, 439);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(561, 33);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			// 
			// mixup
			// 
			this.mixup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.mixup.AutoSize = true;
			this.mixup.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.mixup.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.mixup.Location = new System.Drawing.Point(278, 1);
			this.mixup.Name = "mixup";
			this.mixup.Size = new System.Drawing.Size(42, 30);
			this.mixup.TabIndex = 5;
			this.mixup.Text = "Mix";
			this.mixup.UseVisualStyleBackColor = true;
			this.mixup.MouseClick += new System.Windows.Forms.MouseEventHandler(this.mixup_MouseClick);
			// 
			// preview
			// 
			this.preview.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.preview.BackColor = System.Drawing.Color.DimGray;
			this.preview.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.preview.Enabled = false;
			this.preview.Location = new System.Drawing.Point(34, 0);
			this.preview.Name = "preview";
			this.preview.Size = new System.Drawing.Size(872, 438);
			this.preview.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.preview.TabIndex = 5;
			this.preview.TabStop = false;
			this.preview.Visible = false;
			this.preview.MouseClick += new System.Windows.Forms.MouseEventHandler(this.preview_MouseClick);
			// 
			// helpTextBox
			// 
			this.helpTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
			this.helpTextBox.Font = new System.Drawing.Font("Times New Roman", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.helpTextBox.Location = new System.Drawing.Point(54, 17);
			this.helpTextBox.Name = "helpTextBox";
			this.helpTextBox.ReadOnly = true;
			this.helpTextBox.ShowSelectionMargin = true;
			this.helpTextBox.Size = new System.Drawing.Size(684, 403);
			this.helpTextBox.TabIndex = 6;
			this.helpTextBox.Text = resources.GetString("helpTextBox.Text");
			this.helpTextBox.ZoomFactor = 1.3F;
			// 
			// helpClose
			// 
			this.helpClose.BackColor = System.Drawing.Color.Green;
			this.helpClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.helpClose.ForeColor = System.Drawing.Color.White;
			this.helpClose.Location = new System.Drawing.Point(317, 10);
			this.helpClose.Name = "helpClose";
			this.helpClose.Size = new System.Drawing.Size(323, 63);
			this.helpClose.TabIndex = 7;
			this.helpClose.Text = "GO  TO  PROGRAM";
			this.helpClose.UseVisualStyleBackColor = false;
			this.helpClose.Click += new System.EventHandler(this.helpClose_Click);
			// 
			// Logo
			// 
			this.Logo.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("Logo.BackgroundImage")));
			this.Logo.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
			this.Logo.Location = new System.Drawing.Point(148, 9);
			this.Logo.Name = "Logo";
			this.Logo.Size = new System.Drawing.Size(64, 64);
			this.Logo.TabIndex = 8;
			this.Logo.TabStop = false;
			// 
			// Header
			// 
			this.Header.Controls.Add(this.mVersion);
			this.Header.Controls.Add(this.Logo);
			this.Header.Controls.Add(this.helpClose);
			this.Header.Location = new System.Drawing.Point(58, 20);
			this.Header.Name = "Header";
			this.Header.Size = new System.Drawing.Size(658, 79);
			this.Header.TabIndex = 0;
			this.Header.TabStop = false;
			// 
			// mVersion
			// 
			this.mVersion.AutoSize = true;
			this.mVersion.Location = new System.Drawing.Point(6, 10);
			this.mVersion.Name = "mVersion";
			this.mVersion.Size = new System.Drawing.Size(50, 13);
			this.mVersion.TabIndex = 9;
			this.mVersion.Text = "Ver. 1.20";
			// 
			// DateTimeLabel
			// 
			this.DateTimeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.DateTimeLabel.AutoSize = true;
			this.DateTimeLabel.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.DateTimeLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.DateTimeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.DateTimeLabel.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.DateTimeLabel.Location = new System.Drawing.Point(786, 446);
			this.DateTimeLabel.Name = "DateTimeLabel";
			this.DateTimeLabel.Size = new System.Drawing.Size(119, 22);
			this.DateTimeLabel.TabIndex = 10;
			this.DateTimeLabel.Text = "DateTimeLabel";
			this.DateTimeLabel.Visible = false;
			// 
			// DT_name
			// 
			this.DT_name.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.DT_name.AutoSize = true;
			this.DT_name.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.DT_name.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.DT_name.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.DT_name.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.DT_name.Location = new System.Drawing.Point(786, 478);
			this.DT_name.Name = "DT_name";
			this.DT_name.Size = new System.Drawing.Size(76, 22);
			this.DT_name.TabIndex = 11;
			this.DT_name.Text = "Filename";
			this.DT_name.Visible = false;
			// 
			// Pnext
			// 
			this.Pnext.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Right)));
			this.Pnext.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Pnext.Location = new System.Drawing.Point(906, 0);
			this.Pnext.MinimumSize = new System.Drawing.Size(34, 34);
			this.Pnext.Name = "Pnext";
			this.Pnext.Size = new System.Drawing.Size(34, 438);
			this.Pnext.TabIndex = 12;
			this.Pnext.Text = ">";
			this.Pnext.UseVisualStyleBackColor = true;
			this.Pnext.Visible = false;
			this.Pnext.Click += new System.EventHandler(this.Pnext_Click);
			// 
			// Pback
			// 
			this.Pback.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
			this.Pback.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Pback.Location = new System.Drawing.Point(0, 0);
			this.Pback.MinimumSize = new System.Drawing.Size(34, 34);
			this.Pback.Name = "Pback";
			this.Pback.Size = new System.Drawing.Size(34, 438);
			this.Pback.TabIndex = 13;
			this.Pback.Text = "<";
			this.Pback.UseVisualStyleBackColor = true;
			this.Pback.Visible = false;
			this.Pback.Click += new System.EventHandler(this.Pback_Click);
			// 
			// LoadPreview
			// 
			this.LoadPreview.BackColor = System.Drawing.Color.Transparent;
			this.LoadPreview.Location = new System.Drawing.Point(34, 10);
			this.LoadPreview.Name = "LoadPreview";
			this.LoadPreview.Size = new System.Drawing.Size(160, 160);
			this.LoadPreview.TabIndex = 10;
			this.LoadPreview.TabStop = false;
			this.LoadPreview.Visible = false;
			// 
			// quickInfo
			// 
			this.quickInfo.AutoSize = true;
			this.quickInfo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.quickInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.quickInfo.Location = new System.Drawing.Point(216, 159);
			this.quickInfo.Name = "quickInfo";
			this.quickInfo.Size = new System.Drawing.Size(341, 147);
			this.quickInfo.TabIndex = 14;
			this.quickInfo.Text = "QUICK  INSTRUCTIONS\r\n\r\n  Drag && Drop photos folder,\r\n  or 3 dots  (...)  pick folder.\r\n  F1=Help.\r\n";
			this.quickInfo.Visible = false;
			this.quickInfo.Click += new System.EventHandler(this.quickInfo_Click);
			// 
			// dropTimer
			// 
			this.dropTimer.Tick += new System.EventHandler(this.dropTimer_Tick);
			// 
			// vScrollBar1
			// 
			this.vScrollBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Right)));
			this.vScrollBar1.Location = new System.Drawing.Point(914, 9);
			this.vScrollBar1.Name = "vScrollBar1";
			this.vScrollBar1.Size = new System.Drawing.Size(28, 411);
			this.vScrollBar1.TabIndex = 1;
			this.vScrollBar1.TabStop = true;
			this.vScrollBar1.ValueChanged += new System.EventHandler(this.vScrollBar1_ValueChanged);
			// 
			// QuickInfoTimer
			// 
			this.QuickInfoTimer.Interval = 6000;
			this.QuickInfoTimer.Tick += new System.EventHandler(this.QuickInfoTimer_Tick);
			// 
			// Form1
			// 
			this.AllowDrop = true;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.ClientSize = new System.Drawing.Size(942, 509);
			this.Controls.Add(this.quickInfo);
			this.Controls.Add(this.LoadPreview);
			this.Controls.Add(this.Pback);
			this.Controls.Add(this.Pnext);
			this.Controls.Add(this.DT_name);
			this.Controls.Add(this.DateTimeLabel);
			this.Controls.Add(this.Header);
			this.Controls.Add(this.helpTextBox);
			this.Controls.Add(this.preview);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.LoadingPhotosBar);
			this.Controls.Add(this.getfolder);
			this.Controls.Add(this.folder);
			this.Controls.Add(this.vScrollBar1);
			this.HelpButton = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Form1";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Sort Photos by P.Sample 2012  (F1=HELP)";
			this.ResizeBegin += new System.EventHandler(this.Form1_ResizeBegin);
			this.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.Form1_MouseWheel);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.Form1_Paint);
			this.Shown += new System.EventHandler(this.Form1_Shown);
			this.DragDrop += new System.Windows.Forms.DragEventHandler(this.Form1_DragDrop);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form1_FormClosed);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Form1_MouseDown);
			this.DragEnter += new System.Windows.Forms.DragEventHandler(this.Form1_DragEnter);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
			this.Resize += new System.EventHandler(this.Form1_Resize);
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.Form1_HelpRequested);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Form1_KeyDown);
			this.ResizeEnd += new System.EventHandler(this.Form1_ResizeEnd);
			((System.ComponentModel.ISupportInitialize)(this.Pixels)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.preview)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.Logo)).EndInit();
			this.Header.ResumeLayout(false);
			this.Header.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.LoadPreview)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private void getfolder_Click(object sender, System.EventArgs e)
		{
			// Unsaved reordering is kept unless the user agrees to discard it.
			if (!AbandonOK())
				return;

			//A dropped or command-line folder is taken once, else the user picks one.
			string path = dragFolder;
			dragFolder = null;
			if (path == null)
			{
				if (folderBrowserDialog1.ShowDialog() != DialogResult.OK)
					return;
				path = folderBrowserDialog1.SelectedPath;
			}
			folder.Text = path;
			helpTextBox.Visible = false;
			Header.Visible = false;

			// The .jpg files in file-name order, the extension in any letter case.
			string[] files = Array.FindAll(Directory.GetFiles(path), f => f.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase));
			// Sorting makes the load order, and so the starting tags 0..n-1, follow file names
			// regardless of what order the file system returns.
			Array.Sort(files, StringComparer.OrdinalIgnoreCase);
			// Files past the array length are ignored, so at most 1000 are loaded.
			int count = Math.Min(files.Length, photo.Length);

			//Disable Buttons during photo capture
			EnableButtons(false);
			// Painting is held off while the arrays are being refilled.
			thumbPaintEnable = false;
			photoCount = 0;
			LoadingPhotosBar.Maximum = count;
			LoadingPhotosBar.Visible = true;
			LoadPreview.Visible = true;

			int i;
			for (i = 0; i < count && !mAbortFlag; i++)
			{
				// Thumbnail fits within 160x160, the size drawn 1:1, with its aspect kept.
				using (Image full = Image.FromFile(files[i]))
				{
					// Example: a 4000x3000 photo gives 160x120, a 3000x4000 one gives 120x160; a
					// square photo takes the else branch and stays 160x160.
					int w = 160, h = 160;
					if (full.Width > full.Height)
						h = full.Height * 160 / full.Width;
					else
						w = full.Width * 160 / full.Height;
					photo[i] = new Bitmap(full, w, h);
				}
				// The tag starts as the array position; swaps keep it equal to the position, and
				// Paint draws it as the thumbnail's number.
				photo[i].Tag = i;
				photoname[i] = files[i];
				LoadPreview.Image = photo[i];
				LoadingPhotosBar.Value = i + 1;
				// Lets the progress bar and preview repaint and lets a close request set
				// mAbortFlag, which ends the loop early.
				Application.DoEvents();
			}

			// If the loop was aborted, only the photos loaded so far count; entries beyond
			// photoCount from an earlier, larger folder are never read because every loop stops at
			// photoCount.
			photoCount = i;
			retagIndex = 0;
			label2.Text = String.Format("Next click={0}", retagIndex);
			changesMade = false;
			vScrollBar1.Value = 0;
			LoadingPhotosBar.Visible = false;
			LoadPreview.Visible = false;
			thumbPaintEnable = true;
			EnableButtons(true);
			this.Invalidate();
		}

		private void SetScrollBarValues(int visibleRows, int visibleCols)
		{
			// Set the ScrollBars minimum, maximum, and other values
			// based on the number of photos and the size of the form.
			const int MINIMUM = 0;
			vScrollBar1.Minimum = MINIMUM;

			// One row of thumbnails per page: example, with CELL 160 and 2 visible rows,
			// LargeChange is 320.
			vScrollBar1.SmallChange = this.Height / 20;
			vScrollBar1.LargeChange = CELL * visibleRows;
			// One row more than the full rows: 25 photos in 6 columns give 25/6+1 = 5 rows, so
			// Maximum is 800 at CELL 160.
			vScrollBar1.Maximum = CELL * (photoCount / visibleCols + 1);

			int max = vScrollBar1.Maximum - vScrollBar1.LargeChange;

			// Pulls the scroll position back when the form grows or CELL changes so the last page
			// still fills; example, 800 - 320 = 480.
			if (vScrollBar1.Value > max)
				vScrollBar1.Value = max > 0 ? max : 0;
		}

		// This method is called by the Paint event.
		private void Form1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			//The scroll event also calls invalidate, hence Paint event.

			//Exit immediately if thumbPaintEnable==false
			if (thumbPaintEnable == false)
				return;

			Graphics g = e.Graphics;
			// Columns and rows that fit after the 8 px margin and the scroll bar; 64 px is also
			// kept clear at the bottom. Example: width 942 and a 28 px bar give 906/160 = 5
			// columns.
			int colCount = (ClientRectangle.Width - 8 - vScrollBar1.Width) / CELL;
			int rowCount = (ClientRectangle.Height - 8 - 64) / CELL;
			// A zero column count would make the index % colCount below divide by zero, so nothing
			// is drawn.
			if (0 == (rowCount * colCount)) return;

			Font stringFont = new Font("Arial", 16, FontStyle.Bold);
			SolidBrush stringBrush = new SolidBrush(Color.Red);
			SolidBrush bBrush = new SolidBrush(Color.White);

			int imageWidth;
			int imageHeight;

			// Set the ScrollBars minimum, maximum, and other values.
			if (photoCount > 0)
				SetScrollBarValues(rowCount, colCount);

			//Draw pictures with their tag numbers

			for (int index = 0; index < photoCount; index++)
			{
				//Skip numbers that have been skipped.
				if (null == photo[index])
					continue;

				//Tag number of this photo
				int tag = (int)photo[index].Tag;

				Rectangle srcRect = new Rectangle(0, 0, photo[index].Width, photo[index].Height);

				// Thumbnails fill the grid row by row in array order, and the scroll value shifts
				// every row up.
				int x0 = (index % colCount) * CELL + 8;
				int y0 = (index / colCount) * CELL + 8;
				y0 = y0 - vScrollBar1.Value;

				// A 160x120 thumbnail drawn at CELL 96 becomes 96x72.
				int destHeight = (photo[index].Height * CELL / 160);
				int destWidth = (photo[index].Width * CELL / 160);

				Rectangle destRect = new Rectangle(x0, y0, destWidth, destHeight);

				g.DrawImage(photo[index], destRect, srcRect, GraphicsUnit.Pixel);

				g.DrawRectangle(Pens.Black, destRect);

				//Write Number above image
				if (false == hideNumbers)
				{
					g.FillRectangle(bBrush, x0, y0, 40, 24);
					g.DrawRectangle(Pens.Black, x0, y0, 40, 24);

					// The number is drawn in a white 40x24 box at the thumbnail's top-left corner.
					g.DrawString(String.Format("{0}", tag), stringFont, stringBrush, x0, y0);
				}
			}

			// Draw a Red ReTag rectangle facing forward

			for (int index = 0; index < photoCount; index++)
			{
				//Skip numbers that have been skipped.
				if (null == photo[index])
					continue;

				// The selection frame is drawn in a second pass, after all thumbnails, so no
				// neighbouring thumbnail can cover it.
				int x0 = (index % colCount) * CELL + 8;
				int y0 = (index / colCount) * CELL + 8;
				y0 = y0 - vScrollBar1.Value;

				imageHeight = (photo[index].Height * CELL / 160);
				imageWidth = (photo[index].Width * CELL / 160);

				if (index == retagIndex)
				{
					//check for Select
					imageWidth += 8;
					imageHeight += 8;
					// Six nested one-pixel rectangles, from 2 to 7 px outside the image, form a 6
					// px red border.
					g.DrawRectangle(Pens.Red, x0 - 2, y0 - 2, imageWidth - 4, imageHeight - 4);
					g.DrawRectangle(Pens.Red, x0 - 3, y0 - 3, imageWidth - 2, imageHeight - 2);
					g.DrawRectangle(Pens.Red, x0 - 4, y0 - 4, imageWidth, imageHeight);
					g.DrawRectangle(Pens.Red, x0 - 5, y0 - 5, imageWidth + 2, imageHeight + 2);
					g.DrawRectangle(Pens.Red, x0 - 6, y0 - 6, imageWidth + 4, imageHeight + 4);
					g.DrawRectangle(Pens.Red, x0 - 7, y0 - 7, imageWidth + 6, imageHeight + 6);
				}
			}
			// The font and brushes are created on each paint and released here.
			stringFont.Dispose();
			stringBrush.Dispose();
			bBrush.Dispose();
		}

		// The Resize event handler.
		private void Form1_Resize(object sender, System.EventArgs e)
		{
			// Invalidate the entire form.
			this.Invalidate();
		}
		private void Form1_ResizeEnd(object sender, System.EventArgs e)
		{
			// Painting resumes only after a drag-resize ends; Resize alone still invalidates for
			// changes like maximizing, which raise no ResizeBegin.
			thumbPaintEnable = true;
			this.Invalidate();
		}
		private void Form1_ResizeBegin(object sender, System.EventArgs e)
		{
			thumbPaintEnable = false;
		}
		private void Form1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				// Ctrl+left click only moves the selection; a plain left click places a photo.
				if (ModifierKeys == Keys.Control)
				{
					MouseMoveBox(sender, e);
				}
				else
				{
					LeftMouseClick(sender, e);
				}
			}
			else if (e.Button == MouseButtons.Right)
			{
				this.Cursor = Cursors.WaitCursor;
				RightMouseClick(sender, e);
				this.Cursor = Cursors.Default;
			}
		}

		// Determine which thumbnail or photo the user clicked on
		// and assign it retagIndex. Note: this handles it when the user
		// clicks on a medium size or thumbnail size and ignores clicks
		// when no picture is present at that location.

		private void MouseMoveBox(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (preview.Enabled == true)
				return;

			int index;
			int y0;
			Rectangle square;

			int cx = e.Location.X;
			int cy = e.Location.Y;

			int colCount = (ClientRectangle.Width - 8 - vScrollBar1.Width) / CELL;

			for (index = 0; index < photoCount; index++)
			{
				int x0 = (index % colCount) * CELL + 8;
				y0 = (index / colCount) * CELL + 8;
				y0 = y0 - vScrollBar1.Value;

				// Hit squares leave an 8 px gap at the right and bottom of each cell; a click
				// there or below the last photo leaves retagIndex unchanged.
				square = new Rectangle(x0, y0, CELL - 8, CELL - 8);

				if (square.Contains(cx, cy))
				{
					retagIndex = index;
					break;
				}
			}

			label2.Text = String.Format("Next click={0}", retagIndex);
			this.Invalidate();
		}

		private void LeftMouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (preview.Enabled == true)
				return;

			int x0, y0, index;
			Rectangle square;

			int cx = e.Location.X;
			int cy = e.Location.Y;

			int colCount = (ClientRectangle.Width - 8 - vScrollBar1.Width) / CELL;

			for (index = 0; index < photoCount; index++)
			{
				x0 = (index % colCount) * CELL + 8;
				y0 = (index / colCount) * CELL + 8;
				y0 = y0 - vScrollBar1.Value;

				square = new Rectangle(x0, y0, CELL - 8, CELL - 8);

				if (square.Contains(cx, cy))
				{
					if (index != retagIndex)
					{
						// Swap tag numbers with index -> tag
						int index1 = ((int)photo[index].Tag);
						int index2 = index1;
						photo[index].Tag = retagIndex;

						//Go find index and store tag instead
						for (int x = 0; x < photoCount; x++)
						{
							if (((int)photo[x].Tag == retagIndex) && (x != index))
							{
								photo[x].Tag = index1;
								index2 = x;
							}
						}

						swapArrays(index1, index2);
					}
					// Advances to the next slot, stopping at the last photo instead of wrapping.
					retagIndex++;
					if (retagIndex == photoCount)
					{
						retagIndex--;
					}
					break;
				}
			}

			label2.Text = String.Format("Next click={0}", retagIndex);
			this.Invalidate();
		}

		private void RightMouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (preview.Enabled == true)
				return;

			int colCount = (ClientRectangle.Width - 8 - vScrollBar1.Width) / CELL;

			for (int index = 0; index < photoCount; index++)
			{
				int x0 = (index % colCount) * CELL + 8;
				// Same grid and hit square as the left-click handlers.
				int y0 = (index / colCount) * CELL + 8 - vScrollBar1.Value;

				if (new Rectangle(x0, y0, CELL - 8, CELL - 8).Contains(e.Location))
				{
					//Show this photo full size until the preview is clicked.
					previewCurrent = index;
					EnableButtons(false);
					preview.Enabled = true;
					preview.Visible = true;
					Pnext.Visible = true;
					Pback.Visible = true;
					DateTimeLabel.Visible = true;
					DT_name.Visible = true;
					// Thumbnail painting stops while the preview covers the grid; Pnext_Click
					// shows the clicked photo and moves previewCurrent past it.
					thumbPaintEnable = false;
					Pnext_Click(null, null);
					return;
				}
			}
		}

		private System.Drawing.Color getAvgColor(Image thumb)
		{
			// Averages every pixel of the stored thumbnail, not the full photo; the int sums stay
			// small because thumbnails are at most 160x160 (160*160*255 is about 6.5 million).
			using (Bitmap bmp = new Bitmap(thumb))
			{
				int red = 0, green = 0, blue = 0;
				int count = 0;

				for (int x = 0; x < bmp.Width; x++)
				{
					for (int y = 0; y < bmp.Height; y++)
					{
						Color pixel = bmp.GetPixel(x, y);
						red += pixel.R;
						green += pixel.G;
						blue += pixel.B;
						count++;
					}
				}
				red = red / count;
				green = green / count;
				blue = blue / count;
				return Color.FromArgb(red, green, blue);
			}
		}

		private void preview_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			//Reset UI
			EnableButtons(true);
			// Reverses everything RightMouseClick set, so the grid accepts clicks and paints
			// again.
			preview.Enabled = false;
			preview.Visible = false;
			Pnext.Visible = false;
			Pback.Visible = false;
			DateTimeLabel.Visible = false;
			DT_name.Visible = false;
			thumbPaintEnable = true;
			this.Invalidate();
		}

		private void resetbutton_Click(object sender, System.EventArgs e)
		{
			// Steps the selection forward, wrapping from the last photo to 0.
			retagIndex = retagIndex + 1;
			if (retagIndex == photoCount)
			{
				retagIndex = 0;
			}
			label2.Text = String.Format("Next click={0}", retagIndex);
			this.Invalidate();
		}

		private void reset2button_Click(object sender, System.EventArgs e)
		{
			// Steps the selection back, wrapping from 0 to the last photo.
			retagIndex = retagIndex - 1;
			if (retagIndex < 0)
			{
				retagIndex = photoCount - 1;
			}
			label2.Text = String.Format("Next click={0}", retagIndex);

			this.Invalidate();
		}

		private void swapArrays(int index1, int index2)
		{
			// Swap both Photoname and photo arrays
			string pt = photoname[index1];
			photoname[index1] = photoname[index2];
			photoname[index2] = pt;

			Image im = photo[index1];
			photo[index1] = photo[index2];
			photo[index2] = im;
			// Any swap counts as unsaved until the files are renamed.
			changesMade = true;
		}

		private void button_rr_Click(object sender, System.EventArgs e)
		{
			string name, newPath;

			//Ask user if they are sure about this...
			if (
				(DialogResult.Yes ==
				 MessageBox.Show("ORIGINAL FILES NAMES WILL BE LOST!\n\nAre you sure ?", "RENAME  ALL  PHOTOS",
				                 MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2)))
			{
				// Generate Random generator & seed

				Random rnd = new Random();

				System.Diagnostics.Debug.WriteLine("------------------------------------------");

				// Rename FILE with new name to ensure there is a empty spot to place the FILE
				// into when it's the FINAL filename. The NEW name also ends with .jpg so
				// that it cannot trip over itself during the flipping name location operation.

				for (int i = 0; i < photoCount; i++)
				{
					// Each photo gets its array position as a three-digit name, 000 to 999, which
					// the 1000-photo cap keeps within three digits.
					name = String.Format("{0:D3}", i);

					string dir = Path.GetDirectoryName(photoname[i]);
					newPath = dir + Path.DirectorySeparatorChar + name + ".jpg";

					//+++++++++++++++++++++++++++++++++++++++++
					//If File Exists, then rename it first
					//--------------------------------------
					if (File.Exists(newPath))
					{
						//Use random number to make sure this name isn't
						//already being used. File name is new random number
						//e.g. 12345678.jpg
						int randomNumber = rnd.Next(100000000);
						name = String.Format("{0:D8}", randomNumber);
						name += ".jpg";

						string tempPath = dir + Path.DirectorySeparatorChar + name;
						System.Diagnostics.Debug.WriteLine("Renaming:  " + newPath + "  " + tempPath);

						try
						{
							File.Move(newPath, tempPath);
						}
						catch (Exception ex)
						{
							MessageBox.Show(
								String.Format(
									"Sort Photos can't rename the file.\nThis is most likely caused by permissions or\nmedia (Such as cdrom). Here are some tech notes:\n\nThe process (1) failed:\n\n{0}",
									ex.ToString()));
							// Any failed move stops the whole run; photos renamed before it keep
							// their new names.
							Close();
							return;
						}

						//Fix Photoname[]
						for (int t = 0; t < photoCount; t++)
						{
							// Repoints whichever entry held the moved file so a later iteration
							// moves it from its temporary name; a photo already at its target name
							// is moved out and straight back.
							if (0 == String.Compare(newPath, photoname[t]))
							{
								photoname[t] = tempPath;
							}
						}
					}
					try
					{
						File.Move(photoname[i], newPath);
					}
					catch (Exception ex)
					{
						MessageBox.Show(
							String.Format(
								"Sort Photos can't rename the file.\nThis is most likely caused by permissions or\nmedia (Such as cdrom). Here are some tech notes:\n\nThe process (2) failed:\n\n{0}",
								ex.ToString()));
						Close();
						return;
					}
					photoname[i] = newPath;
				}
				System.Threading.Thread.Sleep(1000);
				retagIndex = 0;
				label2.Text = String.Format("Next click={0}", retagIndex);
				this.Invalidate();
				// The disk order now matches the arrays, so nothing is unsaved.
				changesMade = false;

				MessageBox.Show(String.Format("{0} Photos have been renamed.", photoCount));
			}
		}

		private void Form1_Shown(object sender, System.EventArgs e)
		{
			//Called AFTER HandleCreated and PLUS Real screen.
			//Before PAINT used for SCAN and LOAD.
			//Set Form Size to 75% of the screen

			//Has the form already been displayed and it's destop drag and drop folder?
			//If so, then bypass help text.

			string[] args;

			Rectangle workingRectangle = Screen.PrimaryScreen.WorkingArea;
			// A form taller than the working area is maximized; one narrower than half of it is
			// set to 3/4 size and centred, example 1440x780 at (240,130) on a 1920x1040 area.
			if (this.Height > workingRectangle.Height)
			{
				this.WindowState = FormWindowState.Maximized;
			}
			else if (this.Width < (workingRectangle.Width / 2))
			{
				this.Width = (workingRectangle.Width * 3) / 4;
				this.Height = (workingRectangle.Height * 3) / 4;
				this.Left = (workingRectangle.Width - this.Width) / 2;
				this.Top = (workingRectangle.Height - this.Height) / 2;
			}

			// drag and drop handler

			args = Environment.GetCommandLineArgs();
			// The first command-line argument is treated as a folder, such as one dropped on the
			// program's icon. It is loaded straight away on the first showing and the help screen is
			// skipped; F1 (no sender) shows help.
			if (args.Length > 1 && sender != null)
			{
				// args[0] is the program path, so args[1] is the first real argument.
				dragFolder = args[1];
				getfolder_Click(null, null);
				return;
			}

			helpTextBox.Visible = true;
			Header.Visible = true;
			helpClose.Enabled = true;
			helpClose.Focus();
			// The grid buttons stay disabled until help is closed.
			EnableButtons(false);
			this.Invalidate();
		}

		private void Form1_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
		{
			// The null sender makes Form1_Shown skip the command-line folder and only show help.
			Form1_Shown(null, null);
		}

		private void helpClose_Click(object sender, System.EventArgs e)
		{
			helpTextBox.Visible = false;
			helpClose.Enabled = false;
			Header.Visible = false;
			this.Invalidate();
			// With no photos loaded, the quick instructions show for up to 6 seconds
			// (QuickInfoTimer interval) and their click handler enables the buttons instead.
			if (photoCount == 0)
			{
				quickInfo.Visible = true;
				quickInfo.Invalidate();
				QuickInfoTimer.Enabled = true;
				return;
			}
			EnableButtons(true);
			if (photoCount == 0)
			{
				getfolder.Focus();
			}
			else
			{
				folder.Focus();
			}
			this.Invalidate();
		}

		private void Pixels_ValueChanged(object sender, System.EventArgs e)
		{
			// Paint and the hit tests both read CELL, so drawing and clicking change size
			// together; the designer limits it to 48-160 in steps of 8.
			CELL = Convert.ToInt32(Pixels.Value);
			this.Invalidate();
			vScrollBar1.Focus();
		}

		private void EnableButtons(bool flag)
		{
			//Disable Buttons during photo capture
			getfolder.Enabled = flag;
			// The Enabled state of getfolder doubles as a busy flag for drag and drop.
			groupBox1.Enabled = flag;
		}

		private void mixup_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			//Swap array contents and invalidate screen
			//Also swaps the tag numbers and image contents.

			if (photoCount == 0)
				return;

			//Ask user if they are sure about this...
			if (
				(DialogResult.Yes ==
				 MessageBox.Show("The positions of ALL of the photos will be\n\nrandomly mixed around!\n\nAre you sure ?",
				                 "MIX UP THE POSITIONS", MessageBoxButtons.YesNo, MessageBoxIcon.Question,
				                 MessageBoxDefaultButton.Button2)))
			{
				//Mix-up Array Values.
				Random rnd = new Random();

				for (int i = 0; i < photoCount; i++)
				{
					// Each slot swaps with a random slot; a self-match gets one re-roll, and a
					// second self-match just leaves the slot in place.
					int mix = rnd.Next(photoCount);
					if (mix == i) mix = rnd.Next(photoCount);
					// The tags are exchanged before the images, so after swapArrays each tag again
					// matches its position and the drawn numbers stay 0..n-1 while the pictures
					// move.
					object tempTag = photo[i].Tag;
					photo[i].Tag = photo[mix].Tag;
					photo[mix].Tag = tempTag;
					swapArrays(i, mix);
				}

				System.Threading.Thread.Sleep(1000);
				this.Invalidate();
			}
		}

		private void Form1_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			if (!changesMade)
			{
				e.Cancel = false;
				return;
			}
			// No is the default button, so Enter keeps the program open.
			if (DialogResult.Yes ==
			    MessageBox.Show(
			    	"There have been changes made that have not been saved.\n\nDo you really want to close?",
			    	"CLOSING PROGRAM", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
			{
				e.Cancel = false;
				return;
			}
			else
			{
				e.Cancel = true;
				return;
			}
		}

		private void Form1_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
		{
			//Signal loop to exit
			mAbortFlag = true;
		}


		private void Pnext_Click(object sender, System.EventArgs e)
		{
			//Show the photo at previewCurrent, then step on by one, from the last back to 0.
			Image old = previewImage;
			DateTime taken;
			// A copy is shown, so that the file is not held open.
			using (Image full = Image.FromFile(photoname[previewCurrent]))
			{
				// The copy is kept after the file is closed, so the rename step can move the file
				// while it is displayed.
				previewImage = new Bitmap(full);
				// Date taken is the EXIF DateTimeOriginal, else the file's last-write time.
				if (Array.IndexOf(full.PropertyIdList, 0x9003) < 0 ||
				    !DateTime.TryParseExact(System.Text.Encoding.ASCII.GetString(full.GetPropertyItem(0x9003).Value, 0, 19),
				                            "yyyy:MM:dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture,
				                            System.Globalization.DateTimeStyles.None, out taken))
					taken = File.GetLastWriteTime(photoname[previewCurrent]);
			}
			preview.Image = previewImage;
			// The earlier preview bitmap is released only after the PictureBox has switched to the
			// new one.
			if (old != null)
				old.Dispose();
			preview.BackColor = getAvgColor(photo[previewCurrent]);
			DT_name.Text = Path.GetFileName(photoname[previewCurrent]);
			DateTimeLabel.Text = taken.ToString();

			previewCurrent++;
			// Wraps to 0 after the last photo.
			if (previewCurrent == photoCount)
				previewCurrent = 0;
			//Keep the focus on the [>] button.
			Pnext.Focus();
		}

		private void Pback_Click(object sender, System.EventArgs e)
		{
			//Step back twice, then let the Next button click step forward once.
			previewCurrent--;
			if (previewCurrent < 0)
				previewCurrent = photoCount - 1;

			previewCurrent--;
			if (previewCurrent < 0)
				previewCurrent = photoCount - 1;

			Pnext_Click(null, null);
			//Keep the focus on the [<] button.
			Pback.Focus();
		}

		private void Form1_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// Drops are refused while loading, help or the preview has the buttons disabled.
			if (!getfolder.Enabled)
			{
				e.Effect = DragDropEffects.None;
				return;
			}
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
				e.Effect = DragDropEffects.Copy;
			else
				e.Effect = DragDropEffects.None;
		}

		private void Form1_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// Only the first dropped item is checked and used.
			string[] s = (string[])e.Data.GetData(DataFormats.FileDrop, false);

			//Only process if there is a directory.
			if (Directory.Exists(s[0]) == false)
			{
				MessageBox.Show("Only FOLDERS are allowed to be dropped.", "USER ERROR");
				return;
			}

			//Fail if processing another request
			if (!getfolder.Enabled)
			{
				MessageBox.Show("Not permitted at this time.\nClose HELP or wait for PHOTO LOAD operation to finish.",
				                "USER ERROR");
				return;
			}

			//Pass Folder off to getfolder_click
			dragFolder = s[0];

			//Start up TIMER
			dropTimer.Enabled = true;
		}

		private void dropTimer_Tick(object sender, System.EventArgs e)
		{
			// The timer is stopped first so it fires only once per drop.
			dropTimer.Enabled = false;
			getfolder_Click(null, null);
		}

		private bool AbandonOK()
		{
			//Ask user if they want to abandon unsaved changes.
			if (!changesMade)
			{
				return true;
			}
			if (
				(DialogResult.Yes ==
				 MessageBox.Show(
				 	"There have been changes made that have not been saved.\n\nDo you really want to discard those changes?",
				 	"STARTING NEW PHOTO SESSION", MessageBoxButtons.YesNo, MessageBoxIcon.Question,
				 	MessageBoxDefaultButton.Button2)))
			{
				return true;
			}
			return false;
		}

		private void quickInfo_Click(object sender, System.EventArgs e)
		{
			QuickInfoTimer.Enabled = false;
			quickInfo.Visible = false;
			EnableButtons(true);
			if (photoCount == 0)
			{
				getfolder.Focus();
			}
			else
			{
				folder.Focus();
			}
			this.Invalidate();
		}

		private void QuickInfoTimer_Tick(object sender, System.EventArgs e)
		{
			quickInfo_Click(null, null);
		}

		private void Form1_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// F4 shows or hides the number boxes only; tags and order are unchanged.
			if (e.KeyCode == Keys.F4)
			{
				//Toggle the tag numbers drawn on the thumbnails.
				hideNumbers = !hideNumbers;
				e.Handled = true;
				this.Invalidate();
			}
			else if (e.KeyCode == Keys.F1)
			{
				//Mono raises HelpRequested on the focused control only, not on the form.
				e.Handled = true;
				Form1_HelpRequested(null, null);
			}
		}

		private void vScrollBar1_ValueChanged(object sender, System.EventArgs e)
		{
			this.Invalidate();
		}

		private void Form1_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (preview.Enabled == true)
				return;

			int index;

			//Handle Scroll mouse wheel
			index = vScrollBar1.Value - e.Delta;

			//Clip range to stay within
			if (index < 0)
			{
				index = 0;
			}

			// The value may go past the last full page here; SetScrollBarValues pulls it back on
			// the next paint.
			if (index > vScrollBar1.Maximum)
			{
				index = vScrollBar1.Maximum;
			}

			vScrollBar1.Value = index;
			this.Invalidate();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					// Releases the timers held by the components container.
					if (components != null)
						components.Dispose();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
	}
}
