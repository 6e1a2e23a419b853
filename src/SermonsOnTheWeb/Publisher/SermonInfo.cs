/*
 * Carries one sermon's details through publishing: its source file, the entered text fields and
 * date, numeric ids for the speaker, series and service type, and the encoded output file names.
 * It holds data only.
 */
using System;

namespace SermonsOnTheWeb.Publisher
{
	public class SermonInfo
	{
		public string SourceFileName { get; set; }
		public string Title { get; set; }
		public string Speaker { get; set; }
		public string ScriptureReference { get; set; }
		public string Series { get; set; }
		public string ServiceType { get; set; }
		public int ServiceNumber { get; set; }
		public string Description { get; set; }
		public DateTime Date { get; set; }

		public int SpeakerId { get; set; }
		public int SeriesId { get; set; }
		public int ServiceTypeId { get; set; }

		public string EncodedFileBaseName { get; set; }
		public string EncodedFileName { get; set; }
	}
}
