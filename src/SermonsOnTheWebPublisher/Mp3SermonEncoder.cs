using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace SermonsOnTheWebPublisher
{
	/// <summary>Encodes an audio files into .mp3 format using the LAME encoder.</summary>
	public class Mp3SermonEncoder : SermonEncoder
	{
		/// <summary>Initializes a new <see cref="Mp3SermonEncoder"/> class.</summary>
		/// <param name="sourceFileName">See SermonEncoder.SourceFileName</param>
		/// <param name="targetFileName">See SermonEncoder.TargetFileName</param>
		/// <param name="info">See <see cref="SermonEncoder.SermonInfo"/>.</param>
		public Mp3SermonEncoder(String sourceFileName, String targetFileName, SermonInfo info) :
			base(sourceFileName, targetFileName, info)
		{
		}

		/// <summary>Begins asynchronous encoding.</summary>
		/// <param name="callback">A callback to invoke when the encoding process completes.</param>
		/// <param name="state">User data to pass to the callback.</param>
		public override void BeginEncode(SimpleAsyncCallback callback, Object state)
		{
			// The fixed switches come first; the tag switches and the quoted source and target
			// paths are appended after them.
			StringBuilder arguments = new StringBuilder("-m m --disptime 2 -h --abr 24 --resample 22 ");
			// Embedded double quotes become \" so a title or speaker holding quotes stays one
			// argument for lame.exe.
			arguments.AppendFormat(" --tt \"{0}\" --ta \"{1}\" ", SermonInfo.Title.Replace("\"", "\\\""), SermonInfo.Speaker.Replace("\"", "\\\""));
			// DateTime.MinValue means no date was set, so the year tag is left out; for example, a
			// sermon dated in 2004 adds "--ty 2004".
			if(SermonInfo.Time != DateTime.MinValue) arguments.AppendFormat("--ty {0} ", SermonInfo.Time.Year);
			arguments.Append("--tg 101 ");
			// An empty description adds no comment tag at all.
			if(SermonInfo.Description.Length > 0 ) arguments.AppendFormat("--tc \"{0}\" ", SermonInfo.Description.Replace("\"", "\\\""));
			arguments.AppendFormat("\"{0}\" \"{1}\"", SourceFileName, TargetFileName);
			_mp3Process = new Process();
			_mp3Process.Exited += new EventHandler(mp3Process_Exited);
			// Without this the Exited event never fires and the completion callback never runs.
			_mp3Process.EnableRaisingEvents = true;
			_mp3Process.StartInfo.FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "lame.exe");
			_mp3Process.StartInfo.WorkingDirectory = Path.GetDirectoryName(TargetFileName);
			_mp3Process.StartInfo.WindowStyle = ProcessWindowStyle.Minimized;
			_mp3Process.StartInfo.Arguments = arguments.ToString();
			_mp3Process.Start();
			// Called after Start, so the callback is stored only once the process is running.
			base.BeginEncode(callback, state);
		}

		private void mp3Process_Exited(Object sender, EventArgs e)
		{
			OnEncodingComplete();
		}		

		/// <summary>Finishes the encoding process and checks the result.</summary>
		/// <exception cref="InvalidOperationException">The call to <see cref="SermonEncoder.BeginEncode"/> was not made before calling <see cref="SermonEncoder.EndEncode"/>,
		/// the process was canceled explicitly, or an error occurred during encoding.
		/// In the former two cases, the <see cref="Exception.Message"/> will contain the reason for the error.</exception>
		public override void EndEncode()
		{
			if(_mp3Process == null) throw new InvalidOperationException("Encoding not started.");
			try
			{
				// A process still running here means EndEncode was called before the Exited event,
				// which counts as a cancel.
				if(!_mp3Process.HasExited) throw new InvalidOperationException("Encoding canceled.");
				if(_mp3Process.ExitCode != 0) throw new InvalidOperationException(String.Format("MP3 encoding failed with exit code {0}.", _mp3Process.ExitCode));
			}
			finally
			{
				// Runs even when a check throws, so the process is killed if still alive and is
				// released.
				Dispose();
			}
		}

		/// <summary>Disposes of the resources used while encoding.</summary>
		/// <param name="disposing"><see langword="true"/> when called from <see cref="SermonEncoder.Dispose()"/>;
		/// <see langword="false"/> when called from the finalizer.</param>
		protected override void Dispose(Boolean disposing)
		{
			if(disposing && _mp3Process != null)
			{
				// Kill is called only while the process is alive; disposing alone would leave
				// lame.exe running.
				if(!_mp3Process.HasExited) _mp3Process.Kill();
				_mp3Process.Dispose();
				_mp3Process = null;
			}
			base.Dispose(disposing);
		}
	
		private Process _mp3Process;
	}
}
