/*
 * Runs the Job dialog for real through ShowDialog. TestSupport.WhenShown is given the form's name,
 * an action and a condition, and the tests register actions that read the task list and click
 * Close. Run's condition is that the Close button is enabled, and its action records each row's
 * name and status, the error text and job.HasError before closing. Tests that must look at the
 * dialog mid-run register their own WhenShown before calling Run.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;

namespace SermonsOnTheWeb.Publisher.Tests
{
	/// <summary>The job dialog that runs the tasks.</summary>
	public class JobTests
	{
		private static JobResult Run(params Task[] tasks)
		{
			using (Job job = new Job(tasks))
			{
				JobResult result = null;
				TestSupport.WhenShown("Job", shown =>
				{
					ListView list = TestSupport.Get<ListView>(shown, "tasksListView");
					// Statuses keeps each row's second column, the status text, as a one-item
					// list.
					result = new JobResult
					{
						Names = list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray(),
						Statuses = list.Items.Cast<ListViewItem>().Select(i => new[] { i.SubItems[1].Text }.ToList()).ToArray(),
						Errors = MainWindow.ShowErrors(shown),
						HasError = job.HasError
					};
					TestSupport.Get<Button>(shown, "closeButton").PerformClick();
				}, shown => TestSupport.Get<Button>(shown, "closeButton").Enabled);
				job.ShowDialog();
				return result;
			}
		}

		[Test]
		public void ProgressShowsAsAPercentageWhileTheTaskRuns()
		{
			ManualResetEvent shown = new ManualResetEvent(false);
			string seen = null;
			// The handler reports 0.456 and then blocks until the dialog has been read, so the row
			// is still running when it is checked; 0.456 appears as 45%, truncated rather than
			// rounded.
			Task task = new Task("Long task", t =>
			{
				t.UpdateProgress(0.456);
				shown.WaitOne();
				t.OnComplete();
			}, TaskFlags.Asynchronous);
			TestSupport.WhenShown("Job", job =>
			{
				seen = TestSupport.Get<ListView>(job, "tasksListView").Items[0].SubItems[1].Text;
				shown.Set();
			}, job => TestSupport.Get<ListView>(job, "tasksListView").Items[0].SubItems[1].Text.StartsWith("Running ("));
			JobResult result = Run(task);
			Assert.That(seen, Is.EqualTo("Running (45% complete)"));
			Assert.That(result.Final, Is.EqualTo(new[] { "Complete" }));
		}

		[Test]
		public void HandlersThatThrowEndTheirTaskInErrorAndLaterTasksDoNotStart()
		{
			bool laterStarted = false;
			// A skipped task counts as finished without error. A throwing handler marks only its
			// own row Error and stops the job, so the task after it stays Not started.
			JobResult result = Run(
				new Task("Skipped task", t => t.OnComplete(Task.Skipped), TaskFlags.Asynchronous),
				new Task("Asynchronous task", t => { throw new InvalidOperationException("async failure"); }, TaskFlags.Asynchronous),
				new Task("Later task", t => laterStarted = true, TaskFlags.None));
			Assert.That(result.Final, Is.EqualTo(new[] { "Skipped", "Error", "Not started" }));
			Assert.That(result.HasError, Is.True);
			StringAssert.Contains("Asynchronous task:", result.Errors);
			StringAssert.Contains("async failure", result.Errors);
			Assert.That(laterStarted, Is.False);

			// The same failure must be caught when the handler runs synchronously.
			result = Run(new Task("Synchronous task", t => { throw new InvalidOperationException("sync failure"); }, TaskFlags.None));
			Assert.That(result.Final, Is.EqualTo(new[] { "Error" }));
			StringAssert.Contains("sync failure", result.Errors);
		}

		[Test]
		public void ANoWaitTaskDoesNotHoldUpTheNext()
		{
			ManualResetEvent nextRan = new ManualResetEvent(false);
			bool archiveSawNext = false;
			// Archive waits up to 10 seconds for Upload to run; if NoWait did not let the job move
			// on, WaitOne would time out and archiveSawNext would be false.
			JobResult result = Run(
				new Task("Archive", t => { archiveSawNext = nextRan.WaitOne(10000); t.OnComplete(); }, TaskFlags.Asynchronous | TaskFlags.NoWait),
				new Task("Upload", t => nextRan.Set(), TaskFlags.None));
			Assert.That(archiveSawNext, Is.True);
			Assert.That(result.Final, Is.EqualTo(new[] { "Complete", "Complete" }));
			Assert.That(result.HasError, Is.False);
		}

		[Test]
		public void WidenFitsLongTaskNames()
		{
			// The 40-character prefix makes the name wider than the column starts out.
			string name = new string('x', 40) + ".wav: Add sermon info to database";
			using (Job job = new Job(new[] { new Task(name, t => { }, TaskFlags.None) }))
			{
				int width = job.Width;
				job.Widen();
				ColumnHeader column = TestSupport.Get<ColumnHeader>(job, "taskColumnHeader");
				Assert.That(job.Width, Is.GreaterThan(width));
				// Widen must grow both the form and the column, and the column must at least fit
				// the rendered name.
				Assert.That(column.Width, Is.GreaterThanOrEqualTo(TextRenderer.MeasureText(name, TestSupport.Get<ListView>(job, "tasksListView").Font).Width));
			}
		}
	}
}
