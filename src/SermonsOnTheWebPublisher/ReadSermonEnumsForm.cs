/*
 * Downloads the sermon field values from the admin site in the background while this dialog shows
 * a status message, then hands the text to the main form. RefreshEnums shows the dialog and starts
 * ReadEnums on a delegate thread, and OnReadEnumsComplete takes the result back onto the UI
 * thread. The main form is created only on the first successful read and is kept in a static field
 * shared with the singleton dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Text;
using System.Windows.Forms;

namespace SermonsOnTheWebPublisher
{
	/// <summary>Dialog during reading of the enumerations.</summary>
	public class ReadSermonEnumsForm : Form
	{
		/// <summary>Returns a singleton instance of this form.</summary>
		public static ReadSermonEnumsForm Instance
		{
			get
			{
				if(InstanceObject == null)
					InstanceObject = new ReadSermonEnumsForm();
				return InstanceObject;
			}
		}

		/// <summary>Creates a new <see cref="ReadSermonEnumsForm"/> instance.</summary>
		public ReadSermonEnumsForm()
		{
			InitializeComponent();
			// Keeps the designer texts so RefreshEnums can restore them after an error message has
			// replaced them.
			standardLabelText = labelStatus.Text;
			standardButtonText = buttonCancel.Text;
			RefreshEnums();
		}

		/// <summary>Starts the reading of the enumerations.</summary>
		public void RefreshEnums()
		{
			if(CreatedMainForm != null)
			{
				Owner = CreatedMainForm;
				CenterToParent();
			}
			labelStatus.Text = standardLabelText;
			buttonCancel.Text = standardButtonText;
			Show();
			// A new delegate each call gives every read its own identity, which
			// OnReadEnumsComplete compares against.
			activeHandler = new ReadEnumsHandler(ReadEnums);
			activeHandler.BeginInvoke(new AsyncCallback(OnReadEnumsComplete), activeHandler);
		}

		/// <summary>Releases any resources used.</summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null) components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.labelStatus = new System.Windows.Forms.Label();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// labelStatus
			//
			this.labelStatus.Anchor = (((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
			this.labelStatus.Location = new System.Drawing.Point(0, 0);
			this.labelStatus.Name = "labelStatus";
			this.labelStatus.Size = new System.Drawing.Size(344, 42);
			this.labelStatus.TabIndex = 0;
			this.labelStatus.Text = "Reading available field values from the database...";
			this.labelStatus.TextAlign = ContentAlignment.MiddleCenter;
			//
			// buttonCancel
			//
			this.buttonCancel.Anchor = (((AnchorStyles.Bottom | AnchorStyles.Left)));
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(141, 68);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(63, 20);
			this.buttonCancel.TabIndex = 1;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
			//
			// ReadSermonEnumsForm
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(344, 97);
			this.ControlBox = false;
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.labelStatus);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ReadSermonEnumsForm";
			this.ShowInTaskbar = false;
			this.Text = "Sermon Upload";
			this.ResumeLayout(false);
		}

		private String ReadEnums()
		{
			using(WebClient wc = new WebClient())
			{
				wc.Credentials = DerivedSettings.AdminCredential;
				Uri enumsUri = new Uri(DerivedSettings.AdminUri, "SermonEnums.php");
				return new UTF8Encoding().GetString(wc.DownloadData(enumsUri));
			}
		}

		private void OnReadEnumsComplete(IAsyncResult ar)
		{
			if(InvokeRequired)
			{
				BeginInvoke(new AsyncCallback(OnReadEnumsComplete), ar);
				return;
			}
			// A read that was cancelled or superseded carries a delegate other than activeHandler
			// and is dropped, so only the latest read reaches the main form.
			if(activeHandler != ar.AsyncState) return;
			String xml;
			try
			{
				xml = activeHandler.EndInvoke(ar);
				if(CreatedMainForm == null)
				{
					CreatedMainForm = new MainForm();
					// Closing the main form closes this dialog as well.
					CreatedMainForm.Closed += new EventHandler(OnApplicationExitRequested);
				}
				CreatedMainForm.UpdateSermonEnums(xml);
				Hide();
				CreatedMainForm.Show();
			}
			catch(Exception ex)
			{
				labelStatus.Text = ex.Message;
				// With no main form yet, nothing else is open, so the button exits.
				buttonCancel.Text = CreatedMainForm == null ? "E&xit" : "&Close";
			}
		}

		private void OnApplicationExitRequested(Object sender, EventArgs e)
		{
			Close();
		}
		
		private void buttonCancel_Click(Object sender, EventArgs e)
		{
			// Clearing the handler first makes a read still in progress be ignored when it
			// returns.
			activeHandler = null;
			if(CreatedMainForm != null)
			{
				Hide();
				return;
			}
			Close();
		}

		private delegate String ReadEnumsHandler();

		private Label labelStatus;
		private System.Windows.Forms.Button buttonCancel;
		private System.ComponentModel.Container components;
		private ReadEnumsHandler activeHandler;
		private String standardLabelText, standardButtonText;

		private static MainForm CreatedMainForm;
		private static ReadSermonEnumsForm InstanceObject;
	}
}
