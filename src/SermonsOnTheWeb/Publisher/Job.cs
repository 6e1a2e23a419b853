using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Org.Mentalis.Utilities;

namespace SermonsOnTheWeb.Publisher
{
	/// <summary>A grouping of tasks.</summary>
	public class Job : Form
	{
		private const int StatusSubItemIndex = 1;

		/// <summary>Initializes a new instance of this form with the specified tasks.</summary>
		/// <param name="tasks">The tasks to perform as a job.</param>
		public Job(Task[] tasks)
		{
			InitializeComponent();
			// The designer size becomes the minimum, so the form can grow but never shrink below
			// its layout.
			MinimumSize = Size;
			this.tasks = tasks;
			for(int i = 0; i < this.tasks.Length; i++)
			{
				Task task = tasks[i];
				// Each task learns its index, which must match its row in the list view.
				task.Setup(this, i);
				tasksListView.Items.Add(new ListViewItem(new String[] { task.Name, "Not started" }));
			}
		}

		/// <summary>Disposes of the resources used by the form.</summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null) components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Designer Generated Code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Job));
			this.closeButton = new System.Windows.Forms.Button();
			this.shutdownCheckBox = new System.Windows.Forms.CheckBox();
			this.tasksListView = new System.Windows.Forms.ListView();
			this.taskColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.statusColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.showErrorsButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// closeButton
			//
			this.closeButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.closeButton.DialogResult = DialogResult.OK;
			this.closeButton.Enabled = false;
			this.closeButton.Location = new System.Drawing.Point(287, 141);
			this.closeButton.Name = "closeButton";
			this.closeButton.TabIndex = 2;
			this.closeButton.Text = "&Close";
			//
			// shutdownCheckBox
			//
			this.shutdownCheckBox.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left) 
				| AnchorStyles.Right)));
			this.shutdownCheckBox.Location = new System.Drawing.Point(13, 106);
			this.shutdownCheckBox.Name = "shutdownCheckBox";
			this.shutdownCheckBox.Size = new System.Drawing.Size(347, 25);
			this.shutdownCheckBox.TabIndex = 0;
			this.shutdownCheckBox.Text = "&Turn off computer after tasks have completed";
			//
			// tasksListView
			//
			this.tasksListView.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
				| AnchorStyles.Left) 
				| AnchorStyles.Right)));
			this.tasksListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							 this.taskColumnHeader,
																							 this.statusColumnHeader});
			this.tasksListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.tasksListView.LabelWrap = false;
			this.tasksListView.Location = new System.Drawing.Point(13, 14);
			this.tasksListView.Name = "tasksListView";
			this.tasksListView.Size = new System.Drawing.Size(347, 85);
			this.tasksListView.TabIndex = 3;
			this.tasksListView.View = System.Windows.Forms.View.Details;
			//
			// taskColumnHeader
			//
			this.taskColumnHeader.Text = "Task";
			this.taskColumnHeader.Width = 194;
			//
			// statusColumnHeader
			//
			this.statusColumnHeader.Text = "Status";
			this.statusColumnHeader.Width = 149;
			//
			// showErrorsButton
			//
			this.showErrorsButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
			this.showErrorsButton.Enabled = false;
			this.showErrorsButton.Location = new System.Drawing.Point(13, 141);
			this.showErrorsButton.Name = "showErrorsButton";
			this.showErrorsButton.Size = new System.Drawing.Size(94, 23);
			this.showErrorsButton.TabIndex = 1;
			this.showErrorsButton.Text = "Show &Errors";
			this.showErrorsButton.Click += new System.EventHandler(this.buttonShowErrors_Click);
			//
			// Job
			//
			this.AcceptButton = this.closeButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.closeButton;
			this.ClientSize = new System.Drawing.Size(373, 169);
			this.Controls.Add(this.showErrorsButton);
			this.Controls.Add(this.shutdownCheckBox);
			this.Controls.Add(this.closeButton);
			this.Controls.Add(this.tasksListView);
			this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "Job";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Performing Tasks...";
			this.ResumeLayout(false);
		}

		#endregion
		
		/// <summary>
		/// Tasks start in array order; a task without NoWait blocks all later tasks until it
		/// completes.
		/// </summary>
		private void PerformReadyTasks()
		{
			// start the ready tasks in order, as long as no waitable task is running
			if(errorText.Length == 0)
				for(int i = 0; i < tasks.Length; ++i)
				{
					Task task = tasks[i];
					switch(task.runState)
					{
						case RunState.Running:
							if((task.Flags & TaskFlags.NoWait) == 0)
								return; // don't start any new tasks while that one is running (it's waitable)
							break; // it's NoWait, so we can continue on to run a new task
						case RunState.NotStarted:
							task.runState = RunState.Running;
							tasksListView.Items[i].SubItems[StatusSubItemIndex].Text = "Running";
							++runningTaskCount;
							// Asynchronous tasks must call Task.OnComplete themselves; synchronous ones
							// finish when the delegate returns. Both get the callback, so a handler
							// that throws ends its task in error.
							task.TaskHandler.BeginInvoke(task, new AsyncCallback(OnTaskHandlerReturned), i);
							if((task.Flags & TaskFlags.NoWait) == 0)
								return; // don't try to start another if it's got to complete first
							break; // it's NoWait, so we can continue on to run a new task
					}
				}
			// Reached when nothing is running, which includes stopping after an error once the
			// running tasks drain.
			if(runningTaskCount == 0)
			{
				if(shutdownCheckBox.Checked)
				{
					// The error text is written to the event log because no one will see the
					// dialog after power-off.
					if(errorText.Length > 0)
						try { EventLog.WriteEntry(Application.ProductName, errorText, EventLogEntryType.Error); }
						catch { } // maybe we're not an admin, we'll just ignore it
					// Exit is requested before the power-off call.
					Application.Exit();
					WindowsController.ExitWindows(RestartOptions.PowerOff, false);
					return;
				}
				closeButton.Enabled = true;
				shutdownCheckBox.Enabled = false;
				Text = "Task Results";
			}
		}
		
		private void OnTaskHandlerReturned(IAsyncResult result) { OnTaskPhaseComplete(result, (int)result.AsyncState, null); }
		
		private delegate void TaskCompleteHandler(IAsyncResult result, int taskIndex, Exception taskException);

		internal void OnTaskPhaseComplete(IAsyncResult result, int taskIndex, Exception taskException)
		{
			if(InvokeRequired)
			{
				BeginInvoke(new TaskCompleteHandler(OnTaskPhaseComplete), result, taskIndex, taskException);
				return;
			}
			Task task = tasks[taskIndex];
			if(result != null)
				try
				{
					task.TaskHandler.EndInvoke(result);
					if((task.Flags & TaskFlags.Asynchronous) != 0)
						return; // asynchronous tasks are responsible for informing us via OnComplete(), we just needed to free resources for EndInvoke()
				}
				catch(Exception ex) { taskException = ex; }
			// A task ends once; a later report, such as from a handler that throws after calling
			// OnComplete, is ignored.
			if(task.runState != RunState.Running)
				return;
			task.runState = taskException == Task.Skipped ? RunState.Skipped : RunState.Complete;
			ListViewItem.ListViewSubItem statusSubItem = tasksListView.Items[taskIndex].SubItems[StatusSubItemIndex];
			if(taskException == Task.Skipped)
				statusSubItem.Text = "Skipped";
			else if(taskException != null)
			{
				errorText += String.Format("{0}:\n\n{1}\n\n\n", task.Name, taskException);
				statusSubItem.Text = "Error";
				showErrorsButton.Enabled = true;
			}
			else
				statusSubItem.Text = "Complete";
			// Every started task reaches this line exactly once, which keeps the running count
			// balanced.
			--runningTaskCount;
			PerformReadyTasks();
		}
		
		private delegate void TaskProgressHandler(Task task, double fractionComplete);

		/// <summary>Shows the progress that a running task reports, from any thread.</summary>
		internal void UpdateTaskProgress(Task task, double fractionComplete)
		{
			if(InvokeRequired)
			{
				BeginInvoke(new TaskProgressHandler(UpdateTaskProgress), task, fractionComplete);
				return;
			}
			// Zero and NaN leave the status text unchanged; a value of 0.456 shows as
			// "Running (45% complete)".
			if(task.RunState == RunState.Running && fractionComplete > 0)
			{
				String progress = String.Format("Running ({0}% complete)", (int)(fractionComplete * 100));
				ListViewItem.ListViewSubItem subItem = tasksListView.Items[task.indexWithinJob].SubItems[StatusSubItemIndex];
				// The text is only assigned when it changes, to avoid repainting the list
				// on every report.
				if(subItem.Text != progress)
					subItem.Text = progress;
			}
		}

		/// <summary>Gets whether any task ended in error.</summary>
		public bool HasError
		{
			get { return errorText.Length > 0; }
		}

		/// <summary>Widens the task column and the dialog to fit the longest task name.</summary>
		public void Widen()
		{
			int growth = 0;
			foreach(ListViewItem item in tasksListView.Items)
				growth = Math.Max(growth, TextRenderer.MeasureText(item.Text, tasksListView.Font).Width + 12 - taskColumnHeader.Width);
			taskColumnHeader.Width += growth;
			Width += growth;
		}

		/// <summary>Handles the form <see cref="Form.Activated">activated</see> event.</summary>
		protected override void OnActivated(EventArgs e)
		{
			base.OnActivated(e);
			// Activated fires each time the form gains focus; this check starts the job only once.
			if(tasks[0].RunState == RunState.NotStarted)
			{
				PerformReadyTasks();
			}
		}

		private void buttonShowErrors_Click(Object sender, EventArgs e)
		{
			using(ErrorViewer errorViewer = new ErrorViewer(errorText))
				errorViewer.ShowDialog();
		}

		private System.Windows.Forms.Button closeButton;
		private System.Windows.Forms.CheckBox shutdownCheckBox;
		private System.Windows.Forms.ColumnHeader taskColumnHeader;
		private System.Windows.Forms.ColumnHeader statusColumnHeader;
		private string errorText = String.Empty;
		private System.Windows.Forms.Button showErrorsButton;
		private System.Windows.Forms.ListView tasksListView;
		private System.ComponentModel.IContainer components;
		private Task[] tasks;
		private int runningTaskCount;
	}
}
