using System;
using System.Windows.Forms;

namespace SermonsOnTheWeb.Publisher
{
	/// <summary>Specialized numeric up/down control for changing the service.</summary>
	public class ServiceNumberUpDown : NumericUpDown
	{
		/// <summary>Creates a new <see cref="ServiceNumberUpDown"/> instance.</summary>
		public ServiceNumberUpDown()
		{
			InitializeComponent();
		}

		/// <summary>Disposes of the resources used.</summary>
		protected override void Dispose(Boolean disposing)
		{
			if(disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>Overridden to not display 0.</summary>
		protected override void UpdateEditText()
		{
			// Zero is shown as an empty box, so the value 0 means no service is chosen.
			if(this.Value == 0)
			{
				// Set before changing Text so the control does not try to parse the empty text
				// back into a value.
				ChangingText = true;
				Text = String.Empty;
			}
			else
				base.UpdateEditText();
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		private System.ComponentModel.Container components;
	}
}
