// Stand-in for the Microsoft Expression Encoder SDK that hands the real work to Debian's ffmpeg.
// Only the members the program calls are provided; Job.Encode() runs ffmpeg once per media item.

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using Microsoft.Expression.Encoder.Profiles;
using Microsoft.Expression.Encoder.Types;

namespace Microsoft.Expression.Encoder
{
	public class MetadataCollection : Dictionary<MetadataNames, string>
	{
	}

	public class EncodeProgressEventArgs : EventArgs
	{
		public EncodeProgressEventArgs( double progress, int currentPass, int totalPasses )
		{
			Progress = progress;
			CurrentPass = currentPass;
			TotalPasses = totalPasses;
		}

		public double Progress { get; private set; }
		public int CurrentPass { get; private set; }
		public int TotalPasses { get; private set; }
	}

	public class MediaItem
	{
		public MediaItem( string sourceFileName )
		{
			SourceFileName = sourceFileName;
			Metadata = new MetadataCollection();
		}

		public string SourceFileName { get; private set; }
		public WindowsMediaOutputFormat OutputFormat { get; set; }
		public MetadataCollection Metadata { get; private set; }
	}

	public class Job
	{
		private const int StderrLinesKept = 20;

		public Job()
		{
			MediaItems = new Collection<MediaItem>();
		}

		public Collection<MediaItem> MediaItems { get; private set; }
		/// <summary>
		/// This stub never reads CreateSubfolder and writes straight into OutputDirectory, unlike
		/// Expression Encoder, which puts the job's output in a subfolder when this is true.
		/// </summary>
		public bool CreateSubfolder { get; set; }
		public string OutputDirectory { get; set; }
		public string DefaultMediaOutputFileName { get; set; }

		public event EventHandler<EncodeProgressEventArgs> EncodeProgress;

		public void Encode()
		{
			foreach ( MediaItem item in MediaItems )
				EncodeItem( item );
		}

		private void EncodeItem( MediaItem item )
		{
			WmaAudioProfile profile = item.OutputFormat != null && item.OutputFormat.AudioProfile != null ? item.OutputFormat.AudioProfile : new WmaAudioProfile();
			string directory = string.IsNullOrEmpty( OutputDirectory ) ? "." : OutputDirectory;
			string fileName = string.IsNullOrEmpty( DefaultMediaOutputFileName ) ? Path.GetFileNameWithoutExtension( item.SourceFileName ) + ".wma" : DefaultMediaOutputFileName;
			Directory.CreateDirectory( directory );

			// BitsPerSample is not passed: wmav2 always encodes from float samples.
			List<string> args = new List<string> { "-hide_banner", "-y", "-nostdin", "-i", item.SourceFileName, "-vn", "-c:a", "wmav2",
				"-ac", profile.Channels.ToString( CultureInfo.InvariantCulture ),
				"-ar", profile.SamplesPerSecond.ToString( CultureInfo.InvariantCulture ),
				"-b:a", profile.Bitrate.ToBitsPerSecond().ToString( CultureInfo.InvariantCulture ) };
			foreach ( KeyValuePair<MetadataNames, string> entry in item.Metadata )
			{
				if ( entry.Value == null )
					continue;
				args.Add( "-metadata" );
				args.Add( MetadataKey( entry.Key ) + "=" + entry.Value );
			}
			args.AddRange( new[] { "-progress", "pipe:1", "-nostats", Path.Combine( directory, fileName ) } );

			ProcessStartInfo startInfo = new ProcessStartInfo( "ffmpeg", QuoteArguments( args ) );
			startInfo.UseShellExecute = false;
			startInfo.RedirectStandardOutput = true;
			startInfo.RedirectStandardError = true;
			startInfo.CreateNoWindow = true;

			Queue<string> stderrTail = new Queue<string>();
			double durationSeconds = 0;
			using ( Process process = new Process() )
			{
				process.StartInfo = startInfo;
				process.ErrorDataReceived += ( sender, e ) =>
				{
					if ( e.Data == null )
						return;
					lock ( stderrTail )
					{
						stderrTail.Enqueue( e.Data );
						if ( stderrTail.Count > StderrLinesKept )
							stderrTail.Dequeue();
						int at = e.Data.IndexOf( "Duration: ", StringComparison.Ordinal );
						TimeSpan duration;
						if ( durationSeconds <= 0 && at >= 0 && e.Data.Length >= at + 21 &&
							TimeSpan.TryParse( e.Data.Substring( at + 10, 11 ), CultureInfo.InvariantCulture, out duration ) )
							durationSeconds = duration.TotalSeconds;
					}
				};
				process.Start();   // a missing ffmpeg throws Win32Exception here
				process.BeginErrorReadLine();

				string line;
				while ( ( line = process.StandardOutput.ReadLine() ) != null )
				{
					long microseconds;
					if ( !line.StartsWith( "out_time_ms=", StringComparison.Ordinal ) ||
						!long.TryParse( line.Substring( 12 ), NumberStyles.Integer, CultureInfo.InvariantCulture, out microseconds ) )
						continue;
					double total;
					lock ( stderrTail )
						total = durationSeconds;
					if ( total > 0 )
						OnEncodeProgress( Math.Min( 100.0, microseconds / 1e6 / total * 100.0 ) );
				}
				process.WaitForExit();

				if ( process.ExitCode != 0 )
				{
					string tail;
					lock ( stderrTail )
						tail = string.Join( Environment.NewLine, stderrTail.ToArray() );
					throw new InvalidOperationException( string.Format( CultureInfo.InvariantCulture,
						"ffmpeg failed with exit code {0} encoding '{1}':{2}{3}", process.ExitCode, item.SourceFileName, Environment.NewLine, tail ) );
				}
			}
			OnEncodeProgress( 100.0 );
		}

		private void OnEncodeProgress( double progress )
		{
			EventHandler<EncodeProgressEventArgs> handler = EncodeProgress;
			if ( handler != null )
				handler( this, new EncodeProgressEventArgs( progress, 1, 1 ) );
		}

		// Title, author and comment land in the ASF content description object; the rest are WM/ attributes.
		private static string MetadataKey( MetadataNames name )
		{
			switch ( name )
			{
				case MetadataNames.Title: return "title";
				case MetadataNames.Author: return "author";
				case MetadataNames.Description: return "comment";
				case MetadataNames.Year: return "WM/Year";
				default: return "WM/" + name.ToString();
			}
		}

		// Mono's Process.Start on Linux splits the argument string itself, so wrap each argument
		// in double quotes and escape backslashes and double quotes.
		private static string QuoteArguments( IEnumerable<string> args )
		{
			StringBuilder result = new StringBuilder();
			foreach ( string arg in args )
			{
				if ( result.Length > 0 )
					result.Append( ' ' );
				result.Append( '"' ).Append( arg.Replace( "\\", "\\\\" ).Replace( "\"", "\\\"" ) ).Append( '"' );
			}
			return result.ToString();
		}
	}
}
