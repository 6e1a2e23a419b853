/*
 * Holds the speaker, series and service-type lists as a typed DataSet built in code, with one
 * table of each kind added to Tables under its own name. Each table derives from EnumDataTable,
 * which gives it an integer primary key Id followed by string columns in the order its constructor
 * lists them. Each table also makes rows of its matching row class through NewRowFromBuilder, so
 * AddRow and FindById can cast to that class. The row classes read columns by name, so those names
 * must match the ones the tables create.
 */
using System;
using System.Data;

namespace SermonsOnTheWeb.Publisher
{
	/// <summary>
	/// The field value lists read from the sermon database: speakers, series and service types,
	/// each keyed by Id. The element names match the XML that SermonEnums.php returns.
	/// </summary>
	public class SermonEnums : DataSet
	{
		public SermonEnums()
		{
			DataSetName = "SermonEnums";
			Tables.Add(Speakers = new SpeakersDataTable());
			Tables.Add(Series = new SeriesDataTable());
			Tables.Add(ServiceTypes = new ServiceTypesDataTable());
		}

		public SpeakersDataTable Speakers { get; private set; }
		public SeriesDataTable Series { get; private set; }
		public ServiceTypesDataTable ServiceTypes { get; private set; }

		/// <summary>
		/// A table whose first column is the integer key Id, followed by string columns.
		/// </summary>
		public abstract class EnumDataTable<TRow> : TypedTableBase<TRow> where TRow : DataRow
		{
			protected EnumDataTable(string tableName, params string[] stringColumnNames)
			{
				TableName = tableName;
				// Columns.Add returns the new column, so the key is set in the same step that
				// makes Id, and Id comes first.
				PrimaryKey = new[] { Columns.Add("Id", typeof(int)) };
				foreach (string columnName in stringColumnNames)
					Columns.Add(columnName, typeof(string));
			}

			/// <summary>
			/// Values fill the columns by position, Id first; an Id already present breaks the
			/// primary key, and Rows.Add throws.
			/// </summary>
			protected TRow AddRow(params object[] values)
			{
				return (TRow)Rows.Add(values);
			}

			public TRow FindById(int id)
			{
				// Rows.Find searches on the primary key and gives null when no row has that Id.
				return (TRow)Rows.Find(id);
			}

			protected override Type GetRowType()
			{
				return typeof(TRow);
			}
		}

		public class SpeakersDataTable : EnumDataTable<SpeakersRow>
		{
			public SpeakersDataTable() : base("Speakers", "FirstName", "LastName", "Description") { }

			public DataColumn FirstNameColumn { get { return Columns["FirstName"]; } }
			public DataColumn LastNameColumn { get { return Columns["LastName"]; } }

			public SpeakersRow AddSpeakersRow(int id, string firstName, string lastName, string description)
			{
				return AddRow(id, firstName, lastName, description);
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new SpeakersRow(builder);
			}
		}

		public class SeriesDataTable : EnumDataTable<SeriesRow>
		{
			public SeriesDataTable() : base("Series", "Title") { }

			public SeriesRow AddSeriesRow(int id, string title)
			{
				return AddRow(id, title);
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new SeriesRow(builder);
			}
		}

		public class ServiceTypesDataTable : EnumDataTable<ServiceTypesRow>
		{
			public ServiceTypesDataTable() : base("ServiceTypes", "Name", "Abbreviation", "Description") { }

			public DataColumn NameColumn { get { return Columns["Name"]; } }

			public ServiceTypesRow AddServiceTypesRow(int id, string name, string abbreviation, string description)
			{
				return AddRow(id, name, abbreviation, description);
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new ServiceTypesRow(builder);
			}
		}

		public class SpeakersRow : DataRow
		{
			internal SpeakersRow(DataRowBuilder builder) : base(builder) { }

			public int Id { get { return (int)this["Id"]; } }
			/// <summary>
			/// A DBNull in the column makes this cast throw, since DBNull is not a string.
			/// </summary>
			public string FirstName { get { return (string)this["FirstName"]; } }
			public string LastName { get { return (string)this["LastName"]; } }
		}

		public class SeriesRow : DataRow
		{
			internal SeriesRow(DataRowBuilder builder) : base(builder) { }

			public string Title { get { return (string)this["Title"]; } }
		}

		public class ServiceTypesRow : DataRow
		{
			internal ServiceTypesRow(DataRowBuilder builder) : base(builder) { }

			public string Name { get { return (string)this["Name"]; } }
			public string Abbreviation { get { return (string)this["Abbreviation"]; } }
		}
	}
}
