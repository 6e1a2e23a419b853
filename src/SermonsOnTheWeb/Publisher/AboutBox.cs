using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace SermonsOnTheWeb.Publisher
{
	/// <summary>Shows the product name, version and copyright of the program's assembly.</summary>
	public class AboutBox : Form
	{
		public AboutBox()
		{
			Assembly assembly = Assembly.GetExecutingAssembly();
			AssemblyCopyrightAttribute copyright = (AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyCopyrightAttribute));
			Label label = new Label();
			label.Dock = DockStyle.Fill;
			label.TextAlign = ContentAlignment.MiddleCenter;
			label.Text = string.Format("{0}\nVersion {1}\n{2}", Application.ProductName, assembly.GetName().Version,
				copyright == null ? string.Empty : copyright.Copyright);
			Button okButton = new Button();
			okButton.Text = "OK";
			okButton.DialogResult = DialogResult.OK;
			okButton.Dock = DockStyle.Bottom;
			// Docking lays out controls from the end of the collection first, so the button added
			// last takes the bottom strip and the label fills the rest.
			Controls.Add(label);
			Controls.Add(okButton);
			// One button is both accept and cancel, so Enter and Escape each close the dialog with
			// DialogResult.OK.
			AcceptButton = CancelButton = okButton;
			ClientSize = new Size(300, 130);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "About " + Application.ProductName;
		}
	}
}
