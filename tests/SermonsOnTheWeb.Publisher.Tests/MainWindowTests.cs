/*
 * Drives the main window through its private members by name: before each test the settings are
 * set up, a new temporary folder is made for empty source files, and a new MainWindow is filled
 * from the shipped field value lists, and after each test the window is disposed. The tests act as
 * a user would, dropping files, editing grid cells, clicking menu items and answering message
 * boxes. They then assert on the controls and on the SermonInfo array that GetSermonsFromForm
 * returns.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NUnit.Framework;

namespace SermonsOnTheWeb.Publisher.Tests
{
	/// <summary>Choosing files, the sermon table and the rest of the main window.</summary>
	public class MainWindowTests
	{
		/// <summary>
		/// Made anew before every test and disposed after it, so no form state carries from one
		/// test to the next.
		/// </summary>
		private MainWindow window;
		/// <summary>
		/// Temporary folder for this test; Touch writes its empty files here.
		/// </summary>
		private string folder;

		[SetUp]
		public void Open()
		{
			TestSupport.UseSettings();
			folder = TestSupport.NewTempFolder();
			// The speaker, series and service type names asserted below, such as "Smith, John" and
			// "Psalms", come from this shipped list.
			window = new MainWindow(TestSupport.ShippedEnumsXml);
		}

		[TearDown]
		public void Close()
		{
			// Dispose first sets sermonsForLatestJob to the form's current sermons, so a test that
			// leaves information in the form is not stopped by the unpublished-information
			// question on close.
			window.Dispose();
		}

		private string Text(string name)
		{
			// Controls are found by their field name, so a renamed control fails these tests only
			// when they run, not when they compile.
			return window.Get<Control>(name).Text;
		}

		private string Touch(string fileName)
		{
			string path = Path.Combine(folder, fileName);
			// The file is empty: only its name is parsed, and the path must exist on disk.
			File.WriteAllText(path, "");
			return path;
		}

		private void Drop(params string[] fileNames)
		{
			// The paths go in as a string array under the FileDrop format, which is how Windows
			// Forms carries dropped files.
			DataObject data = new DataObject(DataFormats.FileDrop, fileNames);
			// OnDragDrop is called directly, with zero key state and position and Link as both the
			// allowed and the chosen effect, so no real drag is needed.
			TestSupport.Call(window.Form, "OnDragDrop", new DragEventArgs(data, 0, 0, 0, DragDropEffects.Link, DragDropEffects.Link));
		}

		[Test]
		public void DroppingOneNamedFileFillsTheFields()
		{
			// Traced through the asserts below: 2010-03-07 is the date, AM gives "Sunday Morning",
			// the 2 after it is the service number, Smith is matched to "Smith, John" in the list,
			// and the text after " - " is the title.
			string path = Touch("2010-03-07 AM2 Smith - Grace Abounds.wav");
			Drop(path);
			Assert.That(Text("sourceFileNameTextBox"), Is.EqualTo(path));
			Assert.That(Text("titleTextBox"), Is.EqualTo("Grace Abounds"));
			Assert.That(Text("speakerComboBox"), Is.EqualTo("Smith, John"));
			Assert.That(window.Get<DateTimePicker>("datePicker").Value.Date, Is.EqualTo(new DateTime(2010, 3, 7)));
			Assert.That(Text("serviceTypeComboBox"), Is.EqualTo("Sunday Morning"));
			Assert.That(window.Get<NumericUpDown>("serviceNumberUpDown").Value, Is.EqualTo(2));
		}

		[Test]
		public void AnUnmatchedNameLeavesTheFieldsAndOtherFilesAreIgnored()
		{
			// Set first so the test can see that the unmatched name leaves the field alone.
			window.Get<TextBox>("titleTextBox").Text = "Kept";
			window.AddSourceFiles(Touch("2010-03-07 AM2 Smith - Grace.txt"));
			// The .txt file is not taken, so the source box keeps the italic font it has when no
			// file is chosen.
			Assert.That(window.Get<TextBox>("sourceFileNameTextBox").Font.Italic, Is.True);
			string path = Touch("Sunday sermon.mp3");
			// "Sunday sermon.mp3" fits no part of the name pattern, so the path is taken but no
			// field changes.
			window.AddSourceFiles(path);
			Assert.That(Text("sourceFileNameTextBox"), Is.EqualTo(path));
			Assert.That(Text("titleTextBox"), Is.EqualTo("Kept"));
		}

		/// <summary>Edits the cell as a user does and returns whether the grid took the edit.</summary>
		private static bool Edit(DataGridViewCell cell, Action<Control> change)
		{
			// BeginEdit works on the current cell only, so the cell must be made current first.
			cell.DataGridView.CurrentCell = cell;
			// BeginEdit(true) selects all of the cell's text, so setting Text replaces the whole
			// value.
			Assert.That(cell.DataGridView.BeginEdit(true), Is.True);
			change(cell.DataGridView.EditingControl);
			// EndEdit returns false when the grid cannot commit the value, as with "someday" for a
			// date.
			return cell.DataGridView.EndEdit();
		}

		[Test]
		public void SeveralFilesFillTheGridWhosePublishedValuesAreThoseShown()
		{
			// The second name has PM and no number, so it gives "Sunday Evening" with service
			// number 0.
			string first = Touch("2010-03-07 AM2 Smith - Grace Abounds.wav"), second = Touch("2010-03-14 PM Adams - Hope.mp3");
			window.AddSourceFiles(first, second);
			DataGridView grid = window.Grid;
			Assert.That(grid.Visible, Is.True);
			Assert.That(Text("browseButton"), Is.EqualTo("&Add"));
			// Adding a path that is already listed adds no row, so the count stays at 2.
			window.AddSourceFiles(first);
			Assert.That(grid.RowCount, Is.EqualTo(2));
			// Under Mono the Date cell edits in the grid's own text box, where the date is typed.
			Assert.That(Edit(grid.Rows[1].Cells["dateColumn"], control => control.Text = "someday"), Is.False);
			// After the refused edit the cell is still being edited with the bad text; CancelEdit
			// restores 2010-03-14.
			grid.CancelEdit();
			Assert.That(grid.Rows[1].Cells["dateColumn"].Value, Is.EqualTo(new DateTime(2010, 3, 14)));
			Assert.That(Edit(grid.Rows[1].Cells["dateColumn"], control => control.Text = "2010-03-21"), Is.True);
			// Index 3 of the service type list is "Wednesday Bible Study", and index 2 of the
			// series list below is "Psalms", as the asserts show.
			Assert.That(Edit(grid.Rows[0].Cells["serviceTypeColumn"], control => ((ComboBox)control).SelectedIndex = 3), Is.True);
			Assert.That(Edit(grid.Rows[1].Cells["seriesColumn"], control => ((ComboBox)control).SelectedIndex = 2), Is.True);

			Assert.That(grid.Rows[1].Cells["speakerColumn"].FormattedValue, Is.EqualTo("Adams, Mary"));
			Assert.That(grid.Rows[1].Cells["serviceTypeColumn"].FormattedValue, Is.EqualTo("Sunday Evening"));
			// The rows come back in grid order, so sermons[i] is row i with its edits.
			SermonInfo[] sermons = (SermonInfo[])TestSupport.Call(window.Form, "GetSermonsFromForm");
			Assert.That(sermons.Select(s => s.SourceFileName), Is.EqualTo(new[] { first, second }));
			Assert.That(sermons[1].Speaker, Is.EqualTo("Adams, Mary"));
			Assert.That(sermons[1].ServiceType, Is.EqualTo("Sunday Evening"));
			Assert.That(sermons[1].Series, Is.EqualTo("Psalms"));
			Assert.That(sermons[1].Date, Is.EqualTo(new DateTime(2010, 3, 21)));
			Assert.That(sermons[0].ServiceType, Is.EqualTo("Wednesday Bible Study"));
			// Changing only the service type keeps the number 2 taken from "AM2".
			Assert.That(sermons[0].ServiceNumber, Is.EqualTo(2));

			// With no rows left, the grid hides and the button returns from "&Add" to "&Browse".
			grid.Rows.Clear();
			Assert.That(grid.Visible, Is.False);
			Assert.That(Text("browseButton"), Is.EqualTo("&Browse"));
		}

		[Test]
		public void TheSermonTableCopiesAndPastesThroughTheClipboard()
		{
			window.AddSourceFiles(Touch("2010-03-07 AM2 Smith - Grace Abounds.wav"), Touch("2010-03-14 PM Adams - Hope.mp3"));
			window.Get<MenuItem>("copySermonTableMenuItem").PerformClick();
			string copied = Clipboard.GetText();
			// Each copied row is tab-separated; the title is followed by the speaker.
			StringAssert.Contains("Grace Abounds\tSmith, John\t", copied);

			Clipboard.SetText("a\tb\r\n");
			TestSupport.Call(window.Form, "toolsMenuItem_Popup", null, EventArgs.Empty);
			// A two-column text is not read as a sermon table, so Paste stays off. The Popup
			// handler is called directly because it sets Enabled when the Tools menu opens.
			Assert.That(window.Get<MenuItem>("pasteSermonTableMenuItem").Enabled, Is.False);

			// Splitting on CRLF or LF and dropping empty entries keeps a trailing newline from
			// adding a row.
			string[][] rows = copied.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries).Select(row => row.Split('\t')).ToArray();
			// Column 2 is the title, column 1 the date and column 6 the service number, as the
			// asserts after the paste show.
			rows[0][2] = "Grace Again";
			rows[1][1] = "someday";
			rows[1][6] = "";
			Clipboard.SetText(string.Join("\r\n", rows.Select(row => string.Join("\t", row))));
			TestSupport.Call(window.Form, "toolsMenuItem_Popup", null, EventArgs.Empty);
			Assert.That(window.Get<MenuItem>("pasteSermonTableMenuItem").Enabled, Is.True);
			// Answers the confirmation with OK; the returned function gives the message text that
			// was shown.
			Func<string> question = TestSupport.AnswerMessageBox(DialogResult.OK);
			window.Get<MenuItem>("pasteSermonTableMenuItem").PerformClick();
			StringAssert.StartsWith("This will replace the existing sermon information", question());
			Assert.That(window.Grid.Rows[0].Cells["titleColumn"].Value, Is.EqualTo("Grace Again"));
			Assert.That(window.Grid.Rows[0].Cells["dateColumn"].Value, Is.EqualTo(new DateTime(2010, 3, 7)));
			// An unparsable date does not refuse the paste; the cell is left empty instead.
			Assert.That(window.Grid.Rows[1].Cells["dateColumn"].Value, Is.Null);
			// An empty service number cell reads as no number.
			Assert.That(((SermonInfo[])TestSupport.Call(window.Form, "GetSermonsFromForm"))[1].ServiceNumber, Is.EqualTo(0));
		}

		[Test]
		public void ClosingAsksOnlyWhenInformationIsUnpublished()
		{
			CancelEventArgs closing = new CancelEventArgs();
			TestSupport.Call(window.Form, "OnClosing", closing);
			// With nothing entered, closing is not cancelled.
			Assert.That(closing.Cancel, Is.False);

			window.Get<TextBox>("titleTextBox").Text = "Unpublished";
			Func<string> question = TestSupport.AnswerMessageBox(DialogResult.Cancel);
			// The same event arguments are reused; Cancel is still false from the first call, so a
			// true value comes only from this answer.
			TestSupport.Call(window.Form, "OnClosing", closing);
			StringAssert.StartsWith("This will exit Sermons on the Web.", question());
			Assert.That(closing.Cancel, Is.True);
		}

		[Test]
		public void AboutShowsTheNameAndVersion()
		{
			string about = null;
			// Reads the box's only label, then closes it by setting its DialogResult so that the
			// menu click returns.
			TestSupport.WhenShown("AboutBox", box => { about = box.Controls.OfType<Label>().Single().Text; box.DialogResult = DialogResult.Cancel; });
			window.Get<MenuItem>("aboutMenuItem").PerformClick();
			// The version is read from the program's assembly, so the assert follows any version
			// change.
			StringAssert.StartsWith("Sermons on the Web Publisher\nVersion " + typeof(MainForm).Assembly.GetName().Version, about);
		}

		[Test]
		public void LinksDoNothingWhenNoBrowserStarts()
		{
			// Mono here cannot start a browser on an address, so each link takes the path of none starting.
			TestSupport.Call(window.Form, "sermonsLinkLabel_LinkClicked", null, null);
			TestSupport.Call(window.Form, "adminLinkLabel_LinkClicked", null, null);
			window.Get<MenuItem>("instructionsMenuItem").PerformClick();
			// The test passes when neither call throws and the form is still open.
			Assert.That(window.Form.Visible, Is.True);
		}
	}
}
