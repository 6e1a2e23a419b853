using System;
using System.Windows.Forms;

namespace SermonsOnTheWeb.Publisher
{
	/// <summary>
	/// A grid column whose cells hold DateTime values, or null for no date, and edit them with a
	/// date picker.
	/// </summary>
	public class CalendarColumn : DataGridViewColumn
	{
		public CalendarColumn() : base(new CalendarCell())
		{
		}
	}

	public class CalendarCell : DataGridViewTextBoxCell
	{
		public CalendarCell()
		{
			// Short date, as the single-sermon date picker shows it.
			Style.Format = "d";
		}

		public override Type EditType { get { return typeof(CalendarEditingControl); } }
		public override Type ValueType { get { return typeof(DateTime); } }
		public override object DefaultNewRowValue { get { return null; } }

		public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
		{
			base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
			// An empty cell starts the picker at today. Where the host installs its own text box
			// instead (Mono), the date is typed there.
			object value = GetValue(rowIndex);
			CalendarEditingControl picker = DataGridView.EditingControl as CalendarEditingControl;
			if (picker != null)
				picker.Value = value is DateTime ? (DateTime)value : DateTime.Today;
		}
	}

	/// <summary>The date picker that edits a CalendarCell.</summary>
	public class CalendarEditingControl : DateTimePicker, IDataGridViewEditingControl
	{
		public CalendarEditingControl()
		{
			Format = DateTimePickerFormat.Short;
		}

		public DataGridView EditingControlDataGridView { get; set; }
		public int EditingControlRowIndex { get; set; }
		public bool EditingControlValueChanged { get; set; }
		public Cursor EditingPanelCursor { get { return Cursor; } }
		public bool RepositionEditingControlOnValueChange { get { return false; } }

		public object EditingControlFormattedValue
		{
			get { return Value.ToShortDateString(); }
			set
			{
				DateTime date;
				if (value is string && DateTime.TryParse((string)value, out date))
					Value = date;
			}
		}

		public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
		{
			return EditingControlFormattedValue;
		}

		public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
		{
			Font = dataGridViewCellStyle.Font;
		}

		public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
		{
			// The picker keeps the keys that move between and change its date parts.
			switch (keyData & Keys.KeyCode)
			{
			case Keys.Left:
			case Keys.Right:
			case Keys.Up:
			case Keys.Down:
			case Keys.Home:
			case Keys.End:
				return true;
			default:
				return !dataGridViewWantsInputKey;
			}
		}

		public void PrepareEditingControlForEdit(bool selectAll)
		{
		}

		protected override void OnValueChanged(EventArgs eventargs)
		{
			// Tells the grid that the cell has a new value to commit.
			EditingControlValueChanged = true;
			if (EditingControlDataGridView != null)
				EditingControlDataGridView.NotifyCurrentCellDirty(true);
			base.OnValueChanged(eventargs);
		}
	}
}
