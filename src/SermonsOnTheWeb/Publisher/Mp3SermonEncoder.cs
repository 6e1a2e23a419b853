/*
 * Produces a sermon's MP3 in one of two ways: by running lame.exe in the background with arguments
 * built from the settings and the sermon details, or, when the selected bit rate is 0, by copying
 * an MP3 source and writing its tags with TagLib. BeginEncode signals completion through
 * OnEncodingComplete, from the process Exited event or straight after tagging. EndEncode then
 * checks how the process ended and always disposes.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using TagLib;

namespace SermonsOnTheWeb.Publisher {
    public class Mp3SermonEncoder : SermonEncoder {
        private Process _mp3Process = null;

        public override void BeginEncode( SimpleAsyncCallback callback, object state ) {
            int bitRate, frequency;
            StringBuilder arguments;
            string description;
            TagLib.File file;

            // The base call runs first, so the base class has callback and state before any
            // completion can be signalled.
            base.BeginEncode( callback, state );

            // Web output uses the web bit rate and frequency; every other destination uses the
            // archive pair.
            if ( Destination == AudioFileDestination.Web ) {
                bitRate = AppSettings.Instance.WebAudioBitRate;
                frequency = AppSettings.Instance.WebAudioFrequency;
            }
            else {
                bitRate = AppSettings.Instance.ArchiveAudioBitRate;
                frequency = AppSettings.Instance.ArchiveAudioFrequency;
            }

            // A positive bit rate means re-encoding with lame; 0 or less means the source is
            // passed through unchanged.
            if ( bitRate > 0 ) {
                arguments = new StringBuilder( string.Format( "-m m --disptime 2 -h --abr {0} ", bitRate ) );

                // A frequency of 0 or less leaves out --resample.
                if ( frequency > 0 )
                    arguments.AppendFormat( "--resample {0} ", frequency );

                // Title and speaker are quoted, so EscapeArgument keeps embedded quotes and
                // backslashes from ending the quoted argument early.
                arguments.AppendFormat( "--tt \"{0}\" --ta \"{1}\" ", EscapeArgument( SermonInfo.Title ), EscapeArgument( SermonInfo.Speaker ) );

                // DateTime.MinValue marks an unknown date, and in that case no year tag is
                // written.
                if ( SermonInfo.Date != DateTime.MinValue )
                    arguments.AppendFormat( "--ty {0} ", SermonInfo.Date.Year );

                arguments.Append( "--tg 101 " );

                description = GetAugmentedDescription();

                // An empty augmented description leaves out the --tc option altogether.
                if ( description.Length > 0 )
                    arguments.AppendFormat( "--tc \"{0}\" ", EscapeArgument( description ) );

                // Source and target come last as the input and output paths.
                arguments.AppendFormat( "\"{0}\" \"{1}\"", SourceFileName, TargetFileName );

                _mp3Process = new Process();
                _mp3Process.Exited += ( sender, e ) => OnEncodingComplete();
                // Exited is raised only when EnableRaisingEvents is true, so without this line
                // completion would never be reported.
                _mp3Process.EnableRaisingEvents = true;
                _mp3Process.StartInfo.FileName = Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "lame.exe" );
                _mp3Process.StartInfo.WorkingDirectory = Path.GetDirectoryName( TargetFileName );
                _mp3Process.StartInfo.WindowStyle = ProcessWindowStyle.Minimized;
                _mp3Process.StartInfo.Arguments = arguments.ToString();
                _mp3Process.StartInfo.UseShellExecute = true;
                _mp3Process.Start();
            }
            else {
                // Without re-encoding, the copied file keeps its source format, so anything other
                // than an .mp3 extension is rejected.
                if ( !Path.GetExtension( SourceFileName ).Equals( ".mp3", StringComparison.OrdinalIgnoreCase ) )
                    throw new InvalidOperationException( "When MP3 encoding is disabled (the web audio bit rate is set to 0), the source file must be an MP3 file." );

                // The copy overwrites any existing target.
                System.IO.File.Copy( SourceFileName, TargetFileName, true );

                // Disposing the TagLib file after Save releases the target file.
                using ( file = TagLib.File.Create( TargetFileName ) ) {
                    file.Tag.Genres = new string[] { "Speech" };
                    file.Tag.Title = SermonInfo.Title;
                    file.Tag.Performers = new string[] { SermonInfo.Speaker };

                    if ( SermonInfo.Date != DateTime.MinValue )
                        file.Tag.Year = (uint)SermonInfo.Date.Year;

                    file.Tag.Comment = GetAugmentedDescription();

                    file.Save();
                }

                // Completion is reported before BeginEncode returns, and _mp3Process stays null,
                // so EndEncode only disposes.
                OnEncodingComplete();
            }
        }

        public override void EndEncode() {
            try {
                if ( _mp3Process == null )
                    return;

                // EndEncode called before lame exits is treated as cancellation, and Dispose in
                // the finally block then kills the process.
                if ( !_mp3Process.HasExited )
                    throw new InvalidOperationException( "Encoding canceled." );

                if ( _mp3Process.ExitCode != 0 )
                    throw new InvalidOperationException( string.Format( "MP3 encoding failed with exit code {0}.", _mp3Process.ExitCode ) );
            }
            finally {
                Dispose();
            }
        }

        /// <summary>
        /// Kills a still-running process before disposing it and clears the field, so a second call
        /// does nothing.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            if ( disposing && _mp3Process != null ) {
                if ( !_mp3Process.HasExited )
                    _mp3Process.Kill();

                _mp3Process.Dispose();
                _mp3Process = null;
            }

            base.Dispose( disposing );
        }

        /// <summary>
        /// Doubles backslashes that come before a quote and escapes the quote, so 'a\"b' becomes
        /// 'a\\\"b'; trailing backslashes are doubled too, so 'C:\x\' becomes 'C:\x\\' and leaves
        /// the closing quote the caller adds unescaped.
        /// </summary>
        private static string EscapeArgument( string value ) {
            if ( string.IsNullOrEmpty( value ) )
                return value;

            value = Regex.Replace( value, @"(\\*)""", @"$1$1\""" );
            return Regex.Replace( value, @"(\\+)$", @"$1$1" );
        }
    }
}
