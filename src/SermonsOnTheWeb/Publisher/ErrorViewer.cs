using System;
using System.Drawing;
using System.Windows.Forms;

namespace SermonsOnTheWeb.Publisher
{
	/// <summary>Shows error text, read-only and scrollable.</summary>
	public class ErrorViewer : Form
	{
		public ErrorViewer(string text)
		{
			TextBox textBox = new TextBox();
			textBox.Multiline = true;
			textBox.ReadOnly = true;
			textBox.ScrollBars = ScrollBars.Both;
			textBox.WordWrap = false;
			textBox.Dock = DockStyle.Fill;
			// Task errors use \n alone, which a text box shows on one line.
			textBox.Text = text.Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
			Button closeButton = new Button();
			closeButton.Text = "&Close";
			closeButton.DialogResult = DialogResult.Cancel;
			closeButton.Dock = DockStyle.Bottom;
			Controls.Add(textBox);
			Controls.Add(closeButton);
			CancelButton = closeButton;
			ClientSize = new Size(600, 400);
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Errors";
		}
	}
}
