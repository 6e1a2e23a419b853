namespace SermonsOnTheWeb.Publisher {
    partial class MainForm {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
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
            this.sermonEnums = new SermonsOnTheWeb.Publisher.SermonEnums();
            this.mainMenu = new System.Windows.Forms.MainMenu(this.components);
            this.toolsMenuItem = new System.Windows.Forms.MenuItem();
            this.saveFieldValuesAsDefaultsMenuItem = new System.Windows.Forms.MenuItem();
            this.refreshEnumsMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItemSermonTableSeparator = new System.Windows.Forms.MenuItem();
            this.copySermonTableMenuItem = new System.Windows.Forms.MenuItem();
            this.pasteSermonTableMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItemToolsSeparator = new System.Windows.Forms.MenuItem();
            this.optionsMenuItem = new System.Windows.Forms.MenuItem();
            this.advancedMenuItem = new System.Windows.Forms.MenuItem();
            this.helpMenuItem = new System.Windows.Forms.MenuItem();
            this.instructionsMenuItem = new System.Windows.Forms.MenuItem();
            this.aboutMenuItem = new System.Windows.Forms.MenuItem();
            this.seriesLabel = new System.Windows.Forms.Label();
            this.seriesComboBox = new System.Windows.Forms.ComboBox();
            this.speakerComboBox = new System.Windows.Forms.ComboBox();
            this.serviceGroupBox = new System.Windows.Forms.GroupBox();
            this.serviceNumberUpDown = new SermonsOnTheWeb.Publisher.ServiceNumberUpDown();
            this.serviceNumberLabel = new System.Windows.Forms.Label();
            this.helpProvider = new System.Windows.Forms.HelpProvider();
            this.datePicker = new System.Windows.Forms.DateTimePicker();
            this.adminLinkLabel = new System.Windows.Forms.LinkLabel();
            this.sermonsLinkLabel = new System.Windows.Forms.LinkLabel();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.sermonsDataGridView = new System.Windows.Forms.DataGridView();
            this.fileNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dateColumn = new SermonsOnTheWeb.Publisher.CalendarColumn();
            this.titleColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.speakerColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.scriptureColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.serviceTypeColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.serviceNumberColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.seriesColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.descriptionColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.sermonEnums)).BeginInit();
            this.serviceGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.serviceNumberUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sermonsDataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // titleLabel
            // 
            this.titleLabel.Location = new System.Drawing.Point(12, 51);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.Size = new System.Drawing.Size(72, 16);
            this.titleLabel.TabIndex = 3;
            this.titleLabel.Text = "Tit&le:";
            // 
            // titleTextBox
            // 
            this.titleTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.titleTextBox.Location = new System.Drawing.Point(90, 48);
            this.titleTextBox.Name = "titleTextBox";
            this.titleTextBox.Size = new System.Drawing.Size(464, 20);
            this.titleTextBox.TabIndex = 4;
            // 
            // speakerLabel
            // 
            this.speakerLabel.Location = new System.Drawing.Point(12, 80);
            this.speakerLabel.Name = "speakerLabel";
            this.speakerLabel.Size = new System.Drawing.Size(72, 17);
            this.speakerLabel.TabIndex = 5;
            this.speakerLabel.Text = "Spea&ker:";
            // 
            // scriptureReferenceLabel
            // 
            this.scriptureReferenceLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.scriptureReferenceLabel.Location = new System.Drawing.Point(366, 112);
            this.scriptureReferenceLabel.Name = "scriptureReferenceLabel";
            this.scriptureReferenceLabel.Size = new System.Drawing.Size(55, 16);
            this.scriptureReferenceLabel.TabIndex = 11;
            this.scriptureReferenceLabel.Text = "S&cripture:";
            // 
            // scriptureReferenceTextBox
            // 
            this.scriptureReferenceTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.helpProvider.SetHelpString(this.scriptureReferenceTextBox, "The Biblical scripture reference for the sermon. If more than one, separate with " +
                    "semicolons.");
            this.scriptureReferenceTextBox.Location = new System.Drawing.Point(427, 112);
            this.scriptureReferenceTextBox.Name = "scriptureReferenceTextBox";
            this.helpProvider.SetShowHelp(this.scriptureReferenceTextBox, true);
            this.scriptureReferenceTextBox.Size = new System.Drawing.Size(127, 20);
            this.scriptureReferenceTextBox.TabIndex = 12;
            // 
            // sourceFileNameLabel
            // 
            this.sourceFileNameLabel.Location = new System.Drawing.Point(12, 16);
            this.sourceFileNameLabel.Name = "sourceFileNameLabel";
            this.sourceFileNameLabel.Size = new System.Drawing.Size(72, 16);
            this.sourceFileNameLabel.TabIndex = 0;
            this.sourceFileNameLabel.Text = "&Source file:";
            // 
            // sourceFileNameTextBox
            // 
            this.sourceFileNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.helpProvider.SetHelpString(this.sourceFileNameTextBox, "The full path of the source .wav or .mp3 file containing the sermon. This will be" +
                    " used to create the web site and archival files.");
            this.sourceFileNameTextBox.Location = new System.Drawing.Point(90, 16);
            this.sourceFileNameTextBox.Name = "sourceFileNameTextBox";
            this.sourceFileNameTextBox.ReadOnly = true;
            this.helpProvider.SetShowHelp(this.sourceFileNameTextBox, true);
            this.sourceFileNameTextBox.Size = new System.Drawing.Size(383, 20);
            this.sourceFileNameTextBox.TabIndex = 1;
            // 
            // openFileDialog
            // 
            this.openFileDialog.DefaultExt = "wav";
            this.openFileDialog.Filter = "Audio files (*.wav;*.mp3)|*.wav;*.mp3";
            this.openFileDialog.Multiselect = true;
            // 
            // browseButton
            // 
            this.browseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.browseButton.Location = new System.Drawing.Point(479, 14);
            this.browseButton.Name = "browseButton";
            this.browseButton.Size = new System.Drawing.Size(75, 23);
            this.browseButton.TabIndex = 2;
            this.browseButton.Text = "&Browse";
            this.browseButton.Click += new System.EventHandler(this.browseButton_Click);
            // 
            // publishButton
            // 
            this.publishButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.publishButton.Location = new System.Drawing.Point(199, 355);
            this.publishButton.Name = "publishButton";
            this.publishButton.Size = new System.Drawing.Size(75, 24);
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
            this.descriptionTextBox.Location = new System.Drawing.Point(90, 144);
            this.descriptionTextBox.Multiline = true;
            this.descriptionTextBox.Name = "descriptionTextBox";
            this.descriptionTextBox.Size = new System.Drawing.Size(464, 126);
            this.descriptionTextBox.TabIndex = 14;
            // 
            // descriptionLabel
            // 
            this.descriptionLabel.Location = new System.Drawing.Point(12, 144);
            this.descriptionLabel.Name = "descriptionLabel";
            this.descriptionLabel.Size = new System.Drawing.Size(72, 17);
            this.descriptionLabel.TabIndex = 13;
            this.descriptionLabel.Text = "D&escription:";
            // 
            // DateLabel
            // 
            this.DateLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.DateLabel.Location = new System.Drawing.Point(366, 80);
            this.DateLabel.Name = "DateLabel";
            this.DateLabel.Size = new System.Drawing.Size(55, 17);
            this.DateLabel.TabIndex = 7;
            this.DateLabel.Text = "&Date:";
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
            this.serviceTypeLabel.Location = new System.Drawing.Point(16, 24);
            this.serviceTypeLabel.Name = "serviceTypeLabel";
            this.serviceTypeLabel.Size = new System.Drawing.Size(47, 16);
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
            this.serviceTypeComboBox.Location = new System.Drawing.Point(78, 24);
            this.serviceTypeComboBox.MaxDropDownItems = 20;
            this.serviceTypeComboBox.Name = "serviceTypeComboBox";
            this.helpProvider.SetShowHelp(this.serviceTypeComboBox, true);
            this.serviceTypeComboBox.Size = new System.Drawing.Size(331, 21);
            this.serviceTypeComboBox.TabIndex = 1;
            this.serviceTypeComboBox.ValueMember = "Id";
            // 
            // sermonEnums
            // 
            this.sermonEnums.CaseSensitive = true;
            this.sermonEnums.DataSetName = "SermonEnums";
            this.sermonEnums.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.toolsMenuItem,
            this.advancedMenuItem,
            this.helpMenuItem});
            // 
            // toolsMenuItem
            // 
            this.toolsMenuItem.Index = 0;
            this.toolsMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.saveFieldValuesAsDefaultsMenuItem,
            this.refreshEnumsMenuItem,
            this.menuItemSermonTableSeparator,
            this.copySermonTableMenuItem,
            this.pasteSermonTableMenuItem,
            this.menuItemToolsSeparator,
            this.optionsMenuItem});
            this.toolsMenuItem.Text = "&Tools";
            this.toolsMenuItem.Popup += new System.EventHandler(this.toolsMenuItem_Popup);
            // 
            // saveFieldValuesAsDefaultsMenuItem
            // 
            this.saveFieldValuesAsDefaultsMenuItem.Index = 0;
            this.saveFieldValuesAsDefaultsMenuItem.Text = "&Save field values as defaults";
            this.saveFieldValuesAsDefaultsMenuItem.Click += new System.EventHandler(this.saveFieldValuesAsDefaultsMenuItem_Click);
            // 
            // refreshEnumsMenuItem
            // 
            this.refreshEnumsMenuItem.Index = 1;
            this.refreshEnumsMenuItem.Text = "&Refresh field value lists";
            this.refreshEnumsMenuItem.Click += new System.EventHandler(this.RefreshEnums);
            // 
            // menuItemSermonTableSeparator
            // 
            this.menuItemSermonTableSeparator.Index = 2;
            this.menuItemSermonTableSeparator.Text = "-";
            // 
            // copySermonTableMenuItem
            // 
            this.copySermonTableMenuItem.Index = 3;
            this.copySermonTableMenuItem.Text = "&Copy sermon table";
            this.copySermonTableMenuItem.Click += new System.EventHandler(this.copySermonTableMenuItem_Click);
            // 
            // pasteSermonTableMenuItem
            // 
            this.pasteSermonTableMenuItem.Index = 4;
            this.pasteSermonTableMenuItem.Text = "&Paste sermon table";
            this.pasteSermonTableMenuItem.Click += new System.EventHandler(this.pasteSermonTableMenuItem_Click);
            // 
            // menuItemToolsSeparator
            // 
            this.menuItemToolsSeparator.Index = 5;
            this.menuItemToolsSeparator.Text = "-";
            // 
            // optionsMenuItem
            // 
            this.optionsMenuItem.Index = 6;
            this.optionsMenuItem.Text = "&Options...";
            this.optionsMenuItem.Click += new System.EventHandler(this.optionsMenuItem_Click);
            // 
            // advancedMenuItem
            // 
            this.advancedMenuItem.Index = 1;
            this.advancedMenuItem.Text = "&Advanced";
            // 
            // helpMenuItem
            // 
            this.helpMenuItem.Index = 2;
            this.helpMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.instructionsMenuItem,
            this.aboutMenuItem});
            this.helpMenuItem.Text = "&Help";
            // 
            // instructionsMenuItem
            // 
            this.instructionsMenuItem.Index = 0;
            this.instructionsMenuItem.Text = "&Instructions";
            this.instructionsMenuItem.Click += new System.EventHandler(this.instructionsMenuItem_Click);
            // 
            // aboutMenuItem
            // 
            this.aboutMenuItem.Index = 1;
            this.aboutMenuItem.Text = "&About";
            this.aboutMenuItem.Click += new System.EventHandler(this.aboutMenuItem_Click);
            // 
            // seriesLabel
            // 
            this.seriesLabel.Location = new System.Drawing.Point(12, 112);
            this.seriesLabel.Name = "seriesLabel";
            this.seriesLabel.Size = new System.Drawing.Size(72, 16);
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
            this.helpProvider.SetHelpString(this.seriesComboBox, "The series that the sermon was part of, or blank if the sermon is not part of a s" +
                    "eries.");
            this.seriesComboBox.Location = new System.Drawing.Point(90, 112);
            this.seriesComboBox.MaxDropDownItems = 20;
            this.seriesComboBox.Name = "seriesComboBox";
            this.helpProvider.SetShowHelp(this.seriesComboBox, true);
            this.seriesComboBox.Size = new System.Drawing.Size(260, 21);
            this.seriesComboBox.TabIndex = 10;
            this.seriesComboBox.ValueMember = "Id";
            // 
            // speakerComboBox
            // 
            this.speakerComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.speakerComboBox.DisplayMember = "Id";
            this.speakerComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.speakerComboBox.Location = new System.Drawing.Point(90, 80);
            this.speakerComboBox.MaxDropDownItems = 20;
            this.speakerComboBox.Name = "speakerComboBox";
            this.speakerComboBox.Size = new System.Drawing.Size(260, 21);
            this.speakerComboBox.TabIndex = 6;
            this.speakerComboBox.ValueMember = "Id";
            // 
            // serviceGroupBox
            // 
            this.serviceGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.serviceGroupBox.Controls.Add(this.serviceNumberUpDown);
            this.serviceGroupBox.Controls.Add(this.serviceTypeLabel);
            this.serviceGroupBox.Controls.Add(this.serviceTypeComboBox);
            this.serviceGroupBox.Controls.Add(this.serviceNumberLabel);
            this.serviceGroupBox.Location = new System.Drawing.Point(12, 276);
            this.serviceGroupBox.Name = "serviceGroupBox";
            this.serviceGroupBox.Size = new System.Drawing.Size(542, 64);
            this.serviceGroupBox.TabIndex = 15;
            this.serviceGroupBox.TabStop = false;
            this.serviceGroupBox.Text = "Service";
            // 
            // serviceNumberUpDown
            // 
            this.serviceNumberUpDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.helpProvider.SetHelpString(this.serviceNumberUpDown, "If there sermons are being published for multiple services of the same type on th" +
                    "e same day, enter the number of the service here. Otherwise, leave this blank.");
            this.serviceNumberUpDown.Location = new System.Drawing.Point(478, 24);
            this.serviceNumberUpDown.Name = "serviceNumberUpDown";
            this.helpProvider.SetShowHelp(this.serviceNumberUpDown, true);
            this.serviceNumberUpDown.Size = new System.Drawing.Size(48, 20);
            this.serviceNumberUpDown.TabIndex = 3;
            this.serviceNumberUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // serviceNumberLabel
            // 
            this.serviceNumberLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.serviceNumberLabel.Location = new System.Drawing.Point(422, 24);
            this.serviceNumberLabel.Name = "serviceNumberLabel";
            this.serviceNumberLabel.Size = new System.Drawing.Size(56, 16);
            this.serviceNumberLabel.TabIndex = 2;
            this.serviceNumberLabel.Text = "&Number:";
            // 
            // datePicker
            // 
            this.datePicker.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.datePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.helpProvider.SetHelpString(this.datePicker, "The date on which the sermon was preached.");
            this.datePicker.Location = new System.Drawing.Point(427, 80);
            this.datePicker.Name = "datePicker";
            this.helpProvider.SetShowHelp(this.datePicker, true);
            this.datePicker.Size = new System.Drawing.Size(127, 20);
            this.datePicker.TabIndex = 8;
            // 
            // adminLinkLabel
            // 
            this.adminLinkLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.adminLinkLabel.Location = new System.Drawing.Point(405, 370);
            this.adminLinkLabel.Name = "adminLinkLabel";
            this.adminLinkLabel.Size = new System.Drawing.Size(149, 13);
            this.adminLinkLabel.TabIndex = 18;
            this.adminLinkLabel.TabStop = true;
            this.adminLinkLabel.Text = "Sermon administration";
            this.adminLinkLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.adminLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.adminLinkLabel_LinkClicked);
            // 
            // sermonsLinkLabel
            // 
            this.sermonsLinkLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.sermonsLinkLabel.Location = new System.Drawing.Point(405, 355);
            this.sermonsLinkLabel.Name = "sermonsLinkLabel";
            this.sermonsLinkLabel.Size = new System.Drawing.Size(149, 15);
            this.sermonsLinkLabel.TabIndex = 17;
            this.sermonsLinkLabel.TabStop = true;
            this.sermonsLinkLabel.Text = "Sermons";
            this.sermonsLinkLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.sermonsLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.sermonsLinkLabel_LinkClicked);
            // 
            // sermonsDataGridView
            // 
            this.sermonsDataGridView.AllowUserToAddRows = false;
            this.sermonsDataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sermonsDataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.sermonsDataGridView.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            this.sermonsDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.sermonsDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.fileNameColumn,
            this.dateColumn,
            this.titleColumn,
            this.speakerColumn,
            this.scriptureColumn,
            this.serviceTypeColumn,
            this.serviceNumberColumn,
            this.seriesColumn,
            this.descriptionColumn});
            this.sermonsDataGridView.Location = new System.Drawing.Point(0, 48);
            this.sermonsDataGridView.Name = "sermonsDataGridView";
            this.sermonsDataGridView.Size = new System.Drawing.Size(566, 292);
            this.sermonsDataGridView.TabIndex = 3;
            this.sermonsDataGridView.Visible = false;
            this.sermonsDataGridView.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.sermonsDataGridView_DataError);
            this.sermonsDataGridView.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(this.sermonsDataGridView_RowsRemoved);
            // 
            // fileNameColumn
            // 
            this.fileNameColumn.HeaderText = "File";
            this.fileNameColumn.Name = "fileNameColumn";
            this.fileNameColumn.ToolTipText = "The full path of the source .wav or .mp3 file containing the sermon. This will be" +
                " used to create the web site and archival files.";
            this.fileNameColumn.Width = 48;
            // 
            // dateColumn
            // 
            this.dateColumn.HeaderText = "Date";
            this.dateColumn.Name = "dateColumn";
            this.dateColumn.ToolTipText = "The date on which the sermon was preached.";
            this.dateColumn.Width = 36;
            // 
            // titleColumn
            // 
            this.titleColumn.HeaderText = "Title";
            this.titleColumn.Name = "titleColumn";
            this.titleColumn.Width = 52;
            // 
            // speakerColumn
            // 
            this.speakerColumn.HeaderText = "Speaker";
            this.speakerColumn.MaxDropDownItems = 20;
            this.speakerColumn.Name = "speakerColumn";
            this.speakerColumn.Width = 53;
            // 
            // scriptureColumn
            // 
            this.scriptureColumn.HeaderText = "Scripture";
            this.scriptureColumn.Name = "scriptureColumn";
            this.scriptureColumn.ToolTipText = "The Biblical scripture reference for the sermon. If more than one, separate with" +
                " semicolons.";
            this.scriptureColumn.Width = 74;
            // 
            // serviceTypeColumn
            // 
            this.serviceTypeColumn.DataSource = this.sermonEnums.ServiceTypes;
            this.serviceTypeColumn.DisplayMember = "Name";
            this.serviceTypeColumn.HeaderText = "Service Type";
            this.serviceTypeColumn.MaxDropDownItems = 20;
            this.serviceTypeColumn.Name = "serviceTypeColumn";
            this.serviceTypeColumn.ToolTipText = "The type of service of which the sermon was a part.";
            this.serviceTypeColumn.Width = 76;
            // 
            // serviceNumberColumn
            // 
            this.serviceNumberColumn.HeaderText = "Number";
            this.serviceNumberColumn.Name = "serviceNumberColumn";
            this.serviceNumberColumn.ToolTipText = "If there sermons are being published for multiple services of the same type on th" +
                "e same day, enter the number of the service here. Otherwise, leave this blank.";
            this.serviceNumberColumn.Width = 69;
            // 
            // seriesColumn
            // 
            this.seriesColumn.DataSource = this.sermonEnums.Series;
            this.seriesColumn.DisplayMember = "Title";
            this.seriesColumn.HeaderText = "Series";
            this.seriesColumn.MaxDropDownItems = 20;
            this.seriesColumn.Name = "seriesColumn";
            this.seriesColumn.ToolTipText = "The series that the sermon was part of, or blank if the sermon is not part of a s" +
                "eries.";
            this.seriesColumn.Width = 42;
            // 
            // descriptionColumn
            // 
            this.descriptionColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.descriptionColumn.DefaultCellStyle = dataGridViewCellStyle2;
            this.descriptionColumn.HeaderText = "Description";
            this.descriptionColumn.Name = "descriptionColumn";
            // 
            // MainForm
            // 
            this.AllowDrop = true;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(566, 392);
            this.Controls.Add(this.sermonsLinkLabel);
            this.Controls.Add(this.adminLinkLabel);
            this.Controls.Add(this.speakerComboBox);
            this.Controls.Add(this.datePicker);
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
            this.Controls.Add(this.sermonsDataGridView);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.mainMenu;
            this.Name = "MainForm";
            this.Text = "Sermons on the Web Publisher";
            ((System.ComponentModel.ISupportInitialize)(this.sermonEnums)).EndInit();
            this.serviceGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.serviceNumberUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sermonsDataGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox titleTextBox;
        private System.Windows.Forms.Label speakerLabel;
        private System.Windows.Forms.Label titleLabel;
        private System.Windows.Forms.Label scriptureReferenceLabel;
        private System.Windows.Forms.TextBox scriptureReferenceTextBox;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.Button browseButton;
        private System.Windows.Forms.Label descriptionLabel;
        private System.Windows.Forms.TextBox descriptionTextBox;
        private System.Windows.Forms.Button publishButton;
        private System.Windows.Forms.Label sourceFileNameLabel;
        private System.Diagnostics.Process process;
        private System.Windows.Forms.MainMenu mainMenu;
        private System.Windows.Forms.MenuItem helpMenuItem;
        private System.Windows.Forms.MenuItem aboutMenuItem;
        private System.Windows.Forms.Label seriesLabel;
        private System.Windows.Forms.ComboBox seriesComboBox;
        private System.Windows.Forms.ComboBox speakerComboBox;
        private System.Windows.Forms.Label DateLabel;
        private System.Windows.Forms.Label serviceTypeLabel;
        private System.Windows.Forms.Label serviceNumberLabel;
        private System.Windows.Forms.HelpProvider helpProvider;
        private System.Windows.Forms.ComboBox serviceTypeComboBox;
        private System.Windows.Forms.MenuItem toolsMenuItem;
        private System.Windows.Forms.MenuItem refreshEnumsMenuItem;
        private System.Windows.Forms.GroupBox serviceGroupBox;
        private SermonEnums sermonEnums;
        private System.Windows.Forms.TextBox sourceFileNameTextBox;
        private ServiceNumberUpDown serviceNumberUpDown;
        private System.Windows.Forms.DateTimePicker datePicker;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.LinkLabel adminLinkLabel;
        private System.Windows.Forms.MenuItem advancedMenuItem;
        private System.Windows.Forms.MenuItem optionsMenuItem;
        private System.Windows.Forms.MenuItem menuItemToolsSeparator;
        private System.Windows.Forms.LinkLabel sermonsLinkLabel;
        private System.Windows.Forms.MenuItem instructionsMenuItem;
        private System.Windows.Forms.DataGridView sermonsDataGridView;
        private System.Windows.Forms.MenuItem pasteSermonTableMenuItem;
        private System.Windows.Forms.DataGridViewTextBoxColumn fileNameColumn;
        private CalendarColumn dateColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn titleColumn;
        private System.Windows.Forms.DataGridViewComboBoxColumn speakerColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn scriptureColumn;
        private System.Windows.Forms.DataGridViewComboBoxColumn serviceTypeColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn serviceNumberColumn;
        private System.Windows.Forms.DataGridViewComboBoxColumn seriesColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn descriptionColumn;
        private System.Windows.Forms.MenuItem menuItemSermonTableSeparator;
        private System.Windows.Forms.MenuItem copySermonTableMenuItem;
        private System.Windows.Forms.MenuItem saveFieldValuesAsDefaultsMenuItem;
    }
}
