using System;

namespace SermonsOnTheWebPublisher
{
	/// <summary>Defines the meta-information about a sermon.</summary>
	public class SermonInfo
	{
		/// <summary>Gets or sets the fully specified sermon title.</summary>
		/// <exception cref="ArgumentNullException">An attempt was made to set the property to a <see langword="null"/> value.</exception>
		public String Title
		{
			// Empty by default; null is rejected, so callers can use the value without null
			// checks.
			get { return _title; }
			set { _title = NonNullValue(value); }
		}
		
		/// <summary>Gets or sets the speaker ID.</summary>
		/// <exception cref="ArgumentNullException">An attempt was made to set the property to a <see langword="null"/> value.</exception>
		public String Speaker
		{
			get { return _speaker; }
			set { _speaker = NonNullValue(value); }
		}

		/// <summary>Gets or sets the biblical passage used in the sermon.</summary>
		/// <exception cref="ArgumentNullException">An attempt was made to set the property to a <see langword="null"/> value.</exception>
		public String ScriptureReference
		{
			get { return _scriptureReference; }
			set { _scriptureReference = NonNullValue(value); }
		}

		/// <summary>Gets or sets the series the sermon is a part of.</summary>
		/// <exception cref="ArgumentNullException">An attempt was made to set the property to a <see langword="null"/> value.</exception>
		public String Series
		{
			get { return _series; }
			set { _series = NonNullValue(value); }
		}
		
		/// <summary>Gets or sets a short description of the sermon.</summary>
		/// <exception cref="ArgumentNullException">An attempt was made to set the property to a <see langword="null"/> value.</exception>
		public String Description
		{
			get { return _description; }
			set { _description = NonNullValue(value); }
		}
		
		/// <summary>Gets or sets the sermon date and time.</summary>
		public DateTime Time
		{
			get { return _time; }
			set { _time = value; }
		}

		/// <summary>
		/// Backs every string setter so the properties never hold null.
		/// </summary>
		private static String NonNullValue(String value)
		{
			if(value == null) throw new ArgumentNullException("value");
			return value;
		}

		private String _title = String.Empty;
		private String _speaker = String.Empty;
		private String _scriptureReference = String.Empty;
		private String _series = String.Empty;
		private String _description = String.Empty;
		/// <summary>
		/// MinValue means no date; the MP3 encoder then leaves out the year tag.
		/// </summary>
		private DateTime _time = DateTime.MinValue;
	}
}
