/*
 * Turns a sermon WAV recording and the metadata typed into this window into published files and a
 * database record. Choosing a file parses its name to prefill the title, speaker, date and service
 * type. PerformJob checks the fields and copies the form into the fields below, which the task
 * callbacks read later. It then passes the tasks to a Job that is shown with ShowDialog.
 * Publishing runs all four tasks: encode MP3, encode WMA, upload the MP3, post the record. Each
 * Tasks menu entry runs one of them. The combo boxes are bound to the SermonEnums tables, which
 * UpdateSermonEnums reloads from XML.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows.Forms;
using System.Xml;

using SermonsOnTheWebPublisher.Properties;


#endregion

namespace SermonsOnTheWebPublisher
  {
  public class MainForm : Form
    {
    #region Fields

    /// <summary>
    /// Matches names like "yyyy-MM-dd AM Doe - Title.wav": group 1 is the date, 2 the service type
    /// abbreviation, 3 the speaker's last name (no hyphens) and 4 the title. The match is
    /// unanchored, and the single spaces around the optional groups are still required.
    /// </summary>
    private static readonly Regex WavFilenameRegex = new Regex(@"(?<1>\d\d\d\d-\d\d-\d\d) (?<2>\w+)? (?<3>[^-]+)? - (?<4>.+)\.wav", RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled);

    /// <summary>
    /// The publish order matters: the upload reads the MP3 that the first task writes to
    /// mp3FilePath.
    /// </summary>
    private readonly Task[] tasks;

    /// <summary>
    /// Set by PerformJob before the job runs and read by the task methods, so a task started any
    /// other way would see stale or null values.
    /// </summary>
    private Job job;
    private string encodedFileBaseName;
    private string mp3FileName;
    private string mp3FilePath;
    private SermonInfo sermonInfo;
    /// <summary>
    /// These hold the selected row IDs, not list positions; 0 is the blank placeholder row.
    /// </summary>
    private int speakerIndex;
    private int seriesIndex;
    private int serviceTypeIndex;
    private int serviceNumber;
    private string description;

    private IContainer components;
    private TextBox titleTextBox;
    private Label speakerLabel;
    private Label titleLabel;
    private Label scriptureReferenceLabel;
    private TextBox scriptureReferenceTextBox;
    private OpenFileDialog openFileDialog;
    private Button browseButton;
    private Label descriptionLabel;
    private TextBox descriptionTextBox;
    private Button publishButton;
    private Label sourceFileNameLabel;
    private Process process;
    private MainMenu mainMenu;
    private MenuItem helpMenuItem;
    private MenuItem aboutMenuItem;
    private Label seriesLabel;
    private ComboBox seriesComboBox;
    private ComboBox speakerComboBox;
    private Label DateLabel;
    private Label serviceTypeLabel;
    private Label serviceNumberLabel;
    private HelpProvider helpProvider;
    private ComboBox serviceTypeComboBox;
    private MenuItem dataMenuItem;
    private MenuItem refreshEnumsMenuItem;
    private GroupBox serviceGroupBox;
    private SermonEnums sermonEnums;
    private TextBox sourceFileNameTextBox;
    private ServiceNumberUpDown serviceNumberUpDown;
    private DateTimePicker date;
    private ToolTip toolTip;
    private LinkLabel adminLinkLabel;
    private MenuItem tasksMenuItem;
    #endregion

    #region Construction/disposition

    public MainForm()
      {
      InitializeComponent();
      
      // save minimum size to enable proper resizing
      MinimumSize = Size;
      
      // set up ToolTip for every labeled control that has help associated with it
      CustomizeControls(this);

      // Three tasks finish through a completion callback, and the archive encoding and the upload
      // also supply progress functions.
      tasks = new[] {
        new Task("Encode web site file", EncodeWebSiteFile) {Flags = TaskFlags.Asynchronous}, 
        new Task("Encode archive file", EncodeArchiveFile, EncodeArchiveFile_UpdateProgress) 
        { Flags = TaskFlags.Asynchronous | TaskFlags.NoWait},
        new Task("Upload web site file", UploadWebSiteFile, UploadWebSiteFile_UpdateProgress) {Flags = TaskFlags.Asynchronous},
        new Task("Add sermon to database", AddSermonToDatabase)
        };

      // task_Click maps a menu item back to its task by comparing text, so task names must stay
      // unique.
      foreach (Task task in tasks)
        tasksMenuItem.MenuItems.Add(new MenuItem(task.Name, task_Click));
      }

    protected override void Dispose(bool disposing)
      {
      if (disposing && (components != null))
        components.Dispose();
      base.Dispose(disposing);
      }

    #endregion

    #region Windows Form Designer generated code

    /// <summary>
    /// The three combo boxes bind to SermonEnums tables with ValueMember "ID", so SelectedValue is
    /// the row ID that PerformJob and CheckRequiredFields cast to int.
    /// </summary>
    private void InitializeComponent()
      {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
      this.titleLabel = new System.Windows.Forms.Label();
      this.titleTextBox = new System.Windows.Forms.TextBox();
      this.speakerLabel = new System.Windows.Forms.Label();
      this.scriptureReferenceLabel = new System.Windows.Forms.Label();
      this.scriptureReferenceTextBox = new System.Windows.Forms.TextBox();
      this.sourceFileNameLabel = new System.Windows.Forms.Label();
      this.sourceFileNameTextBox = new System.Windows.Forms.TextBox();
      this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
      this.browseButton = new System.Windows.Forms.Button();
      this.publishButton = new System.Windows.Forms.Button();
      this.descriptionTextBox = new System.Windows.Forms.TextBox();
      this.descriptionLabel = new System.Windows.Forms.Label();
      this.DateLabel = new System.Windows.Forms.Label();
      this.process = new System.Diagnostics.Process();
      this.serviceTypeLabel = new System.Windows.Forms.Label();
      this.serviceTypeComboBox = new System.Windows.Forms.ComboBox();
      this.sermonEnums = new SermonsOnTheWebPublisher.SermonEnums();
      this.mainMenu = new System.Windows.Forms.MainMenu(this.components);
      this.dataMenuItem = new System.Windows.Forms.MenuItem();
      this.refreshEnumsMenuItem = new System.Windows.Forms.MenuItem();
      this.tasksMenuItem = new System.Windows.Forms.MenuItem();
      this.helpMenuItem = new System.Windows.Forms.MenuItem();
      this.aboutMenuItem = new System.Windows.Forms.MenuItem();
      this.seriesLabel = new System.Windows.Forms.Label();
      this.seriesComboBox = new System.Windows.Forms.ComboBox();
      this.speakerComboBox = new System.Windows.Forms.ComboBox();
      this.serviceGroupBox = new System.Windows.Forms.GroupBox();
      this.serviceNumberUpDown = new SermonsOnTheWebPublisher.ServiceNumberUpDown();
      this.serviceNumberLabel = new System.Windows.Forms.Label();
      this.helpProvider = new System.Windows.Forms.HelpProvider();
      this.date = new System.Windows.Forms.DateTimePicker();
      this.toolTip = new System.Windows.Forms.ToolTip(this.components);
      this.adminLinkLabel = new System.Windows.Forms.LinkLabel();
      ((System.ComponentModel.ISupportInitialize)(this.sermonEnums)).BeginInit();
      this.serviceGroupBox.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.serviceNumberUpDown)).BeginInit();
      this.SuspendLayout();
      // 
      // titleLabel
      // 
      this.titleLabel.Location = new System.Drawing.Point(19, 57);
      this.titleLabel.Name = "titleLabel";
      this.titleLabel.Size = new System.Drawing.Size(87, 18);
      this.titleLabel.TabIndex = 3;
      this.titleLabel.Text = "Tit&le:";
      // 
      // titleTextBox
      // 
      this.titleTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.titleTextBox.Location = new System.Drawing.Point(106, 55);
      this.titleTextBox.Name = "titleTextBox";
      this.titleTextBox.Size = new System.Drawing.Size(441, 22);
      this.titleTextBox.TabIndex = 4;
      // 
      // speakerLabel
      // 
      this.speakerLabel.Location = new System.Drawing.Point(19, 92);
      this.speakerLabel.Name = "speakerLabel";
      this.speakerLabel.Size = new System.Drawing.Size(87, 20);
      this.speakerLabel.TabIndex = 5;
      this.speakerLabel.Text = "Spea&ker:";
      // 
      // scriptureReferenceLabel
      // 
      this.scriptureReferenceLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.scriptureReferenceLabel.Location = new System.Drawing.Point(326, 129);
      this.scriptureReferenceLabel.Name = "scriptureReferenceLabel";
      this.scriptureReferenceLabel.Size = new System.Drawing.Size(67, 19);
      this.scriptureReferenceLabel.TabIndex = 11;
      this.scriptureReferenceLabel.Text = "S&cripture:";
      // 
      // scriptureReferenceTextBox
      // 
      this.scriptureReferenceTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.helpProvider.SetHelpString(this.scriptureReferenceTextBox, "The Biblical scripture reference for the sermon. If more than one, separate with semicolons.");
      this.scriptureReferenceTextBox.Location = new System.Drawing.Point(393, 129);
      this.scriptureReferenceTextBox.Name = "scriptureReferenceTextBox";
      this.helpProvider.SetShowHelp(this.scriptureReferenceTextBox, true);
      this.scriptureReferenceTextBox.Size = new System.Drawing.Size(154, 22);
      this.scriptureReferenceTextBox.TabIndex = 12;
      // 
      // sourceFileNameLabel
      // 
      this.sourceFileNameLabel.Location = new System.Drawing.Point(19, 18);
      this.sourceFileNameLabel.Name = "sourceFileNameLabel";
      this.sourceFileNameLabel.Size = new System.Drawing.Size(87, 19);
      this.sourceFileNameLabel.TabIndex = 0;
      this.sourceFileNameLabel.Text = "&Source file:";
      // 
      // sourceFileNameTextBox
      // 
      this.sourceFileNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.helpProvider.SetHelpString(this.sourceFileNameTextBox, "The .wav file containing the sermon. This will be compressed into files for the web page and archival.");
      this.sourceFileNameTextBox.Location = new System.Drawing.Point(106, 18);
      this.sourceFileNameTextBox.Name = "sourceFileNameTextBox";
      this.helpProvider.SetShowHelp(this.sourceFileNameTextBox, true);
      this.sourceFileNameTextBox.Size = new System.Drawing.Size(337, 22);
      this.sourceFileNameTextBox.TabIndex = 1;
      this.sourceFileNameTextBox.TextChanged += new System.EventHandler(this.sourceFileNameTextBox_TextChanged);
      // 
      // openFileDialog
      // 
      this.openFileDialog.DefaultExt = "wav";
      this.openFileDialog.Filter = "Sound files|*.wav";
      // 
      // browseButton
      // 
      this.browseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.browseButton.Location = new System.Drawing.Point(461, 18);
      this.browseButton.Name = "browseButton";
      this.browseButton.Size = new System.Drawing.Size(90, 27);
      this.browseButton.TabIndex = 2;
      this.browseButton.Text = "&Browse";
      this.browseButton.Click += new System.EventHandler(this.browseButton_Click);
      // 
      // publishButton
      // 
      this.publishButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.publishButton.Location = new System.Drawing.Point(239, 350);
      this.publishButton.Name = "publishButton";
      this.publishButton.Size = new System.Drawing.Size(90, 27);
      this.publishButton.TabIndex = 16;
      this.publishButton.Text = "&Publish";
      this.publishButton.Click += new System.EventHandler(this.publishButton_Click);
      // 
      // descriptionTextBox
      // 
      this.descriptionTextBox.AcceptsReturn = true;
      this.descriptionTextBox.AcceptsTab = true;
      this.descriptionTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                  | System.Windows.Forms.AnchorStyles.Left) 
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.descriptionTextBox.Location = new System.Drawing.Point(106, 166);
      this.descriptionTextBox.Multiline = true;
      this.descriptionTextBox.Name = "descriptionTextBox";
      this.descriptionTextBox.Size = new System.Drawing.Size(442, 86);
      this.descriptionTextBox.TabIndex = 14;
      // 
      // descriptionLabel
      // 
      this.descriptionLabel.Location = new System.Drawing.Point(19, 166);
      this.descriptionLabel.Name = "descriptionLabel";
      this.descriptionLabel.Size = new System.Drawing.Size(87, 20);
      this.descriptionLabel.TabIndex = 13;
      this.descriptionLabel.Text = "D&escription:";
      // 
      // DateLabel
      // 
      this.DateLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.DateLabel.Location = new System.Drawing.Point(326, 92);
      this.DateLabel.Name = "DateLabel";
      this.DateLabel.Size = new System.Drawing.Size(67, 20);
      this.DateLabel.TabIndex = 7;
      this.DateLabel.Text = "D&ate:";
      // 
      // process
      // 
      this.process.StartInfo.Domain = "";
      this.process.StartInfo.LoadUserProfile = false;
      this.process.StartInfo.Password = null;
      this.process.StartInfo.StandardErrorEncoding = null;
      this.process.StartInfo.StandardOutputEncoding = null;
      this.process.StartInfo.UserName = "";
      this.process.StartInfo.UseShellExecute = false;
      this.process.SynchronizingObject = this;
      // 
      // serviceTypeLabel
      // 
      this.serviceTypeLabel.Location = new System.Drawing.Point(19, 28);
      this.serviceTypeLabel.Name = "serviceTypeLabel";
      this.serviceTypeLabel.Size = new System.Drawing.Size(57, 18);
      this.serviceTypeLabel.TabIndex = 0;
      this.serviceTypeLabel.Text = "T&ype:";
      // 
      // serviceTypeComboBox
      // 
      this.serviceTypeComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.serviceTypeComboBox.DataSource = this.sermonEnums.ServiceTypes;
      this.serviceTypeComboBox.DisplayMember = "Name";
      this.serviceTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.helpProvider.SetHelpString(this.serviceTypeComboBox, "The type of service of which the sermon was a part.");
      this.serviceTypeComboBox.Location = new System.Drawing.Point(86, 28);
      this.serviceTypeComboBox.MaxDropDownItems = 20;
      this.serviceTypeComboBox.Name = "serviceTypeComboBox";
      this.helpProvider.SetShowHelp(this.serviceTypeComboBox, true);
      this.serviceTypeComboBox.Size = new System.Drawing.Size(269, 24);
      this.serviceTypeComboBox.TabIndex = 1;
      this.serviceTypeComboBox.ValueMember = "ID";
      // 
      // sermonEnums
      // 
      this.sermonEnums.CaseSensitive = true;
      this.sermonEnums.DataSetName = "SermonEnums";
      this.sermonEnums.Locale = new System.Globalization.CultureInfo("en-US");
      this.sermonEnums.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
      // 
      // mainMenu
      // 
      this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.dataMenuItem,
            this.tasksMenuItem,
            this.helpMenuItem});
      // 
      // dataMenuItem
      // 
      this.dataMenuItem.Index = 0;
      this.dataMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.refreshEnumsMenuItem});
      this.dataMenuItem.Text = "&Data";
      // 
      // refreshEnumsMenuItem
      // 
      this.refreshEnumsMenuItem.Index = 0;
      this.refreshEnumsMenuItem.Text = "&Refresh Lists";
      this.refreshEnumsMenuItem.Click += new System.EventHandler(this.RefreshEnums);
      // 
      // tasksMenuItem
      // 
      this.tasksMenuItem.Index = 1;
      this.tasksMenuItem.Text = "&Tasks";
      // 
      // helpMenuItem
      // 
      this.helpMenuItem.Index = 2;
      this.helpMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.aboutMenuItem});
      this.helpMenuItem.Text = "&Help";
      // 
      // aboutMenuItem
      // 
      this.aboutMenuItem.Index = 0;
      this.aboutMenuItem.Text = "&About";
      this.aboutMenuItem.Click += new System.EventHandler(this.aboutMenuItem_Click);
      // 
      // seriesLabel
      // 
      this.seriesLabel.Location = new System.Drawing.Point(19, 129);
      this.seriesLabel.Name = "seriesLabel";
      this.seriesLabel.Size = new System.Drawing.Size(87, 19);
      this.seriesLabel.TabIndex = 9;
      this.seriesLabel.Text = "Se&ries:";
      // 
      // seriesComboBox
      // 
      this.seriesComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.seriesComboBox.DataSource = this.sermonEnums.Series;
      this.seriesComboBox.DisplayMember = "Title";
      this.seriesComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.helpProvider.SetHelpString(this.seriesComboBox, "The series that the sermon was part of, or blank if the sermon is not part of a series.");
      this.seriesComboBox.Location = new System.Drawing.Point(106, 129);
      this.seriesComboBox.MaxDropDownItems = 20;
      this.seriesComboBox.Name = "seriesComboBox";
      this.helpProvider.SetShowHelp(this.seriesComboBox, true);
      this.seriesComboBox.Size = new System.Drawing.Size(201, 24);
      this.seriesComboBox.TabIndex = 10;
      this.seriesComboBox.ValueMember = "ID";
      // 
      // speakerComboBox
      // 
      this.speakerComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.speakerComboBox.DataSource = this.sermonEnums.Speakers;
      this.speakerComboBox.DisplayMember = "LastName";
      this.speakerComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.speakerComboBox.Location = new System.Drawing.Point(106, 92);
      this.speakerComboBox.MaxDropDownItems = 20;
      this.speakerComboBox.Name = "speakerComboBox";
      this.speakerComboBox.Size = new System.Drawing.Size(201, 24);
      this.speakerComboBox.TabIndex = 6;
      this.speakerComboBox.ValueMember = "ID";
      // 
      // serviceGroupBox
      // 
      this.serviceGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.serviceGroupBox.Controls.Add(this.serviceNumberUpDown);
      this.serviceGroupBox.Controls.Add(this.serviceTypeLabel);
      this.serviceGroupBox.Controls.Add(this.serviceTypeComboBox);
      this.serviceGroupBox.Controls.Add(this.serviceNumberLabel);
      this.serviceGroupBox.Location = new System.Drawing.Point(19, 258);
      this.serviceGroupBox.Name = "serviceGroupBox";
      this.serviceGroupBox.Size = new System.Drawing.Size(528, 74);
      this.serviceGroupBox.TabIndex = 15;
      this.serviceGroupBox.TabStop = false;
      this.serviceGroupBox.Text = "Service";
      // 
      // serviceNumberUpDown
      // 
      this.serviceNumberUpDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.helpProvider.SetHelpString(this.serviceNumberUpDown, "If there sermons are being published for multiple services of the same type on the same day, enter the number of the service here. Otherwise, leave this blank.");
      this.serviceNumberUpDown.Location = new System.Drawing.Point(451, 28);
      this.serviceNumberUpDown.Name = "serviceNumberUpDown";
      this.helpProvider.SetShowHelp(this.serviceNumberUpDown, true);
      this.serviceNumberUpDown.Size = new System.Drawing.Size(58, 22);
      this.serviceNumberUpDown.TabIndex = 3;
      this.serviceNumberUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
      // 
      // serviceNumberLabel
      // 
      this.serviceNumberLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.serviceNumberLabel.Location = new System.Drawing.Point(384, 28);
      this.serviceNumberLabel.Name = "serviceNumberLabel";
      this.serviceNumberLabel.Size = new System.Drawing.Size(67, 18);
      this.serviceNumberLabel.TabIndex = 2;
      this.serviceNumberLabel.Text = "&Number:";
      // 
      // date
      // 
      this.date.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.date.Format = System.Windows.Forms.DateTimePickerFormat.Short;
      this.helpProvider.SetHelpString(this.date, "The date on which the sermon was preached.");
      this.date.Location = new System.Drawing.Point(393, 92);
      this.date.Name = "date";
      this.helpProvider.SetShowHelp(this.date, true);
      this.date.Size = new System.Drawing.Size(154, 22);
      this.date.TabIndex = 8;
      // 
      // adminLinkLabel
      // 
      this.adminLinkLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.adminLinkLabel.AutoSize = true;
      this.adminLinkLabel.Location = new System.Drawing.Point(341, 362);
      this.adminLinkLabel.Name = "adminLinkLabel";
      this.adminLinkLabel.Size = new System.Drawing.Size(234, 17);
      this.adminLinkLabel.TabIndex = 17;
      this.adminLinkLabel.TabStop = true;
      this.adminLinkLabel.Text = "Sermons on the &Web Administration";
      this.adminLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.adminLinkLabel_LinkClicked);
      // 
      // MainForm
      // 
      this.AllowDrop = true;
      this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
      this.ClientSize = new System.Drawing.Size(566, 392);
      this.Controls.Add(this.adminLinkLabel);
      this.Controls.Add(this.speakerComboBox);
      this.Controls.Add(this.date);
      this.Controls.Add(this.titleTextBox);
      this.Controls.Add(this.scriptureReferenceTextBox);
      this.Controls.Add(this.sourceFileNameTextBox);
      this.Controls.Add(this.descriptionTextBox);
      this.Controls.Add(this.publishButton);
      this.Controls.Add(this.browseButton);
      this.Controls.Add(this.titleLabel);
      this.Controls.Add(this.speakerLabel);
      this.Controls.Add(this.scriptureReferenceLabel);
      this.Controls.Add(this.sourceFileNameLabel);
      this.Controls.Add(this.descriptionLabel);
      this.Controls.Add(this.DateLabel);
      this.Controls.Add(this.seriesLabel);
      this.Controls.Add(this.seriesComboBox);
      this.Controls.Add(this.serviceGroupBox);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Menu = this.mainMenu;
      this.Name = "MainForm";
      this.Text = "Sermon Upload";
      ((System.ComponentModel.ISupportInitialize)(this.sermonEnums)).EndInit();
      this.serviceGroupBox.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.serviceNumberUpDown)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
      }

    #endregion

    public void UpdateSermonEnums(string enumsXml)
      {
      // The table is cleared first so repeated refreshes don't duplicate rows.
      sermonEnums.Clear();

      // Each table gets a row with ID 0 and empty text before the server data is read, so every
      // list starts with a blank entry. Choosing it yields SelectedValue 0, which
      // CheckRequiredFields treats as missing.
      sermonEnums.Speakers.AddSpeakersRow(0, string.Empty, string.Empty, string.Empty);
      sermonEnums.Series.AddSeriesRow(0, string.Empty);
      sermonEnums.ServiceTypes.AddServiceTypesRow(0, string.Empty, string.Empty, string.Empty);

      // enumsXml is the XML text itself, parsed as a document, not a file path. IgnoreSchema loads
      // data only into the existing tables and columns.
      sermonEnums.ReadXml(new XmlTextReader(enumsXml, XmlNodeType.Document, new XmlParserContext(null, null, null, XmlSpace.Default)), XmlReadMode.IgnoreSchema);
      }

    /// <summary>
    /// Walks the control tree recursively, so controls inside the service group box are covered
    /// too.
    /// </summary>
    private void CustomizeControls(Control container)
      {
      foreach (Control control in container.Controls)
        {
        string helpString = helpProvider.GetHelpString(control);
        if (helpString != null)
          {
          toolTip.SetToolTip(control, helpString);
          // GetNextControl with false returns the control before this one in tab order, normally
          // its label, so hovering the label shows the same tip.
          toolTip.SetToolTip(GetNextControl(control, false), helpString);
          }

        // Transparent labels and group boxes let the gradient drawn in OnPaint show behind them.
        if (control is Label || control is GroupBox)
          control.BackColor = Color.Transparent;

        CustomizeControls(control);
        }
      }
    private void RefreshEnums(object sender, EventArgs e)
      {
      // Delegates to the shared ReadSermonEnumsForm instance, the same form Main runs as the
      // application's main form.
      ReadSermonEnumsForm.Instance.RefreshEnums();
      }
    private void PerformJob(Task[] tasks)
      {
      if (!CheckRequiredFields())
        return;

      // The base name is the date and service type abbreviation, then the service number if it is
      // above zero, for example "2010-05-02_AM" or "2010-05-02_AM2", so two services of the same
      // type on one day get different MP3 and WMA names.
      encodedFileBaseName = date.Value.ToString("yyyy-MM-dd") + "_" + sermonEnums.ServiceTypes.FindByID((int)serviceTypeComboBox.SelectedValue).Abbreviation;
      if (serviceNumberUpDown.Value > 0)
        encodedFileBaseName += ((int)serviceNumberUpDown.Value).ToString();

      mp3FileName = encodedFileBaseName + ".mp3";
      mp3FilePath = Path.Combine(Settings.Default.WebSiteFileDirectoryName, mp3FileName);

      sermonInfo = new SermonInfo();
      sermonInfo.Title = titleTextBox.Text;
      // The speaker row is found by the selected ID, whatever its position in the table.
      SermonEnums.SpeakersRow speaker = sermonEnums.Speakers.FindByID((int)speakerComboBox.SelectedValue);
      sermonInfo.Speaker = speaker.FirstName + " " + speaker.LastName;
      sermonInfo.ScriptureReference = scriptureReferenceTextBox.Text;
      // The series is stored by its displayed title, which is empty when the blank row is
      // selected.
      sermonInfo.Series = seriesComboBox.Text;
      sermonInfo.Description = descriptionTextBox.Text;
      sermonInfo.Time = date.Value;

      speakerIndex = (int)speakerComboBox.SelectedValue;
      seriesIndex = (int)seriesComboBox.SelectedValue;
      serviceTypeIndex = (int)serviceTypeComboBox.SelectedValue;
      serviceNumber = (int)serviceNumberUpDown.Value;
      description = descriptionTextBox.Text;

      job = new Job(tasks);
      // The dialog blocks until the job closes. Afterwards the job is disposed, but the snapshot
      // fields keep their values.
      job.ShowDialog();
      job.Dispose();
      job = null;
      }
    /// <summary>
    /// Checks in two stages. Missing required fields stop the job with an error, and optional
    /// fields are not checked then. Only if all required fields are present are missing optional
    /// ones offered with a Yes/No prompt that defaults to No. For example, an empty title and empty
    /// scripture show only "Title".
    /// </summary>
    private bool CheckRequiredFields()
      {
      ArrayList errors = new ArrayList();

      if (sourceFileNameTextBox.Text.Length == 0)
        errors.Add("Source file");
      if (titleTextBox.Text.Length == 0)
        errors.Add("Title");
      if ((int)speakerComboBox.SelectedValue == 0)
        errors.Add("Speaker");
      if ((int)serviceTypeComboBox.SelectedValue == 0)
        errors.Add("Service type");

      if (errors.Count > 0)
        {
        MessageBox.Show("Certain required information is missing:\n\n" + string.Join("\n", (string[])errors.ToArray(typeof(string))), "Required Information Missing", MessageBoxButtons.OK, MessageBoxIcon.Stop);
        return false;
        }

      // The list is empty here, because any earlier entry has already returned.
      if (scriptureReferenceTextBox.Text.Length == 0)
        errors.Add("Scripture reference");
      if ((int)seriesComboBox.SelectedValue == 0)
        errors.Add("Series");

      if (errors.Count > 0)
        {
        if (MessageBox.Show("Certain optional information is missing:\n\n" + string.Join("\n", (string[])errors.ToArray(typeof(string))) + "\n\nDo you want to continue anyway?", "Optional Information Missing", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
          return false;
        }

      return true;
      }
    /// <summary>
    /// Runs just the chosen task with a fresh snapshot. Running the upload alone needs an MP3
    /// already encoded under the same date, type and number.
    /// </summary>
    private void task_Click(object sender, EventArgs e)
      {
      foreach (Task task in tasks)
        if (task.Name == ((MenuItem)sender).Text)
          {
          PerformJob(new[] { task });
          break;
          }
      }
    private void browseButton_Click(object sender, EventArgs e)
      {
      if (openFileDialog.ShowDialog() == DialogResult.OK)
        sourceFileNameTextBox.Text = openFileDialog.FileName;
      }
    
    /// <summary>
    /// For "yyyy-MM-dd AM Doe - Grace.wav" the title becomes "Grace", and the speaker, date and
    /// type are looked up from "Doe", the date and "AM". Fields whose lookup fails keep their
    /// current values.
    /// </summary>
    private void sourceFileNameTextBox_TextChanged(object sender, EventArgs e)
      {
      Match match = WavFilenameRegex.Match(Path.GetFileName(sourceFileNameTextBox.Text));
      if (match.Success)
        {
        titleTextBox.Text = match.Groups[4].Value;

        // Single quotes are doubled for the DataTable filter syntax. Only exactly one matching row
        // changes the selection, so shared last names leave the speaker as it was.
        DataRow[] rows = sermonEnums.Speakers.Select(string.Format("LastName='{0}'", match.Groups[3].Value.Replace("'", "''")));
        if (rows.Length == 1)
          speakerComboBox.SelectedValue = rows[0][0];

        try
          {
          // Digits that form no real date, such as month 13, throw FormatException, and the picker
          // keeps its value.
          date.Value = DateTime.Parse(match.Groups[1].Value);
          }
        catch (FormatException)
          {
          }

        rows = sermonEnums.ServiceTypes.Select(string.Format("Abbreviation='{0}'", match.Groups[2].Value.Replace("'", "''")));
        if (rows.Length == 1)
          serviceTypeComboBox.SelectedValue = rows[0][0];
        }
      }
    
    private void publishButton_Click(object sender, EventArgs e)
      {
      PerformJob(tasks);
      }
    private void adminLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
      {
      try
        {
        // Any failure to launch the browser is ignored.
        Process.Start(DerivedSettings.AdminUri.AbsoluteUri);
        }
      catch (Exception)
        {
        }
      }
    
    /// <summary>
    /// Sends the snapshot as a URL-encoded form POST. Series, scripture, service number and
    /// description are left out when they are 0 or empty.
    /// </summary>
    private void AddSermonToDatabase(Task task)
      {
      NameValueCollection parameters = new NameValueCollection();
      parameters.Add("Title", sermonInfo.Title);
      parameters.Add("SpeakerID", speakerIndex.ToString());
      parameters.Add("Date", sermonInfo.Time.ToString("yyyy-MM-dd"));
      if (seriesIndex > 0)
        parameters.Add("SeriesID", seriesIndex.ToString());
      if (sermonInfo.ScriptureReference.Length > 0)
        parameters.Add("Scripture", sermonInfo.ScriptureReference);
      parameters.Add("ServiceTypeID", serviceTypeIndex.ToString());
      if (serviceNumber > 0)
        parameters.Add("ServiceNumber", serviceNumber.ToString());
      parameters.Add("AudioAvailable", "1");
      if (description.Length > 0)
        parameters.Add("Description", description);

      HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(DerivedSettings.AdminUri, "ProcessEditSermon.php"));
      request.KeepAlive = false;
      request.Credentials = DerivedSettings.AdminCredential;
      request.PreAuthenticate = true;
      request.Method = "POST";
      request.UserAgent = ProductName + '/' + Application.ProductVersion;
      request.ContentType = "application/x-www-form-urlencoded";

      ASCIIEncoding encoding = new ASCIIEncoding();
      StringBuilder formData = new StringBuilder();
      // Values are URL-encoded and the keys are fixed ASCII names, so the body is pure ASCII and
      // ASCIIEncoding gives the right byte count.
      foreach (string key in parameters)
        {
        if (formData.Length > 0)
          formData.Append('&');
        formData.Append(key).Append('=').Append(HttpUtility.UrlEncode(parameters[key]));
        }

      byte[] codedFormData = encoding.GetBytes(formData.ToString());
      request.ContentLength = codedFormData.Length;
      using (Stream stream = request.GetRequestStream())
        stream.Write(codedFormData, 0, codedFormData.Length);

      using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
        {
        // GetResponse already throws WebException for error statuses, so this catches any other
        // status that isn't 200.
        if (response.StatusCode != HttpStatusCode.OK)
          throw new InvalidOperationException(response.StatusDescription);
        }
      }
    private void EncodeWebSiteFile(Task task)
      {
      Mp3SermonEncoder encoder = new Mp3SermonEncoder(sourceFileNameTextBox.Text, mp3FilePath, sermonInfo);
      // WorkState carries the encoder so the completion and progress callbacks can reach it
      // through the task passed as async state.
      task.WorkState = encoder;
      encoder.BeginEncode(OnEncodingComplete, task);
      }
    private void EncodeArchiveFile(Task task)
      {
      WmaSermonEncoder encoder = new WmaSermonEncoder(sourceFileNameTextBox.Text, Path.Combine(Settings.Default.ArchiveDirectoryName, encodedFileBaseName + ".wma"), sermonInfo);
      task.WorkState = encoder;
      encoder.BeginEncode(OnEncodingComplete, task);
      }
    private double EncodeArchiveFile_UpdateProgress(Task task)
      {
      SermonEncoder encoder = (SermonEncoder)task.WorkState;
      // Returns 0 until the task has started and stored its encoder.
      return encoder == null ? 0.0 : encoder.Progress;
      }
    
    /// <summary>
    /// Completion callback shared by both encoders. An exception from EndEncode is passed to the
    /// task instead of propagating out of the callback.
    /// </summary>
    private void OnEncodingComplete(object asyncState)
      {
      Task task = (Task)asyncState;
      SermonEncoder encoder = (SermonEncoder)task.WorkState;

      try
        {
        encoder.EndEncode();
        task.OnComplete();
        }
      catch (Exception ex)
        {
        task.OnComplete(ex);
        }
      }
    private void UploadWebSiteFile(Task task)
      {
      UploadTrackingWebClient client = new UploadTrackingWebClient();
      task.WorkState = client;
      client.Credentials = DerivedSettings.AdminCredential;
      // The handler gets the task back through UserState, disposes the client, and reports
      // e.Error, which is null on success.
      client.UploadFileCompleted += delegate(object sender, UploadFileCompletedEventArgs e)
        {
        Task t = (Task)e.UserState;

        ((WebClient)t.WorkState).Dispose();
        t.OnComplete(e.Error);
        };
      // A null method makes WebClient use POST. The relative Uri replaces the last path segment of
      // UploadUri unless that URI ends with '/'.
      client.UploadFileAsync(new Uri(Settings.Default.UploadUri, mp3FileName), null, mp3FilePath, task);
      }
    private double UploadWebSiteFile_UpdateProgress(Task task)
      {
      UploadTrackingWebClient client = (UploadTrackingWebClient)task.WorkState;
      if (client != null)
        {
        // Progress stays null until the first progress event, so the task reports 0 until then.
        // Otherwise the percentage is scaled to a fraction, e.g. 45 becomes 0.45.
        UploadProgressChangedEventArgs progress = client.Progress;
        if (progress != null)
          return progress.ProgressPercentage / 100.0;
        }
      return 0.0;
      }
    private void aboutMenuItem_Click(object sender, EventArgs e)
      {
      using (AboutBox aboutBox = new AboutBox())
        aboutBox.ShowDialog();
      }

    #region Event Overrides

    protected override void OnDragEnter(DragEventArgs drgevent)
      {
      // Only file drops are accepted, which works because AllowDrop is set on the form.
      drgevent.Effect = drgevent.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Link : DragDropEffects.None;
      base.OnDragEnter(drgevent);
      }
    protected override void OnDragDrop(DragEventArgs drgevent)
      {
      string[] filenames = drgevent.Data.GetData(DataFormats.FileDrop) as string[];
      if (filenames != null && filenames.Length >= 1)
        sourceFileNameTextBox.Text = filenames[0];
      base.OnDragDrop(drgevent);
      }
    protected override void OnPaint(PaintEventArgs e)
      {
      // These vertices outline a cross: a vertical bar spanning x 31–50 and a crossbar spanning y
      // 34–53.
      Point[] points = { 
          new Point(31, 15), 
          new Point(50, 15),
          new Point(50, 34),
          new Point(68, 34),
          new Point(68, 53),
          new Point(50, 53),
          new Point(50, 100),
          new Point(31, 100),
          new Point(31, 53),
          new Point(12, 53),
          new Point(12, 34),
          new Point(31, 34)
        };

      // The 60×110 box only sets the arrow gradient's extent. It covers the 56×85 cross once
      // shifted.
      const int width = 60;
      const int height = 110;

      int left = descriptionLabel.Left + 6, top = descriptionLabel.Bottom + 2;
      Rectangle rectangle = new Rectangle(0, 0, Width, Height);
      Rectangle arrowRect = new Rectangle(left, top, width, height);
      for (int i = 0; i < points.Length; ++i)
        {
        // The arrow points are designed with an origin of (12, 15) and are shifted here so that
        // corner sits at (left, top), just below the description label.
        points[i].X += left - 12;
        points[i].Y += top - 15;
        }

      // Both brushes are disposed right after drawing, because OnPaint runs on every repaint.
      Brush brushBackground = new LinearGradientBrush(rectangle, Color.LightYellow, Color.LightBlue, LinearGradientMode.ForwardDiagonal);
      Brush brushArrow = new LinearGradientBrush(arrowRect, Color.LightBlue, Color.WhiteSmoke, LinearGradientMode.ForwardDiagonal);

      e.Graphics.FillRectangle(brushBackground, rectangle);
      e.Graphics.FillPolygon(brushArrow, points);
      brushBackground.Dispose();
      brushArrow.Dispose();
      base.OnPaint(e);
      }
    #endregion

    /// <summary>
    /// Windows Forms dialogs and OLE drag-and-drop need a single-threaded apartment.
    /// </summary>
    [STAThread]
    static void Main()
      {
      Application.EnableVisualStyles();
      // The application's main form is ReadSermonEnumsForm.Instance, not a MainForm.
      Application.Run(ReadSermonEnumsForm.Instance);
      }
    }
  }
