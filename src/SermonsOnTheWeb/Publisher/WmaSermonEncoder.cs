/*
 * Encodes the source audio to WMA with Expression Encoder. A variable-quality profile at 44.1 kHz,
 * 16-bit stereo is wrapped in an output format and attached to a media item, which also receives
 * metadata from the sermon and the settings. A job built around that item writes to the target's
 * folder and file name and forwards progress scaled to 0 to 1 through OnProgressChanged.
 * OnEncodingComplete is called once Encode returns.
 */
using System;
using System.Globalization;
using System.IO;
using Microsoft.Expression.Encoder;
using Microsoft.Expression.Encoder.Profiles;
using Microsoft.Expression.Encoder.Types;

namespace SermonsOnTheWeb.Publisher {
    public class WmaSermonEncoder : SermonEncoder {
        public override void BeginEncode( SimpleAsyncCallback callback, object state ) {
            // The base call runs before the job is built, so callback and state are stored before
            // progress or completion is reported.
            base.BeginEncode( callback, state );

            WmaAudioProfile audioProfile;
            WindowsMediaOutputFormat outputFormat;
            MediaItem mediaItem;
            MetadataCollection metadata;
            Microsoft.Expression.Encoder.Job job;

            #region Audio Profile

            audioProfile = new WmaAudioProfile();
            audioProfile.Codec = AudioCodec.Wma;
            // The quality comes from the archive setting whatever the Destination is.
            audioProfile.Bitrate = new VariableQualityBitrate( AppSettings.Instance.ArchiveAudioQuality );
            audioProfile.Channels = 2;
            audioProfile.SamplesPerSecond = 44100;
            audioProfile.BitsPerSample = 16;

            #endregion

            #region Output Format

            outputFormat = new WindowsMediaOutputFormat();
            outputFormat.AudioProfile = audioProfile;

            #endregion

            #region Encoding Job Media Items

            mediaItem = new MediaItem( SourceFileName );
            mediaItem.OutputFormat = outputFormat;

            #endregion

            #region Metadata

            // select the attributes that are supported and can be displayed in Windows Explorer
            metadata = mediaItem.Metadata;
            metadata[MetadataNames.Author] = SermonInfo.Speaker;
            metadata[MetadataNames.Title] = SermonInfo.Title;
            metadata[MetadataNames.Description] = GetAugmentedDescription();
            // The chained assignment writes the church name to both AlbumArtist and
            // ContentDistributor.
            metadata[MetadataNames.AlbumArtist] = metadata[MetadataNames.ContentDistributor] = AppSettings.Instance.ChurchName;

            metadata[MetadataNames.Genre] = "Speech";
            metadata[MetadataNames.MediaClassPrimaryId] = "01CD0F29-DA4E-4157-897B-6275D50C4F11";
            metadata[MetadataNames.MediaClassSecondaryId] = "3A172A13-2BD9-4831-835B-114F6A95943F";
            metadata[MetadataNames.Provider] = AppSettings.Instance.ChurchName;

            metadata[MetadataNames.Language] = "en-us";
            // A new Guid for each file, so the ContentId tells the files apart.
            metadata[MetadataNames.ContentId] = Guid.NewGuid().ToString();

            // Series is written only when it is non-empty.
            if ( SermonInfo.Series.Length > 0 )
                metadata[MetadataNames.ContentGroupDescription] = SermonInfo.Series;

            metadata[MetadataNames.EncodedBy] = AppSettings.Instance.ChurchName;
            metadata[MetadataNames.Publisher] = AppSettings.Instance.ChurchName;
            // Joins church, UTC file time, speaker and title with semicolons; string.Join treats
            // the null used for an unknown date as empty, giving 'Church;;Speaker;Title'.
            metadata[MetadataNames.UniqueFileIdentifier] = string.Join( ";", new[] { AppSettings.Instance.ChurchName, ( SermonInfo.Date != DateTime.MinValue ? SermonInfo.Date.ToFileTimeUtc().ToString() : null ), SermonInfo.Speaker, SermonInfo.Title } );

            metadata[MetadataNames.AlbumTitle] = "Messages from " + AppSettings.Instance.ChurchName;
            metadata[MetadataNames.PromotionUrl] = AppSettings.Instance.SermonsAddress;

            // The year uses the invariant culture so its digits don't depend on the machine's
            // locale.
            if ( SermonInfo.Date != DateTime.MinValue )
                metadata[MetadataNames.Year] = SermonInfo.Date.Year.ToString( CultureInfo.InvariantCulture );

            #endregion

            #region Encoding Job

            job = new Microsoft.Expression.Encoder.Job();
            job.MediaItems.Add( mediaItem );
            // With no subfolder, the output lands exactly at TargetFileName's directory and name.
            job.CreateSubfolder = false;
            job.OutputDirectory = Path.GetDirectoryName( TargetFileName );
            job.DefaultMediaOutputFileName = Path.GetFileName( TargetFileName );
            // Progress is scaled by pass: on pass 1 of 2 at 50 percent this reports 0.25, and on
            // pass 2 of 2 at 50 percent 0.75, so the value ranges 0 to 1 rather than 0 to 100.
            job.EncodeProgress += ( sender, e ) => OnProgressChanged( ( e.CurrentPass - 1 + e.Progress / 100.0D ) / e.TotalPasses );

            job.Encode();

            #endregion

            // Completion is reported only after Encode returns.
            OnEncodingComplete();
        }
    }
}
