using System;
using System.Drawing;
using System.Windows.Forms;

namespace SermonsOnTheWeb.Publisher
{
	/// <summary>
	/// Edits a copy of the settings. OK makes the copy the settings and saves them; Cancel leaves
	/// the settings as they were.
	/// </summary>
	public class OptionsDialog : Form
	{
		private readonly AppSettings settings = (AppSettings)AppSettings.Instance.Clone();
		private readonly PropertyGrid propertyGrid = new PropertyGrid();

		public OptionsDialog()
		{
			// Set before the anchored controls are added, so that they keep their places.
			ClientSize = new Size(504, 472);
			propertyGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			propertyGrid.Bounds = new Rectangle(12, 12, 480, 416);
			propertyGrid.PropertySort = PropertySort.Categorized;
			propertyGrid.ToolbarVisible = false;
			propertyGrid.SelectedObject = settings;
			// A changed value can show or hide other rows, which the grid reads again on refresh.
			propertyGrid.PropertyValueChanged += (sender, e) => propertyGrid.Refresh();
			Button okButton = new Button();
			okButton.Text = "OK";
			okButton.DialogResult = DialogResult.OK;
			okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			okButton.Location = new Point(336, 437);
			okButton.Click += okButton_Click;
			Button cancelButton = new Button();
			cancelButton.Text = "Cancel";
			cancelButton.DialogResult = DialogResult.Cancel;
			cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			cancelButton.Location = new Point(417, 437);
			Controls.Add(propertyGrid);
			Controls.Add(okButton);
			Controls.Add(cancelButton);
			AcceptButton = okButton;
			CancelButton = cancelButton;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Options";
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			AppSettings.Instance = settings;
			settings.Save();
		}
	}
}
