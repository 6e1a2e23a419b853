using System;

namespace SermonsOnTheWebPublisher
{
	/// <summary>Asynchronously encodes the source audio .wma stream to either .wma or .mp3 format.</summary>
	public abstract class SermonEncoder : IDisposable
	{
		/// <summary>Creates a SermonEncoder instance.</summary>
		public SermonEncoder(String sourceFileName, String targetFileName, SermonInfo info)
		{
			_sourceFileName = sourceFileName;
			_targetFileName = targetFileName;
			_info = info;
		}

		/// <summary>Gets the sermon info used to encode.</summary>
		public SermonInfo SermonInfo
		{
			get { return _info; }
		}

		/// <summary>Gets the name of the source file used when encoding.</summary>
		public String SourceFileName
		{
			get { return _sourceFileName; }
		}

		/// <summary>Gets the name of the target file when the encoding is complete.</summary>
		public String TargetFileName
		{
			get { return _targetFileName; }
		}

		/// <summary>Begins asynchronous encoding.</summary>
		/// <param name="callback">A callback to invoke when the encoding process completes.</param>
		/// <param name="state">User data to pass to the callback.</param>
		public virtual void BeginEncode(SimpleAsyncCallback callback, Object state)
		{
			// Derived classes call this after starting their work, so the callback and state must
			// be stored before any completion can fire on another thread.
			_callback = callback;
			_asyncState = state;
		}

		/// <summary>When overridden in derived classes, finishes the encoding process and checks the result.</summary>
		/// <exception cref="InvalidOperationException">The call to <see cref="BeginEncode"/> was not made before calling <see cref="EndEncode"/>,
		/// the process was canceled explicitly, or an error occurred during encoding.
		/// In the former two cases, the <see cref="Exception.Message"/> will contain the reason for the error.</exception>
		public abstract void EndEncode();

		/// <summary>Invokes the completion callback.</summary>
		protected void OnEncodingComplete()
		{
			// Throws NullReferenceException if BeginEncode has not stored a callback; derived
			// classes reach this only after BeginEncode has run.
			_callback(_asyncState);
		}
		
		/// <summary>Gets the encoding progress from 0 to 1, or <see cref="Double.NaN"/> if the value is unavailable.</summary>
		public virtual Double Progress
		{
			// NaN means no progress value is available; the Job timer shows a percentage only for
			// values above zero.
			get { return Double.NaN; }
		}

		/// <summary>Implementation of the <see cref="IDisposable"/> interace.</summary>
		public void Dispose()
		{
			Dispose(true);
			// Dispose has run, so the finalizer would only repeat it.
			GC.SuppressFinalize(this);
		}
		
		/// <summary>When overridden in a derived class, disposes of the resources used while encoding.</summary>
		/// <param name="disposing"><see langword="true"/> when called from <see cref="Dispose()"/>;
		/// <see langword="false"/> when called from the finalizer.</param>
		protected virtual void Dispose(Boolean disposing) { }

		/// <summary>Ensures that <see cref="Dispose(Boolean)"/> is called when the instance is disposed.</summary>
		~SermonEncoder()
		{
			// Passes false so derived classes skip managed members, which may already have been
			// finalized.
			Dispose(false);
		}

		private readonly SermonInfo _info;
		private readonly String _sourceFileName;
		private readonly String _targetFileName;
		private SimpleAsyncCallback _callback;
		private Object _asyncState;
	}
}
