using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using System.IO;


namespace SermonsOnTheWeb.Publisher {
	/// <summary>
	/// Base for the format-specific encoders. Subclasses start work in BeginEncode, report through
	/// OnProgressChanged and must finish by calling OnEncodingComplete.
	/// </summary>
	public abstract class SermonEncoder : IDisposable {
		/// <summary>
		/// Static factory method for creating instances of derived encoder classes.
		/// </summary>
		public static SermonEncoder Create(AudioFormat audioFormat,
			string sourceFileName, AudioFileDestination destination,
			string targetFolder, string targetFileBaseName, SermonInfo info) {
			SermonEncoder instance;
			string audioFormatExtension;
			// Only MP3 and WMA are supported; any other value throws.
			switch (audioFormat) {
			case AudioFormat.MP3:
				instance = new Mp3SermonEncoder();
				audioFormatExtension = ".mp3";
				break;
			case AudioFormat.WMA:
				instance = new WmaSermonEncoder();
				audioFormatExtension = ".wma";
				break;
			default:
				throw new ArgumentOutOfRangeException();
			}
			instance.SourceFileName = sourceFileName;
			instance.Destination = destination;
			// For example, "C:\Out" and "Sunday" with MP3 give "C:\Out\Sunday.mp3". The base name
			// must not carry its own extension.
			instance.TargetFileName = Path.Combine(targetFolder, targetFileBaseName + audioFormatExtension);
			instance.SermonInfo = info;
			return instance;
		}


		public AudioFileDestination Destination { get; private set; }
		public SermonInfo SermonInfo { get; private set; }
		public string SourceFileName { get; private set; }
		public string TargetFileName { get; private set; }

		[SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate",
			Justification = "Event is raised from a separate thread and dynamic binding is not supported.")]
		public virtual void BeginEncode(SimpleAsyncCallback callback, Object state) {
			_callback = callback;
			_asyncState = state;
			// Creates the target folder and any missing parents, so overrides should call this
			// before writing output.
			Directory.CreateDirectory(Path.GetDirectoryName(this.TargetFileName));
		}


		SimpleAsyncCallback _callback;
		Object _asyncState;

		/// <summary>
		/// Performs the necessary shutdown after encoding. The base
		/// class implementation does nothing.
		/// </summary>
		public virtual void EndEncode()
		{ }

		protected void OnEncodingComplete()
		{
			// Valid only after BeginEncode has stored the callback. It runs on whichever thread
			// the subclass calls from.
			_callback(_asyncState);
		}

		public event Action<double> ProgressChanged;

		protected void OnProgressChanged(double fractionComplete) {
			if (ProgressChanged != null) {
				ProgressChanged(fractionComplete);
			}


		}

		/// <summary>
		/// DateTime.MinValue means no date. ScriptureReference and Description must not be null.
		/// For example, a date plus "John 3:16" gives two lines joined by CRLF. With nothing set,
		/// the result is an empty string.
		/// </summary>
		protected string GetAugmentedDescription()
		{
			List<string> list = new List<string>();
			if (this.SermonInfo.Date != DateTime.MinValue)
			{
				list.Add(String.Format("Service date: {0:D}", this.SermonInfo.Date));
			}
			if (this.SermonInfo.ScriptureReference.Length > 0)
			{
				list.Add(String.Format("Scripture reference: {0}", this.SermonInfo.ScriptureReference));
			}
			if (this.SermonInfo.Description.Length > 0)
			{
				list.Add(this.SermonInfo.Description);
			}
			return String.Join("\r\n", list.ToArray());
		}

		#region IDisposable Members

		public void Dispose() {
			this.Dispose(true);
			// The finalizer would call Dispose(false). Suppressing it after an explicit Dispose
			// keeps cleanup from running twice.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Allows for cleanup of native (unmanaged) resources. The base class implementation
		/// of this method does nothing.
		/// </summary>
		/// <param name="disposing">True if being called from IDisposable.Dispose(). False when being called from the finalizer.</param>
		protected virtual void Dispose(bool disposing) {
		}

		~SermonEncoder() {
			// Do we need a finalizer? Only if we have unmanaged resources.
			this.Dispose(false);
		}
		#endregion

	}
}
