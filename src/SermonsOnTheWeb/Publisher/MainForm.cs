/*
 * A Windows Forms window collects details for one or more sermon audio files and runs a publishing
 * job built from a fixed list of tasks for each sermon. Fields come from the user, from lists read
 * from the server in UpdateSermonEnums, and from what ParseSourceFileName can read out of each
 * file name. One file fills the single-sermon fields; several files switch to a grid with one row
 * each, and ConfigureControls toggles between the two layouts. GetSermonsFromForm turns whichever
 * layout is showing into SermonInfo objects. PerformJob checks and completes them, then hands the
 * tasks to a modal Job. The sermons published last are kept as a serialized baseline, which
 * GetIsDirty compares against when closing or pasting.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using SermonsOnTheWeb.Publisher.Properties;

namespace SermonsOnTheWeb.Publisher
{
    partial class MainForm : Form
    {
        /// <summary>
        /// Reads a file name of the form date, space, optional letters plus optional digits, space,
        /// optional name text, " - ", title, then .wav or .mp3. For "...-..-.. AM2 Lastname -
        /// Grace.mp3", group 2 is "AM", group 3 is "2", group 4 is "Lastname" and group 5 is
        /// "Grace". The pattern is not anchored, so it may match anywhere in the name.
        /// </summary>
        private static readonly Regex SourceFilenameRegex = new Regex(@"(?<1>\d\d\d\d-\d\d-\d\d) ((?<2>[\p{Ll}\p{Lu}]+)(?<3>\d+)?)? (?<4>[^-]+)? - (?<5>.+)\.(wav|mp3)",
                                                                               RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture);

        [STAThread]
        static void Main()
        {
            // Settings.Default is registered before any form is created, so the defaults read in
            // UpdateSermonEnums come through this provider.
            RegistrySettingsProvider.RegisterProvider(Settings.Default, "Sermons on the Web");
            Application.EnableVisualStyles();
            // The message loop runs on ReadSermonEnumsForm rather than on MainForm, so closing
            // that form ends the program.
            Application.Run(ReadSermonEnumsForm.Instance);
        }

        /// <summary>
        /// The speaker lists bind to this instead of the Speakers table so that they can show
        /// "Last, First" in sorted order.
        /// </summary>
        private class SpeakersViewModel
        {
            public int Id { get; set; }
            public string FullName { get; set; }
        }

        private SpeakersViewModel[] speakersViewModels;
        private Job job;
        /// <summary>
        /// Template tasks bound to a publisher with no sermon. Only their names, flags and handler
        /// methods are used; PerformJob rebinds each method to a publisher for each sermon.
        /// </summary>
        private readonly Task[] tasks;
        /// <summary>
        /// Baseline for GetIsDirty, taken in OnLoad and again after each job that ends without
        /// error.
        /// </summary>
        private SermonInfo[] sermonsForLatestJob;
        /// <summary>
        /// Set only around the Rows.Clear in pasteSermonTableMenuItem_Click, so that RowsRemoved
        /// does not switch back to the single-sermon layout in between.
        /// </summary>
        private bool clearingTemporarily;

        public MainForm()
        {
            InitializeComponent();
            // The designed size is the smallest size allowed, so the anchored controls never
            // overlap.
            MinimumSize = Size;
            CustomizeControls(this);
            ConfigureControls(false);
            ActiveControl = browseButton;

            // A null sermon is enough here, because this instance only supplies method references
            // for the templates.
            SermonPublisher publisher = new SermonPublisher(null);
            tasks = new[]
                {
                    new Task("Encode web site file", publisher.BeginEncodeWebSiteFile, TaskFlags.Asynchronous),
                    new Task("Encode archive file", publisher.BeginEncodeArchiveFile, TaskFlags.Asynchronous | TaskFlags.NoWait),
                    new Task("Upload web site file", publisher.BeginUploadWebSiteFile, TaskFlags.Asynchronous),
                    new Task("Add sermon info to database", publisher.AddSermonInfoToDatabase, TaskFlags.None)
                };
            // One Advanced menu entry per task. task_Click finds the task again by its text, so
            // task names must be unique.
            foreach (Task task in tasks)
                advancedMenuItem.MenuItems.Add(new MenuItem(task.Name, task_Click));
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The baseline is taken once the form has loaded, so the defaults shown on an
            // untouched form do not count as changes.
            sermonsForLatestJob = GetSermonsFromForm();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // "|=" keeps a cancel set by another handler. A running job closes the program only
            // to turn off the computer, which no answer here would stop, so it is not asked.
            if (job == null && GetIsDirty())
                e.Cancel |= MessageBox.Show("This will exit Sermons on the Web. Unpublished sermon information will not be saved.", Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel;
        }

        /// <summary>
        /// Returns true if a new job is needed to publish the sermon(s).
        /// </summary>
        private bool GetIsDirty()
        {
            // Both states are written out as XML and compared as strings, so a change in any
            // serialized field of any sermon, or in the number of sermons, counts as dirty.
            var serializer = new XmlSerializer(typeof(SermonInfo[]));
            StringWriter originalSerializedState = new StringWriter();
            StringWriter currentSerializedState = new StringWriter();
            serializer.Serialize(originalSerializedState, sermonsForLatestJob);
            serializer.Serialize(currentSerializedState, GetSermonsFromForm());
            return originalSerializedState.ToString() != currentSerializedState.ToString();
        }

        #region GUI Events

        /// <summary>
        /// Rebuilds every value list from the server's XML. It is called from outside this form,
        /// including after RefreshEnums.
        /// </summary>
        public void UpdateSermonEnums(string enumsXml)
        {
            try
            {
                sermonEnums.Clear();
                // The DataSet allows references to nonexistent series and service types, which is useful if a sermon is created
                // in the Publisher and then uploaded, and then the series and service types are deleted.  However, the database does
                // not allow incomplete sermon information.  If it is allowed here, it will prevent a newly created sermon from being
                // inserted into the database by the publish job.  As a work-around, we allow one speaker, one series and one service
                // type in this DataSet, each with an id of 0 and an empty name.
                sermonEnums.Speakers.AddSpeakersRow(0, string.Empty, string.Empty, string.Empty);
                sermonEnums.Series.AddSeriesRow(0, string.Empty);
                sermonEnums.ServiceTypes.AddServiceTypesRow(0, string.Empty, string.Empty, string.Empty);
                // IgnoreSchema adds the server rows next to the id-0 placeholders already added,
                // using this DataSet's own schema.
                sermonEnums.ReadXml(new XmlTextReader(enumsXml, XmlNodeType.Document, new XmlParserContext(null, null, null, XmlSpace.Default)),
                    XmlReadMode.IgnoreSchema);

                // Maintain a sorted collection of speaker full name + ID.
                List<SpeakersViewModel> collection = new List<SpeakersViewModel>();
                // The id-0 placeholder has no last name, so its FullName is empty. An empty string
                // sorts before every other name, which keeps it at index 0.
                foreach (SermonEnums.SpeakersRow speaker in sermonEnums.Speakers)
                    collection.Add(new SpeakersViewModel { Id = speaker.Id, FullName = speaker.LastName.Length > 0 ? (speaker.LastName + ", " + speaker.FirstName) : string.Empty });
                speakersViewModels = collection.OrderBy(s => s.FullName).ToArray();
                speakerComboBox.DataSource = speakersViewModels;
                speakerComboBox.ValueMember = "Id";
                speakerComboBox.DisplayMember = "FullName";
                speakerColumn.DataSource = speakersViewModels;
                speakerColumn.ValueMember = "Id";
                speakerColumn.DisplayMember = "FullName";
            }
            catch(XmlException exc)
            {
                // Only malformed XML is wrapped here, with the server's text added to the message.
                // Any other exception passes through unchanged.
                throw new Exception("The following text was obtained from the server and could not be interpreted:\n\n" + enumsXml + "\n\n", exc);
            }
            // Index 0 is the blank id-0 entry in each list, so saved defaults are applied only
            // when nothing has been chosen yet. Mono leaves a refilled list at -1, also nothing.
            if(new[] { speakerComboBox, seriesComboBox, serviceTypeComboBox }.All(cb => cb.SelectedIndex <= 0))
            {
                speakerComboBox.Text = Settings.Default.DefaultSpeaker;
                seriesComboBox.Text = Settings.Default.DefaultSeries;
                serviceTypeComboBox.Text = Settings.Default.DefaultServiceType;
            }
        }

        /// <summary>
        /// Walks the whole control tree. Each help string becomes the tooltip of its control and of
        /// the control before it in tab order, which is usually its label.
        /// </summary>
        private void CustomizeControls(Control container)
        {
            foreach (Control c in container.Controls)
            {
                string helpString = helpProvider.GetHelpString(c);
                if (helpString != null)
                {
                    toolTip.SetToolTip(c, helpString);
                    toolTip.SetToolTip(GetNextControl(c, false), helpString);
                }
                // Labels and group boxes are made transparent so that the gradient drawn in
                // OnPaint shows through behind them.
                if (c is Label || c is GroupBox)
                    c.BackColor = Color.Transparent;
                CustomizeControls(c);
            }
        }

        private void RefreshEnums(object sender, EventArgs e)
        {
            ReadSermonEnumsForm.Instance.RefreshEnums();
        }

        /// <summary>
        /// Builds one list of tasks for every sermon on the form. If any sermon fails validation,
        /// the method returns before a Job is created, so nothing is published, not even the
        /// sermons that passed.
        /// </summary>
        private void PerformJob(Task[] tasksPerSermon)
        {
            SermonInfo[] sermons = GetSermonsFromForm();
            List<Task> jobTasks = new List<Task>(tasksPerSermon.Length * sermons.Length);
            // Configure the publisher that will publish each sermons with the specified tasks.
            foreach (SermonInfo sermon in sermons)
            {
                sermon.Title = sermon.Title.Trim();
                sermon.ScriptureReference = sermon.ScriptureReference.Trim();
                sermon.Description = sermon.Description.Trim();
                // The combo text "Last, First" is matched against each row's names. A blank choice
                // gives "" and does not match the placeholder's ", ", so GetId returns 0.
                sermon.SpeakerId = GetId(sermonEnums.Speakers.FirstOrDefault(s => s.LastName + ", " + s.FirstName == sermon.Speaker));
                sermon.SeriesId = GetId(sermonEnums.Series.FirstOrDefault(s => s.Title == sermon.Series));
                sermon.ServiceTypeId = GetId(sermonEnums.ServiceTypes.FirstOrDefault(s => s.Name == sermon.ServiceType));
                // For example, with service type abbreviation "AM" and service number 2, the base
                // name is the date as yyyy-MM-dd followed by "_AM2". An unset service type finds
                // the id-0 placeholder, whose abbreviation is empty.
                sermon.EncodedFileBaseName = sermon.Date.ToString("yyyy-MM-dd") + "_" + sermonEnums.ServiceTypes.FindById(sermon.ServiceTypeId).Abbreviation;
                if (sermon.ServiceNumber > 0)
                    sermon.EncodedFileBaseName += sermon.ServiceNumber.ToString();
                List<string> missingInfo = new List<string>();
                if (string.IsNullOrWhiteSpace(sermon.SourceFileName))
                    missingInfo.Add("Source file");
                if (sermon.Date == DateTime.MinValue)
                    missingInfo.Add("Date");
                if (string.IsNullOrEmpty(sermon.Title))
                    missingInfo.Add("Title");
                if (sermon.SpeakerId == 0)
                    missingInfo.Add("Speaker");
                if (sermon.ServiceTypeId == 0)
                    missingInfo.Add("Service type");
                string missingInfoMessage = null;
                if (missingInfo.Count > 0)
                {
                    if (sermonsDataGridView.Visible)
                        missingInfoMessage = string.Format("There is a problem with source file {0}. ", Path.GetFileName(sermon.SourceFileName));
                    missingInfoMessage += "The following required information is missing:\n\n" + string.Join("\n", missingInfo.ToArray());
                }
                // The file is checked only when no required field is missing, so the user sees a
                // single message at a time.
                if (missingInfoMessage == null && !File.Exists(sermon.SourceFileName))
                    missingInfoMessage = "This source file was not found:\n\n" + sermon.SourceFileName;
                if (missingInfoMessage != null)
                {
                    MessageBox.Show(missingInfoMessage, Text, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    return;
                }

                // After validation SpeakerId names a real row, and Speaker is rewritten from
                // "Last, First" to "First Last".
                sermon.Speaker = sermonEnums.Speakers.FindById(sermon.SpeakerId).FirstName + ' ' + sermonEnums.Speakers.FindById(sermon.SpeakerId).LastName;
                // Optional-field warnings apply only to the single-sermon layout. missingInfo is
                // empty at this point, because otherwise the method has already returned.
                if (!sermonsDataGridView.Visible)
                {
                    if (AppSettings.Instance.WarnOnMissingScriptureReference && scriptureReferenceTextBox.Text.Length == 0)
                        missingInfo.Add("Scripture reference");
                    if (AppSettings.Instance.WarnOnMissingSeries && (int)seriesComboBox.SelectedValue == 0)
                        missingInfo.Add("Series");
                    if (missingInfo.Count > 0 && MessageBox.Show(string.Format("The following optional information is missing:\n\n{0}\n\nDo you want to continue anyway?",
                                                                               string.Join("\n", missingInfo.ToArray())), Text, MessageBoxButtons.YesNo,
                                                                 MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                        return;
                }

                SermonPublisher publisher = new SermonPublisher(sermon);
                string taskNamePrefix = sermonsDataGridView.Visible ? Path.GetFileName(sermon.SourceFileName) + ": " : "";
                foreach (Task templateTask in tasksPerSermon)
                {
                    // When a single task is run from the Advanced menu, NoWait is removed so that
                    // the job waits for that task to finish.
                    TaskFlags taskFlags = templateTask.Flags & ~(tasksPerSermon.Length == 1 ? TaskFlags.NoWait : TaskFlags.None);
                    // The template's handler method is rebound to this sermon's publisher, so each
                    // sermon's tasks act on its own SermonInfo.
                    jobTasks.Add(new Task(taskNamePrefix + templateTask.Name, (TaskHandler)Delegate.CreateDelegate(typeof(TaskHandler), publisher, templateTask.TaskHandler.Method), taskFlags));
                }
            }
            // Perform the publishing job.
            job = new Job(jobTasks.ToArray());
            // In grid mode the task names carry a file-name prefix, so the job window is widened.
            if (sermonsDataGridView.Visible)
                job.Widen();
            // job stays non-null while the dialog is open, which OnClosing uses to skip its
            // confirmation.
            job.ShowDialog();
            // Reset the form after publisher(s) job succeeds.
            if (!job.HasError)
            {
                // Only a job without error clears the form and resets the baseline. After a
                // failure the entries remain, so the job can be retried.
                sourceFileNameTextBox.Text = string.Empty;
                sermonsDataGridView.Rows.Clear();
                ConfigureControls(false);
                sermonsForLatestJob = GetSermonsFromForm();
            }
            job.Dispose();
            job = null;
        }

        private SermonInfo[] GetSermonsFromForm()
        {
            SermonInfo[] sermons;
            // Combo columns give their display text through FormattedValue, so Speaker arrives as
            // "Last, First". An empty service number cell, or one whose text is not a number,
            // converts to 0.
            if (sermonsDataGridView.Visible)
                sermons = sermonsDataGridView.Rows.Cast<DataGridViewRow>().Select(row => new SermonInfo
                    {
                        SourceFileName = (string)row.Cells[fileNameColumn.Index].Value,
                        Title = (string)row.Cells[titleColumn.Index].FormattedValue,
                        Speaker = (string)row.Cells[speakerColumn.Index].FormattedValue,
                        ScriptureReference = (string)row.Cells[scriptureColumn.Index].FormattedValue,
                        Series = (string)row.Cells[seriesColumn.Index].FormattedValue,
                        Description = (string)row.Cells[descriptionColumn.Index].FormattedValue,
                        Date = (DateTime)(row.Cells[dateColumn.Index].Value ?? DateTime.MinValue),
                        ServiceType = (string)row.Cells[serviceTypeColumn.Index].FormattedValue,
                        ServiceNumber = int.TryParse(Convert.ToString(row.Cells[serviceNumberColumn.Index].Value), out int serviceNumber) ? serviceNumber : 0
                    }).ToArray();
            else
                sermons = new[] { new SermonInfo
                    {
                        // An italic font marks the hint text set by ConfigureControls, so that
                        // text is read as no source file.
                        SourceFileName = sourceFileNameTextBox.Font.Italic ? string.Empty : sourceFileNameTextBox.Text,
                        Title = titleTextBox.Text,
                        Speaker = speakerComboBox.Text,
                        ScriptureReference = scriptureReferenceTextBox.Text,
                        Series = seriesComboBox.Text,
                        Description = descriptionTextBox.Text,
                        Date = datePicker.Value,
                        ServiceType = serviceTypeComboBox.Text,
                        ServiceNumber = (int)serviceNumberUpDown.Value
                    } };
            return sermons;
        }

        private static int GetId(DataRow row)
        {
            // A lookup that finds nothing yields 0, the same id as the blank placeholder, which
            // PerformJob treats as missing.
            return row == null ? 0 : (int)row["Id"];
        }

        /// <summary>
        /// Runs only the task whose name matches the clicked Advanced menu entry, for every sermon
        /// on the form.
        /// </summary>
        void task_Click(object sender, EventArgs e)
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
                AddSourceFiles(openFileDialog.FileNames);
        }

        /// <summary>
        /// Routes the chosen or dropped files either to the single-sermon fields or to the grid.
        /// </summary>
        private void AddSourceFiles(string[] fileNames)
        {
            // Accept only .mp3 or .wav files.
            fileNames = (from name in fileNames
                         let extension = Path.GetExtension(name).ToLowerInvariant()
                         where extension == ".wav" || extension == ".mp3"
                         select name).ToArray();
            // A single file replaces the fields only while the grid is hidden. Once the grid is
            // showing, even one file becomes a new row.
            if(!sermonsDataGridView.Visible && fileNames.Length == 1)
            {
                sourceFileNameTextBox.Font = new Font(sourceFileNameTextBox.Font, FontStyle.Regular);
                sourceFileNameTextBox.Text = fileNames[0];
                ParseSourceFileName(fileNames[0], title => titleTextBox.Text = title, speaker => speakerComboBox.Text = speaker, date => datePicker.Value = date,
                    serviceType => serviceTypeComboBox.Text = serviceType, serviceNumber => serviceNumberUpDown.Value = serviceNumber);
                return;
            }                
            if(fileNames.Length > 0)
            {
                ConfigureControls(true);
                // Paths already in the grid are skipped. The set compares paths exactly, including
                // letter case.
                HashSet<string> fileNameSet = new HashSet<string>(sermonsDataGridView.Rows.Cast<DataGridViewRow>().Select(row => (string)row.Cells[fileNameColumn.Index].Value));
                foreach (string fileName in fileNames)
                    if (!fileNameSet.Contains(fileName))
                    {
                        // The new row is added first, and its cells are then filled in place by
                        // the setters.
                        DataGridViewCellCollection cells = sermonsDataGridView.Rows[sermonsDataGridView.Rows.Add()].Cells;
                        cells[fileNameColumn.Index].Value = fileName;
                        ParseSourceFileName(fileName, title => cells[titleColumn.Index].Value = title, speaker => cells[speakerColumn.Index].Value = speaker,
                            date => cells[dateColumn.Index].Value = date, serviceType => cells[serviceTypeColumn.Index].Value = serviceType,
                            serviceNumber => cells[serviceNumberColumn.Index].Value = serviceNumber);
                    }
            }
        }

        /// <summary>
        /// Switches between the two layouts. The italic font is the marker that GetSermonsFromForm
        /// uses to tell hint text from a real path.
        /// </summary>
        private void ConfigureControls(bool showGridView)
        {
            if(showGridView)
            {
                sermonsDataGridView.BringToFront();
                sermonsDataGridView.Show();
                browseButton.Text = "&Add";
                sourceFileNameTextBox.Font = new Font(sourceFileNameTextBox.Font, FontStyle.Italic);
                sourceFileNameTextBox.Text = "[Multiple files] Click Add or drag-and-drop to add more audio files.";
            }
            else
            {
                sermonsDataGridView.Hide();
                browseButton.Text = "&Browse";
                // A real path chosen in single mode is left as it is; only hint text or an empty
                // box gets the single-mode hint.
                if(sourceFileNameTextBox.Font.Italic || sourceFileNameTextBox.Text.Length == 0)
                {
                    sourceFileNameTextBox.Font = new Font(sourceFileNameTextBox.Font, FontStyle.Italic);
                    sourceFileNameTextBox.Text = "To choose one or more audio files, click Browse or drag-and-drop.";
                }
            }
        }

        /// <summary>
        /// The setters let the same parsing fill either the text fields or one grid row. Any
        /// failure leaves the remaining values unset, because the outer catch swallows everything.
        /// </summary>
        private void ParseSourceFileName(string sourceFileName, Action<string> titleSetter, Action<string> speakerSetter, Action<DateTime> dateSetter,
            Action<string> serviceTypeSetter, Action<int> serviceNumberSetter)
        {
            try
            {
                // For files exported from Sermonaudio.com, we can extract meaningful metadata from the file name.
                Match match = SourceFilenameRegex.Match(Path.GetFileName(sourceFileName));
                if (match.Success)
                {
                    titleSetter(match.Groups[5].Value);
                    SermonEnums.SpeakersDataTable speakers = sermonEnums.Speakers;
                    // Quotes are doubled for the DataTable filter syntax. The speaker is set only
                    // when exactly one row has that last name, so ambiguous or unknown names stay
                    // unset.
                    DataRow[] speakerRows = sermonEnums.Speakers.Select(string.Format("LastName='{0}'", match.Groups[4].Value.Replace("'", "''")));
                    if (speakerRows.Length == 1)
                        speakerSetter((string)speakerRows[0][speakers.LastNameColumn] + ", " + (string)speakerRows[0][speakers.FirstNameColumn]);
                    try { dateSetter(DateTime.Parse(match.Groups[1].Value)); }
                    catch (FormatException) { }
                    // Group 2 contains only letters, so it cannot contain a quote that would break
                    // the filter.
                    DataRow[] serviceTypes = sermonEnums.ServiceTypes.Select(string.Format("Abbreviation='{0}'", match.Groups[2].Value));
                    if (serviceTypes.Length == 1)
                    {
                        serviceTypeSetter((string)serviceTypes[0][sermonEnums.ServiceTypes.NameColumn]);
                        int serviceNumber;
                        // With no digits after the abbreviation, TryParse fails and leaves 0,
                        // which is the "no number" value PerformJob checks with ServiceNumber > 0.
                        int.TryParse(match.Groups[3].Value, out serviceNumber);
                        serviceNumberSetter(serviceNumber);
                    }
                }
            }
            catch { }
        }

        private void publishButton_Click(object sender, EventArgs e)
        {
            PerformJob(tasks);
        }

        private void sermonsLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            OpenWebPage(AppSettings.Instance.SermonsAddress);
        }

        private void adminLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The admin link does nothing until an admin URI has been set in Options.
            if (AppSettings.Instance.AdminUri != null)
                OpenWebPage(AppSettings.Instance.AdminUri.AbsoluteUri);
        }

        private static void OpenWebPage(string uri)
        {
            // Opens the URI with the shell's default handler. Any failure is ignored.
            try { Process.Start(uri); }
            catch { }
        }

        private void aboutMenuItem_Click(object sender, EventArgs e)
        {
            using (AboutBox aboutBox = new AboutBox())
                aboutBox.ShowDialog();
        }

        private void instructionsMenuItem_Click(object sender, EventArgs e)
        {
            OpenWebPage("http://docs.example/Instructions.html");
        }

        #region Drag and Drop

        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            // Only file drops are accepted. AllowDrop is set on the form in the designer.
            drgevent.Effect = drgevent.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Link : DragDropEffects.None;
            base.OnDragEnter(drgevent);
        }

        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            string[] fileNames = drgevent.Data.GetData(DataFormats.FileDrop) as string[];
            if (fileNames != null)
                AddSourceFiles(fileNames);
            base.OnDragDrop(drgevent);
        }

        #endregion

        #region Draw Background and Logo

        protected override void OnPaint(PaintEventArgs e)
        {
            // These twelve points outline a cross whose bounding box starts at (12, 15) and
            // measures 56 by 85.
            Point[] points = { new Point(31, 15), new Point(50, 15), new Point(50, 34), new Point(68, 34), new Point(68, 53), new Point(50, 53), new Point(50, 100), new Point(31, 100), new Point(31, 53), new Point(12, 53), new Point(12, 34), new Point(31, 34) };
            int offsetX = descriptionLabel.Left + 6;
            int offsetY = descriptionLabel.Bottom + 2;
            for (int i = 0; i < points.Length; i++)
            {
                // This moves the cross so that its left edge sits at offsetX and its top at
                // offsetY. With the Description label at left 12 and bottom 161, the cross starts
                // at (18, 163).
                points[i].X += offsetX - 12;
                points[i].Y += offsetY - 15;
            }
            Rectangle windowRect = new Rectangle(0, 0, Width, Height);
            Rectangle arrowRect = new Rectangle(offsetX, offsetY, 60, 110);
            Color c1 = Color.LightYellow;
            Color c2 = Color.LightBlue;
            Color c3 = Color.WhiteSmoke;
            System.Drawing.Drawing2D.LinearGradientBrush backgroundBrush = new System.Drawing.Drawing2D.LinearGradientBrush(windowRect, c1, c2, System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal);
            // The cross gets its own gradient across a 60 by 110 box at the same offset, which is
            // larger than the 56 by 85 cross.
            System.Drawing.Drawing2D.LinearGradientBrush arrowBrush = new System.Drawing.Drawing2D.LinearGradientBrush(arrowRect, c2, c3, System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal);
            e.Graphics.FillRectangle(backgroundBrush, windowRect);
            e.Graphics.FillPolygon(arrowBrush, points);
            backgroundBrush.Dispose();
            arrowBrush.Dispose();
            base.OnPaint(e);
        }

        #endregion

        /// <summary>
        /// Stores the display texts, which UpdateSermonEnums assigns back through the Text property
        /// on the next load.
        /// </summary>
        private void saveFieldValuesAsDefaultsMenuItem_Click(object sender, EventArgs e)
        {
            Settings.Default.DefaultSpeaker = speakerComboBox.Text;
            Settings.Default.DefaultSeries = seriesComboBox.Text;
            Settings.Default.DefaultServiceType = serviceTypeComboBox.Text;
            Settings.Default.Save();
        }

        private void optionsMenuItem_Click(object sender, EventArgs e)
        {
            Uri adminUri = AppSettings.Instance.AdminUri;
            using (OptionsDialog optionsDialog = new OptionsDialog())
                optionsDialog.ShowDialog();
            // Uri's != compares values. The lists are reloaded when the admin URI changed, or when
            // it was unset before the dialog opened.
            if (AppSettings.Instance.AdminUri != adminUri || adminUri == null)
                ReadSermonEnumsForm.Instance.RefreshEnums();
        }

        private void copySermonTableMenuItem_Click(object sender, EventArgs e)
        {
            // Everything is selected so that the whole grid is copied. The grid is set to copy
            // without header text, which is the tab-separated layout that paste reads.
            sermonsDataGridView.SelectAll();
            Clipboard.SetDataObject(sermonsDataGridView.GetClipboardContent());
        }

        private void toolsMenuItem_Popup(object sender, EventArgs e)
        {
            copySermonTableMenuItem.Enabled = sermonsDataGridView.Visible;
            // The clipboard is parsed each time the menu opens, so Paste is enabled only when its
            // text has the grid's shape.
            pasteSermonTableMenuItem.Enabled = GetSermonTableFromClipboard() != null;
        }

        private void pasteSermonTableMenuItem_Click(object sender, EventArgs e)
        {
            string[][] rows = GetSermonTableFromClipboard();
            // The user is asked to confirm only when the form differs from the last published
            // state.
            if (rows == null || (GetIsDirty() && MessageBox.Show("This will replace the existing sermon information with the contents of the clipboard.", Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel))
                return;
            clearingTemporarily = true; // avoids RowsRemoved event from changing controls to be asserted later
            sermonsDataGridView.Rows.Clear();
            // Clearing an empty grid raises no RowsRemoved event, which would leave the flag set.
            clearingTemporarily = false;
            foreach (string[] cells in rows)
            {
                // Cells are filled by position, so the order of the pasted columns must match the
                // grid's column order.
                var row = sermonsDataGridView.Rows[sermonsDataGridView.Rows.Add(cells)];
                DateTime parsedDate;
                // The date column holds DateTime values. Text that cannot be parsed becomes null,
                // which GetSermonsFromForm reads as DateTime.MinValue and PerformJob reports as a
                // missing date.
                row.Cells[dateColumn.Index].Value = DateTime.TryParse((string)row.Cells[dateColumn.Index].Value, out parsedDate) ? parsedDate : (DateTime?)null;
            }
            ConfigureControls(true);
        }

        /// <summary>
        /// Returns the clipboard text as rows of cells, or null when it is empty, cannot be read,
        /// or has any row that is not exactly one cell per column.
        /// </summary>
        private string[][] GetSermonTableFromClipboard()
        {
            try
            {
                int columnCount = sermonsDataGridView.ColumnCount;
                string clipboardText = Clipboard.GetText();
                // Empty lines, such as a trailing line break, are dropped. Rows end in "\r\n", or in
                // "\n" as Mono copies them.
                string[] rowSplit = clipboardText.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                if (rowSplit.Length == 0)
                    return null;
                string[][] cells = new string[rowSplit.Length][];
                for (int i = 0; i < rowSplit.Length; i++)
                {
                    cells[i] = rowSplit[i].Split('\t');
                    // With the nine grid columns, a row that contains a tab inside its description
                    // splits into ten cells, and the whole paste is rejected.
                    if (cells[i].Length != columnCount)
                        return null;
                }
                return cells;
            }
            catch
            {
            }
            return null;
        }

        private void sermonsDataGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Cancelling keeps a cell value the grid cannot format or parse from raising an
            // exception.
            e.Cancel = true;
        }

        private void sermonsDataGridView_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            // Removing the last row returns to the single-sermon layout, unless the grid is being
            // cleared for a paste.
            if (!clearingTemporarily && sermonsDataGridView.RowCount == 0)
                ConfigureControls(false);
            // The flag is cleared after any removal, so it suppresses only the first event after
            // it is set.
            clearingTemporarily = false;
        }

        #endregion
    }
}
