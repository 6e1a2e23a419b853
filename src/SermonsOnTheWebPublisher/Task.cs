using System;

namespace SermonsOnTheWebPublisher
{
	/// <summary>Represents a task, where multiple tasks can be packaged together into a job.</summary>
	public sealed class Task
	{
		/// <summary>Initializes a new instance of a task that has a hard-coded progress handler.</summary>
		/// <param name="name">The name of the task, for display in the <see cref="Job"/>'s task section.</param>
		/// <param name="taskHandler">A delegate to invoke asynchronously, via <see cref="BeginInvoke"/>, to perform the task.</param>
		public Task(String name, TaskHandler taskHandler)
		{
			this.name = name;
			this.taskHandler = taskHandler;
		}

		/// <summary>Initializes a new instance of a task that does not have a hard-coded progress handler.</summary>
		/// <param name="name">The name of the task, for display in the <see cref="Job"/>'s task section.</param>
		/// <param name="taskHandler">A delegate to invoke asynchronously to perform the task.</param>
		/// <param name="progressHandler">A delegate to invoke to determine the progress of the task.</param>
		public Task(String name, TaskHandler taskHandler, ProgressHandler progressHandler) : this(name, taskHandler)
		{
			this.progressHandler = progressHandler;
		}

		/// <summary>Initializes a new instance of this class with the specified semantics.</summary>
		/// <param name="name">The name of the task, for display in the <see cref="Job"/>'s task section.</param>
		/// <param name="taskHandler">A delegate to invoke asynchronously to perform the task.</param>
		/// <param name="flags">A combination of flags that direct how the task's delegate is to be called.</param>
		public Task(String name, TaskHandler taskHandler, TaskFlags flags) : this(name, taskHandler)
		{
			this.flags = flags;
		}

		/// <summary>Initializes a new instance of this class with the specified semantics.</summary>
		/// <param name="name">The name of the task, for display in the <see cref="Job"/>'s task section.</param>
		/// <param name="taskHandler">A delegate to invoke asynchronously to perform the task.</param>
		/// <param name="progressHandler">A delegate to invoke to determine the progress of the task.</param>
		/// <param name="flags">A combination of flags that direct how the task's delegate is to be called.</param>
		public Task(String name, TaskHandler taskHandler, ProgressHandler progressHandler, TaskFlags flags) : this(name, taskHandler, progressHandler)
		{
			this.flags = flags;
		}

		/// <summary>Gets the name that was specified at creation.</summary>
		public String Name
		{
			get { return name; }
		}
		
		/// <summary>Gets the task handler that was specified at creation.</summary>
		public TaskHandler TaskHandler
		{
			get { return taskHandler; }
		}

		/// <summary>Gets the progress handler that was specified at creation.</summary>
		public ProgressHandler ProgressHandler
		{
			get { return progressHandler; }
		}

		/// <summary>Gets the task flags that were specified at creation.</summary>
		public TaskFlags Flags
		{
			get { return flags; }
		}

		/// <summary>Allows <see cref="TaskHandler"/> instances to get their workspace data.</summary>
		public object WorkState
		{
			get { return workState; }
			set { workState = value; }
		}

		/// <summary>Called by <see cref="Job"/>, and must be called after the task becomes ready.</summary>
		public void Setup(Job job, int indexWithinJob)
		{
			runState = RunState.NotStarted;
			this.job = job;
			this.indexWithinJob = indexWithinJob;
		}

		/// <summary>Called by a synchronous <see cref="TaskHandler"/> implementation when complete.</summary>
		/// <seealso cref="TaskFlags.Asynchronous"/>
		/// <seealso cref="OnComplete(Exception)"/>
		public void OnComplete()
		{
			OnComplete(null);
		}

		/// <summary>Called by either a synchronous or asynchronous <see cref="TaskHandler"/> implementation when complete.</summary>
		/// <param name="taskException">An exception to report if the <see cref="TaskHandler"/> didn't complete successfully,
		/// or <see langword="null"/>.</param>
		/// <seealso cref="OnComplete()"/>
		public void OnComplete(Exception taskException)
		{
			// A null IAsyncResult makes the job skip EndInvoke and record this outcome directly.
			job.OnTaskComplete(null, indexWithinJob, taskException);
		}

		/// <summary>Gets the current run state.</summary>
		/// <seealso cref="Setup"/>
		public RunState RunState
		{
			get { return runState; }
		}

		/// <summary>Returns the name of the task.</summary>
		public override String ToString()
		{
			return name;
		}
		
		private readonly String name;
		private readonly TaskHandler taskHandler;
		private readonly ProgressHandler progressHandler;
		private readonly TaskFlags flags;
		private Object workState;

		/// <summary>
		/// Internal so Job can move the state between NotStarted, Running and Complete.
		/// </summary>
		internal RunState runState;
		private Job job;
		/// <summary>
		/// The position within the job's task array and list view row; set by Setup.
		/// </summary>
		internal int indexWithinJob;
	}
}
