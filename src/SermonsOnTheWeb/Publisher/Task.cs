using System;

namespace SermonsOnTheWeb.Publisher
{
	public delegate void TaskHandler(Task task);
	public delegate double ProgressHandler(Task task);
	public delegate void SimpleAsyncCallback(object asyncState);
	public enum RunState { NotStarted, Skipped, Running, Complete }

	/// <summary>
	/// Flags can be combined; for example, Asynchronous | NoWait is 3.
	/// </summary>
	[Flags] public enum TaskFlags
	{
		None = 0,
		Asynchronous = 1,
		NoWait = 2
	}

	/// <summary>
	/// Encapsulates a task that must be completed as part of a job.
	/// </summary>
	public sealed class Task
	{
		/// <summary>
		/// One shared instance. Passing it to OnComplete marks the task as skipped, so match it by
		/// reference, not by type.
		/// </summary>
		public static readonly Exception Skipped = new Exception();

		private readonly string name;
		private readonly TaskHandler taskHandler;
		private readonly TaskFlags flags;

		internal RunState runState;
		private Job job;
		/// <summary>
		/// Position reported back to the job when this task completes.
		/// </summary>
		internal int indexWithinJob;

		/// <summary>
		/// Creates a task.
		/// </summary>
		/// <param name="name">The name of the task.</param>
		/// <param name="taskHandler">A handler that will be called at various points in the lifetime
		/// of this task.</param>
		/// <param name="flags">Options that control how the task is run.</param>
		public Task(string name, TaskHandler taskHandler, TaskFlags flags)
		{
			this.name = name;
			this.taskHandler = taskHandler;
			this.flags = flags;
		}

		public string Name { get { return name; } }
		public TaskHandler TaskHandler { get { return taskHandler; } }
		/// <summary>
		/// UpdateProgress and OnComplete forward to the job, so Setup must run first. Until then
		/// job is null and both calls throw.
		/// </summary>
		public void UpdateProgress(double fractionComplete) { job.UpdateTaskProgress(this, fractionComplete); }
		public TaskFlags Flags { get { return flags; } }

		/// <summary>
		/// Prepares for this task to be added to a job.
		/// </summary>
		/// <param name="job">The job to which this task will be added.</param>
		/// <param name="indexWithinJob">The index of this task within the job.</param>
		public void Setup(Job job, int indexWithinJob)
		{
			// Resets the run state, so a task can be set up again for another job.
			runState = RunState.NotStarted;
			this.job = job;
			this.indexWithinJob = indexWithinJob;
		}

		/// <summary>
		/// Reports this task as complete. This should be called once for every Start
		/// handler; tasks that cannot run still report completion from their Start
		/// handler, simply by calling OnComplete(Skipped).
		/// </summary>
		/// <param name="taskException">The exception that occurred while running the task,
		/// or null if no exception occurred; use Task.Skipped if the task was skipped.</param>
		public void OnComplete(Exception taskException = null)
		{ job.OnTaskPhaseComplete(null, indexWithinJob, taskException); }

		public RunState RunState { get { return runState; } }
		public override string ToString() { return name; }

		/// <summary>
		/// A mutable property which can be used by the handler to track semi-persistent
		/// state across calls to the Start, UpdateProgress, and Undo handlers.
		/// </summary>
		public object WorkState { get; set; }
	}
}
