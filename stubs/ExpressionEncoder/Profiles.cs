// Stand-in for the Microsoft Expression Encoder SDK that hands the real work to Debian's ffmpeg.
// Only the members the program calls are provided: the WMA audio profile types and the metadata names.

namespace Microsoft.Expression.Encoder.Profiles
{
	public enum AudioCodec
	{
		Wma
	}

	public class VariableQualityBitrate
	{
		public VariableQualityBitrate( int quality )
		{
			Quality = quality;
		}

		public int Quality { get; private set; }

		// ffmpeg's wmav2 encoder takes a bit rate, not a quality, so each quality maps to the
		// bit rate of the nearest entry in this table (quality, bits per second).
		private static readonly int[,] QualityToBitrate =
		{
			{ 10, 48000 },
			{ 25, 64000 },
			{ 50, 96000 },
			{ 75, 128000 },
			{ 90, 160000 },
			{ 98, 192000 },
		};

		public int ToBitsPerSecond()
		{
			int best = 0;
			for ( int i = 1; i < QualityToBitrate.GetLength( 0 ); i++ )
			{
				if ( System.Math.Abs( QualityToBitrate[i, 0] - Quality ) < System.Math.Abs( QualityToBitrate[best, 0] - Quality ) )
					best = i;
			}
			return QualityToBitrate[best, 1];
		}
	}

	public class WmaAudioProfile
	{
		public WmaAudioProfile()
		{
			Codec = AudioCodec.Wma;
			Bitrate = new VariableQualityBitrate( 90 );
			Channels = 2;
			SamplesPerSecond = 44100;
			BitsPerSample = 16;
		}

		public AudioCodec Codec { get; set; }
		public VariableQualityBitrate Bitrate { get; set; }
		public int Channels { get; set; }
		public int SamplesPerSecond { get; set; }
		public int BitsPerSample { get; set; }
	}

	public class WindowsMediaOutputFormat
	{
		public WmaAudioProfile AudioProfile { get; set; }
	}
}

namespace Microsoft.Expression.Encoder.Types
{
	public enum MetadataNames
	{
		Author,
		Title,
		Description,
		AlbumArtist,
		ContentDistributor,
		Genre,
		MediaClassPrimaryId,
		MediaClassSecondaryId,
		Provider,
		Language,
		ContentId,
		ContentGroupDescription,
		EncodedBy,
		Publisher,
		UniqueFileIdentifier,
		AlbumTitle,
		PromotionUrl,
		Year
	}
}
