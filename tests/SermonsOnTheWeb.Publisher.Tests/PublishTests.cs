/*
 * Runs publishing from start to finish against SiteStandIn. Each test starts the site, sends
 * uploads to it, puts the web and archive folders in a new temporary folder, and opens the main
 * window with the site's lists; afterwards the window is disposed before the site. Source audio
 * comes from ffmpeg through Audio.Make. RunJob and RunTask click Publish or an Advanced menu item
 * and collect each task's statuses from the Job dialog, and the output is checked with TagLib,
 * ffprobe and the site's folder. PublishExpectingMessage covers checks that stop a publish before
 * any job dialog appears.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NUnit.Framework;

namespace SermonsOnTheWeb.Publisher.Tests
{
	/// <summary>Publishing: the job of encoding, archiving, uploading and adding the sermon.</summary>
	public class PublishTests
	{
		private SiteStandIn site;
		private string folder;
		private MainWindow window;

		[SetUp]
		public void StartSite()
		{
			site = new SiteStandIn();
			folder = TestSupport.NewTempFolder();
			site.UseSettings(s =>
			{
				s.UploadAddress = site.SermonsAddress + "Content/";
				s.LocalWebContentFolder = Path.Combine(folder, "Web");
				s.ArchiveFolder = Path.Combine(folder, "Archive");
			});
			window = new MainWindow(site.EnumsXml);
		}

		[TearDown]
		public void StopSite()
		{
			// The window is disposed before the site, the reverse of the order of setup.
			window.Dispose();
			site.Dispose();
		}

		/// <summary>Makes and chooses the sermon file; a longer one keeps the job running long after its dialog is first seen.</summary>
		private string MakeSermonFile(string extension = ".wav", int seconds = 3)
		{
			// The name follows the pattern, so the speaker, date, service type and service number
			// fill in from it.
			string path = Audio.Make(folder, "2010-03-07 AM2 Smith - Grace Abounds" + extension, seconds);
			window.AddSourceFiles(path);
			// A scripture reference and a series are filled in so that the optional-information
			// warnings do not stop the publish.
			window.Get<TextBox>("scriptureReferenceTextBox").Text = "John 3:16";
			window.Get<ComboBox>("seriesComboBox").Text = "Romans";
			return path;
		}

		[Test]
		public void PublishingOneWavMakesTaggedWebMp3UploadsItAndAddsTheSermon()
		{
			// A 30-second file keeps the web encode running long enough for its "Running" status
			// to be polled.
			MakeSermonFile(seconds: 30);
			JobResult job = window.Publish();

			Assert.That(job.Names, Is.EqualTo(new[] { "Encode web site file", "Encode archive file", "Upload web site file", "Add sermon info to database" }));
			// job.Errors is passed as the failure message, so a wrong status shows the job's error
			// text.
			Assert.That(job.Final, Is.EqualTo(new[] { "Complete", "Skipped", "Complete", "Complete" }), job.Errors);
			Assert.That(job.HasError, Is.False);
			// Seen running before complete, whether the dialog was first seen before its tasks began or after.
			Assert.That(job.Statuses[0].FindIndex(status => status.StartsWith("Running")), Is.InRange(0, job.Statuses[0].IndexOf("Complete") - 1));
			// The web file is named from the date and service, here 2010-03-07 and AM2.
			string mp3 = Path.Combine(folder, "Web", "2010-03-07_AM2.mp3");
			using (TagLib.File file = TagLib.File.Create(mp3))
			{
				Assert.That(file.Properties.AudioBitrate, Is.InRange(38, 58));
				Assert.That(file.Properties.AudioSampleRate, Is.EqualTo(22050));
				Assert.That(file.Tag.Title, Is.EqualTo("Grace Abounds"));
				// The list holds "Smith, John", but the tag holds the name in first-last order.
				Assert.That(file.Tag.FirstPerformer, Is.EqualTo("John Smith"));
				Assert.That(file.Tag.Year, Is.EqualTo(2010));
				// The date uses the current culture's long date format "D", followed by a CRLF and
				// the scripture line.
				Assert.That(file.Tag.Comment, Is.EqualTo("Service date: " + new DateTime(2010, 3, 7).ToString("D") + "\r\nScripture reference: John 3:16"));
			}
			Assert.That(File.ReadAllBytes(Path.Combine(site.Folder, "2010-03-07_AM2.mp3")), Is.EqualTo(File.ReadAllBytes(mp3)));
			// The record sent to the site carries the IDs of the chosen list entries and the
			// service number 2 from "AM2".
			StringAssert.Contains("\"Title\": \"Grace Abounds\", \"SpeakerID\": \"1\", \"Date\": \"2010-03-07\", \"SeriesID\": \"1\", \"Scripture\": \"John 3:16\", \"ServiceTypeID\": \"1\", \"ServiceNumber\": \"2\", \"AudioAvailable\": \"1\"}",
				File.ReadAllText(Path.Combine(site.Folder, "sermons.txt")));
			// The form is reset after a job without error.
			Assert.That(window.Get<TextBox>("sourceFileNameTextBox").Font.Italic, Is.True);
		}

		/// <summary>Publishes, expecting a message box instead of a job; returns the message.</summary>
		private string PublishExpectingMessage(DialogResult answer = DialogResult.OK)
		{
			bool jobShown = false;
			Func<string> message = TestSupport.AnswerMessageBox(answer);
			// Any job dialog that appears is recorded and closed; the using block keeps the
			// handler only for this click.
			using (TestSupport.WhenShown("Job", job => { jobShown = true; job.Close(); }))
				window.Get<Button>("publishButton").PerformClick();
			Assert.That(jobShown, Is.False);
			return message();
		}

		[Test]
		public void TurningOffAfterTheJobExitsWithoutAskingAndRequestsThePowerOff()
		{
			// A long file keeps the job running while the shutdown box is ticked from the dialog's
			// shown handler.
			MakeSermonFile(seconds: 30);
			string question = null;
			TextWriter console = Console.Out;
			StringWriter output = new StringWriter();
			// The power-off request is written to standard output, so the output is captured here
			// and restored in finally.
			Console.SetOut(output);
			try
			{
				using (TestSupport.WhenShown("MessageBoxForm", box => { question = TestSupport.Get<string>(box, "msgbox_text"); box.DialogResult = DialogResult.OK; }))
				using (TestSupport.WhenShown("Job", job => TestSupport.Get<CheckBox>(job, "shutdownCheckBox").Checked = true))
					window.Get<Button>("publishButton").PerformClick();
			}
			finally
			{
				Console.SetOut(console);
			}
			// No message box appears, the form is disposed, and the power-off request is in the
			// output.
			Assert.That(question, Is.Null);
			Assert.That(window.Form.IsDisposed, Is.True);
			StringAssert.Contains("ExitWindows requested: PowerOff, force False", output.ToString());
		}

		[Test]
		public void WmaArchiveRunAloneHasTheMetadata()
		{
			// Set on the shared instance directly, without the dialog; RunTask then runs only the
			// archive encode, so there is one status.
			AppSettings.Instance.ArchiveAudioFormat = AudioFormat.WMA;
			MakeSermonFile();
			JobResult job = window.RunTask("Encode archive file");
			Assert.That(job.Final, Is.EqualTo(new[] { "Complete" }), job.Errors);
			using (TagLib.File file = TagLib.File.Create(Path.Combine(folder, "Archive", "2010-03-07_AM2.wma")))
			{
				Assert.That(file.Properties.Codecs.Single().Description, Does.Contain("WMA"));
				Assert.That(file.Tag.Title, Is.EqualTo("Grace Abounds"));
				Assert.That(file.Tag.FirstPerformer, Is.EqualTo("John Smith"));
			}
			// ffprobe reads the comment tag, which the TagLib checks above do not cover.
			System.Diagnostics.Process probe = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("ffprobe",
				"-v error -show_entries format_tags=comment \"" + Path.Combine(folder, "Archive", "2010-03-07_AM2.wma") + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
			StringAssert.Contains("TAG:comment=Service date: ", probe.StandardOutput.ReadToEnd());
		}

		[Test]
		public void Mp3ArchiveIsEncodedAtTheArchiveBitRate()
		{
			// Again set on the shared instance; only the archive encode is run, and its bit rate
			// is checked as a range.
			AppSettings.Instance.ArchiveAudioFormat = AudioFormat.MP3;
			MakeSermonFile();
			JobResult job = window.RunTask("Encode archive file");
			Assert.That(job.Final, Is.EqualTo(new[] { "Complete" }), job.Errors);
			using (TagLib.File file = TagLib.File.Create(Path.Combine(folder, "Archive", "2010-03-07_AM2.mp3")))
				Assert.That(file.Properties.AudioBitrate, Is.InRange(77, 115));
		}

		[Test]
		public void WebBitRateZeroCopiesAndTagsAnMp3SourceButFailsForAWav()
		{
			// A web bit rate of 0 copies the source file and tags it instead of encoding, which
			// needs an MP3 source.
			AppSettings.Instance.WebAudioBitRate = 0;
			MakeSermonFile(".mp3");
			window.Get<TextBox>("descriptionTextBox").Text = "About grace";
			JobResult job = window.RunTask("Encode web site file");
			Assert.That(job.Final, Is.EqualTo(new[] { "Complete" }), job.Errors);
			using (TagLib.File file = TagLib.File.Create(Path.Combine(folder, "Web", "2010-03-07_AM2.mp3")))
			{
				Assert.That(file.Tag.FirstGenre, Is.EqualTo("Speech"));
				Assert.That(file.Tag.Title, Is.EqualTo("Grace Abounds"));
				Assert.That(file.Tag.FirstPerformer, Is.EqualTo("John Smith"));
				Assert.That(file.Tag.Year, Is.EqualTo(2010));
				// The description follows the other comment lines after a CRLF.
				StringAssert.EndsWith("\r\nAbout grace", file.Tag.Comment);
			}

			window.AddSourceFiles(Audio.Make(folder, "2010-03-14 AM Smith - Hope.wav"));
			job = window.RunTask("Encode web site file");
			// The same setting with a WAV source ends the task in Error, with the reason in the
			// error viewer.
			Assert.That(job.Final, Is.EqualTo(new[] { "Error" }));
			StringAssert.Contains("the source file must be an MP3 file", job.Errors);
		}

		[Test]
		public void SeveralSermonsRunInOneWidenedJob()
		{
			// The grid rows have no series, so the series warning is turned off to let the job
			// start.
			AppSettings.Instance.WarnOnMissingSeries = false;
			window.AddSourceFiles(Audio.Make(folder, "2010-03-07 AM2 Smith - Grace Abounds.wav"), Audio.Make(folder, "2010-03-14 PM Adams - Hope.wav"));
			JobResult job = window.Publish();
			// Eight tasks are four per sermon; each name is prefixed with the file name and ": ",
			// so index 4 is the second sermon's first task.
			Assert.That(job.Names.Length, Is.EqualTo(8));
			Assert.That(job.Names[4], Is.EqualTo("2010-03-14 PM Adams - Hope.wav: Encode web site file"));
			Assert.That(job.Final.Distinct(), Is.EquivalentTo(new[] { "Complete", "Skipped" }), job.Errors);
			// The dialog is widened beyond a Job with no tasks to fit the longer names.
			Assert.That(job.Width, Is.GreaterThan(new Job(new Task[0]).Width));
			Assert.That(File.Exists(Path.Combine(folder, "Web", "2010-03-14_PM.mp3")), Is.True);
			// One line per published sermon.
			Assert.That(File.ReadAllLines(Path.Combine(site.Folder, "sermons.txt")).Length, Is.EqualTo(2));
		}

		[Test]
		public void ARowLackingAValueOrItsFileStopsTheWholeJob()
		{
			string first = Audio.Make(folder, "2010-03-07 AM2 Smith - Grace Abounds.wav");
			window.AddSourceFiles(first, Audio.Make(folder, "2010-03-14 PM Nobody - Hope.wav"));
			// "Nobody" matches no speaker in the list, so that row has no speaker and the message
			// names its file.
			StringAssert.StartsWith("There is a problem with source file 2010-03-14 PM Nobody - Hope.wav. The following required information is missing:\n\nSpeaker", PublishExpectingMessage());

			window.Grid.Rows.RemoveAt(1);
			File.Delete(first);
			// With only the first row left and its file deleted, the file check stops the publish.
			Assert.That(PublishExpectingMessage(), Is.EqualTo("This source file was not found:\n\n" + first));
			// No web folder exists, so no task ran.
			Assert.That(Directory.Exists(Path.Combine(folder, "Web")), Is.False);
		}

		[Test]
		public void MissingInformationIsReportedBeforeAnyTaskRuns()
		{
			// On an empty form the four required fields are listed in this order.
			Assert.That(PublishExpectingMessage(), Is.EqualTo("The following required information is missing:\n\nSource file\nTitle\nSpeaker\nService type"));

			MakeSermonFile();
			window.Get<TextBox>("scriptureReferenceTextBox").Text = "";
			// Answering No to the optional-information question stops the publish before any
			// folder is made.
			StringAssert.StartsWith("The following optional information is missing:\n\nScripture reference\n\nDo you want", PublishExpectingMessage(DialogResult.No));
			Assert.That(Directory.Exists(Path.Combine(folder, "Web")), Is.False);

			AppSettings.Instance.WarnOnMissingScriptureReference = false;
			window.Get<ComboBox>("seriesComboBox").SelectedIndex = 0;
			AppSettings.Instance.WarnOnMissingSeries = false;
			// With both warnings off and series index 0 chosen, the job runs without error.
			Assert.That(window.Publish().HasError, Is.False);
		}

		[Test]
		public void MissingEncodersEndTheirTasksInErrorAndLeaveTheForm()
		{
			MakeSermonFile();
			AppSettings.Instance.ArchiveAudioFormat = AudioFormat.WMA;
			string path = Environment.GetEnvironmentVariable("PATH");
			// Without lame and ffmpeg on the path, both encoders fail.
			Environment.SetEnvironmentVariable("PATH", folder);
			JobResult job, archive;
			try
			{
				job = window.Publish();
				archive = window.RunTask("Encode archive file");
			}
			finally
			{
				Environment.SetEnvironmentVariable("PATH", path);
			}
			// The failed first task leaves the later tasks not started.
			Assert.That(job.Final, Is.EqualTo(new[] { "Error", "Not started", "Not started", "Not started" }));
			StringAssert.Contains("MP3 encoding failed with exit code 127", job.Errors);
			// After a failed job the form keeps its values.
			Assert.That(window.Get<TextBox>("titleTextBox").Text, Is.EqualTo("Grace Abounds"));
			Assert.That(archive.Final, Is.EqualTo(new[] { "Error" }));
			// The WMA archive encode fails with a Win32Exception when its encoder cannot be
			// started.
			StringAssert.Contains("Win32Exception", archive.Errors);
		}
	}
}
