using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NUnit.Framework;

namespace SermonsOnTheWeb.Publisher.Tests
{
	/// <summary>What a job dialog showed: each task's name and the statuses it went through.</summary>
	class JobResult
	{
		public string[] Names;
		public List<string>[] Statuses;
		public string Errors;
		public bool HasError;
		public int Width;
		public string[] Final { get { return Statuses.Select(s => s.Last()).ToArray(); } }
	}

	/// <summary>The program's main window, filled with the stand-in site's field value lists.</summary>
	sealed class MainWindow : IDisposable
	{
		public readonly MainForm Form = new MainForm();

		/// <summary>Fills the lists, then shows the window, as the first read does.</summary>
		public MainWindow(string enumsXml)
		{
			Form.UpdateSermonEnums(enumsXml);
			Form.Show();
		}

		public T Get<T>(string name)
		{
			return TestSupport.Get<T>(Form, name);
		}

		public void AddSourceFiles(params string[] fileNames)
		{
			TestSupport.Call(Form, "AddSourceFiles", new object[] { fileNames });
		}

		public DataGridView Grid { get { return Get<DataGridView>("sermonsDataGridView"); } }

		/// <summary>Starts a job, waits for it to end and closes its dialog.</summary>
		public JobResult RunJob(Action start)
		{
			JobResult result = null;
			DateTime deadline = DateTime.Now.AddSeconds(90);
			TestSupport.WhenShown("Job", job =>
			{
				result.Errors = ShowErrors(job);
				result.HasError = ((Job)job).HasError;
				result.Width = job.Width;
				TestSupport.Get<Button>(job, "closeButton").PerformClick();
			}, job =>
			{
				ListView list = TestSupport.Get<ListView>(job, "tasksListView");
				if (result == null)
					result = new JobResult { Names = list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray(), Statuses = list.Items.Cast<ListViewItem>().Select(i => new List<string>()).ToArray() };
				for (int i = 0; i < list.Items.Count; i++)
					if (result.Statuses[i].LastOrDefault() != list.Items[i].SubItems[1].Text)
						result.Statuses[i].Add(list.Items[i].SubItems[1].Text);
				// A job that never ends is closed at the deadline, with its statuses as they stand.
				return TestSupport.Get<Button>(job, "closeButton").Enabled || DateTime.Now > deadline;
			});
			start();
			return result;
		}

		/// <summary>Clicks Show Errors, when it is enabled, and returns what the error viewer shows.</summary>
		public static string ShowErrors(Form job)
		{
			string errors = "";
			Button showErrorsButton = TestSupport.Get<Button>(job, "showErrorsButton");
			if (showErrorsButton.Enabled)
			{
				TestSupport.WhenShown("ErrorViewer", viewer => { errors = viewer.Controls.OfType<TextBox>().Single().Text; viewer.DialogResult = DialogResult.Cancel; });
				showErrorsButton.PerformClick();
			}
			return errors;
		}

		public JobResult Publish()
		{
			return RunJob(() => Get<Button>("publishButton").PerformClick());
		}

		/// <summary>Runs one task alone, as the Advanced menu does.</summary>
		public JobResult RunTask(string taskName)
		{
			return RunJob(() => Get<MenuItem>("advancedMenuItem").MenuItems.Cast<MenuItem>().Single(m => m.Text == taskName).PerformClick());
		}

		public void Dispose()
		{
			// Closing asks about unpublished information; the tests leave without saving.
			TestSupport.Set(Form, "sermonsForLatestJob", TestSupport.Call(Form, "GetSermonsFromForm"));
			Form.Close();
			Form.Dispose();
		}
	}

	/// <summary>Audio files made with ffmpeg for the tests.</summary>
	static class Audio
	{
		public static string Make(string folder, string fileName, int seconds = 3)
		{
			string path = Path.Combine(folder, fileName);
			// A .mp3 name gives an MP3 file, since ffmpeg encodes by the extension.
			Process ffmpeg = Process.Start(new ProcessStartInfo("ffmpeg", string.Format("-v error -y -f lavfi -i anoisesrc=d={0}:c=white:a=0.8 -ac 1 -ar 44100 \"{1}\"", seconds, path)) { UseShellExecute = false });
			ffmpeg.WaitForExit();
			Assert.That(ffmpeg.ExitCode, Is.EqualTo(0));
			return path;
		}
	}
}
