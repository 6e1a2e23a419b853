/*
 * Names where an encoded audio file goes and which format it is encoded in.
 */
namespace SermonsOnTheWeb.Publisher
{
	public enum AudioFileDestination
	{
		Web = 0,
		Archive = 1
	}

	public enum AudioFormat
	{
		None = 0,
		WMA = 1,
		MP3 = 2
	}
}
