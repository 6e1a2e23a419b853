/*
 * Shows a status window while the sermon field value lists are downloaded on a background thread,
 * then passes the downloaded text to a main form that is created once and kept in a static field.
 * RefreshEnums starts each read through an asynchronous delegate. OnReadEnumsComplete moves back
 * to the UI thread, drops results from any delegate that is no longer activeHandler, and then
 * either shows the main form or switches this window into an error state. Cancel and Edit Options
 * clear activeHandler so that a read still running is ignored when it ends, and Edit Options then
 * starts a new read.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Text;

namespace SermonsOnTheWeb.Publisher
{
	internal class ReadSermonEnumsForm : Form
	{	
		// **************************************************
		// 
		//  Module Level Declarations
		// 
		// **************************************************

		delegate string ReadEnumsHandler();

		// There's a single instance of this form
		private static ReadSermonEnumsForm InstanceObject;
		// The main form is created here. We need to remember this so that
		// we can show the Read Enums dialog as a child window later.
		static MainForm CreatedMainForm;

		/// <summary>
		/// Holds the wrapped failure from the last read; Show Errors displays its full text.
		/// </summary>
		Exception error;

		Size initialClientSize;

		private System.Windows.Forms.Label labelStatus;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonEditOptions;
		private System.Windows.Forms.Button showErrorsButton;

		// **************************************************
		// 
		//  Constrcutors
		// 
		// **************************************************

		/// <summary>
		/// Creates the singleton instance
		/// </summary>
		public static ReadSermonEnumsForm Instance
		{
			get
			{
				// The first access builds the form, and building it already starts a read.
				if (InstanceObject == null)
				{
					InstanceObject = new ReadSermonEnumsForm();
				}
				return InstanceObject;
			}
		}

		public ReadSermonEnumsForm()
		{
			InitializeComponent();
			initialClientSize = this.ClientSize;
			// Kept so that a retry can restore the original label and button text after an error
			// has replaced them.
			standardLabelText = labelStatus.Text;
			standardButtonText = buttonCancel.Text;

			this.RefreshEnums();
		}


		// **************************************************
		// 
		//  Methods
		// 
		// **************************************************

		public void RefreshEnums()
		{
			// Once a main form exists, this window reappears as its child, centered over it,
			// without Edit Options, since the error text then points to the main menu instead.
			if (CreatedMainForm != null)
			{
				this.Owner = CreatedMainForm;
				this.buttonEditOptions.Hide();
				this.CenterToParent();
			}

			labelStatus.Text = standardLabelText;
			buttonCancel.Text = standardButtonText;
			this.showErrorsButton.Hide();
			base.Show();

			activeHandler = new ReadEnumsHandler(this.ReadEnums);
			// The delegate itself is the async state, so the callback can check whether this read
			// is still the active one.
			activeHandler.BeginInvoke(new AsyncCallback(OnReadEnumsComplete), activeHandler);
		}

		private Uri sermonEnumsUri;

		private string ReadEnums()
		{
			// Cleared first, so that if AdminUri is invalid the error message shows an empty
			// address rather than one from an earlier read.
			sermonEnumsUri = null;

			string result;

			if (AppSettings.Instance.AdminUri == null)
			{
				throw new Exception("The Sermons Address (or Administration Address if specified) is not a valid web address.");
			}

			PublisherWebClient.Http.Credentials = AppSettings.Instance.AdminCredential;
			sermonEnumsUri = new Uri(AppSettings.Instance.AdminUri, "SermonEnums.php");
			byte[] dataArray = PublisherWebClient.Http.DownloadData(sermonEnumsUri);

			result = Encoding.UTF8.GetString(dataArray);

			return result;
		}

		private string standardLabelText;
		private string standardButtonText;

		private void OnReadEnumsComplete(IAsyncResult ar)
		{
			if (this.InvokeRequired)
			{
				// Re-posts this same IAsyncResult to the UI thread, where the second call passes
				// this check and continues.
				this.BeginInvoke(new AsyncCallback(OnReadEnumsComplete), new object[] { ar });
				return;
			}
			// ignore the result of a read that was cancelled or superseded
			if (!Object.ReferenceEquals(activeHandler, ar.AsyncState))
			{
				return;
			}

			bool createdNewMainForm = false;
			string result = null;
			try
			{
				// EndInvoke rethrows any exception from ReadEnums, which sends it into the catch
				// below.
				result = activeHandler.EndInvoke(ar);
				if (CreatedMainForm == null)
				{
					// Lets the catch dispose a main form created here if UpdateSermonEnums fails,
					// so the next attempt builds a new one.
					createdNewMainForm = true;
					CreatedMainForm = new MainForm();
					// when the application exit is requested, make sure the main form
					// is the one that is closed or the application might stay open
					CreatedMainForm.Closed += new EventHandler(OnApplicationExitRequested);
				}
				CreatedMainForm.UpdateSermonEnums(result);

				this.Hide();
				CreatedMainForm.Show();
			}
			catch (Exception ex)
			{
				if (createdNewMainForm)
				{
					CreatedMainForm.Dispose();
					CreatedMainForm = null;
				}

				this.error = new Exception(String.Format("Error getting field value lists from '{0}' with user name '{1}'.", sermonEnumsUri, AppSettings.Instance.AdminCredential.UserName), ex);

				// result is only set when the download succeeded and UpdateSermonEnums threw;
				// 65279 is U+FEFF, the byte-order mark.
				if (result != null && result.Length > 0 && result[0] == 65279)
				{
					this.error = new Exception("It appears that the PHP file contains a byte-order mark (BOM) and that BOMs are not supported by your web server. Verify that the software used to upload the PHP file is not adding a BOM.", ex);
				}

				string clickLocation;
				if (CreatedMainForm != null && CreatedMainForm.Visible)
				{
					clickLocation = "from the main menu, click Tools then Options";
					buttonCancel.Text = "&Close";
				}
				else
				{
					// With no visible main form, this window stands alone, so it is shown in the
					// taskbar.
					this.ShowInTaskbar = true;
					clickLocation = "click Edit Options";
					buttonCancel.Text = "E&xit";
				}
				this.showErrorsButton.Show();
				labelStatus.Text = String.Format(
					"Error accessing the sermon database.\n\nFor details click Show Errors. To enter a new location for the sermon database, {0}.",
					clickLocation);
			}
		}
		/// <summary>
		/// Hooked to the main form's Closed event, so closing the main form also closes this one.
		/// </summary>
		private void OnApplicationExitRequested(object sender, EventArgs e)
		{
			// if they were on the first form and they exit it, simply exit the entire application
			this.Close();
		}
		private void buttonCancel_Click(object sender, EventArgs e)
		{
			// Clearing the handler makes a read still in progress be ignored when it completes.
			this.activeHandler = null;
			if (CreatedMainForm != null && CreatedMainForm.Visible)
			{
				this.Hide();
			}
			else
			{
				this.Close();
			}
		}

		private void buttonEditOptions_Click(object sender, EventArgs e)
		{
			this.activeHandler = null;
			using (OptionsDialog optionsDialog = new OptionsDialog())
			{
				optionsDialog.ShowDialog();
			}

			this.RefreshEnums();
		}

		// **************************************************
		// 
		//  Standard code from here down.
		// 
		// **************************************************


		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReadSermonEnumsForm));
			this.labelStatus = new System.Windows.Forms.Label();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonEditOptions = new System.Windows.Forms.Button();
			this.showErrorsButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelStatus
			// 
			this.labelStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right))); 
			this.labelStatus.Location = new System.Drawing.Point(0, 0);
			this.labelStatus.Name = "labelStatus";
			this.labelStatus.Size = new System.Drawing.Size(344, 83);
			this.labelStatus.TabIndex = 0;
			this.labelStatus.Text = "Reading field value lists from the sermon database...";
			this.labelStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right))); 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(257, 95);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
		    // 
			// buttonEditOptions
			// 
			this.buttonEditOptions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right))); 

			this.buttonEditOptions.Location = new System.Drawing.Point(151, 95);
			this.buttonEditOptions.Name = "buttonEditOptions";
			this.buttonEditOptions.Size = new System.Drawing.Size(99, 23);
			this.buttonEditOptions.TabIndex = 1;
			this.buttonEditOptions.Text = "Edit &Options...";
			this.buttonEditOptions.UseVisualStyleBackColor = true;
			this.buttonEditOptions.Click += new System.EventHandler(this.buttonEditOptions_Click);
			// 
			// showErrorsButton
			// 
			this.showErrorsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))); 
			this.showErrorsButton.Location = new System.Drawing.Point(12, 95);
			this.showErrorsButton.Name = "showErrorsButton";
			this.showErrorsButton.Size = new System.Drawing.Size(94, 23);
			this.showErrorsButton.TabIndex = 3;
			this.showErrorsButton.Text = "Show &Errors";

			this.showErrorsButton.Click += new System.EventHandler(this.showErrorsButton_Click);
			// 
			// ReadSermonEnumsForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(344, 130);
			this.ControlBox = false;
			this.Controls.Add(this.showErrorsButton);
			this.Controls.Add(this.buttonEditOptions);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.labelStatus);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ReadSermonEnumsForm";
			this.ShowInTaskbar = false;
			this.Text = "Sermons on the Web Publisher";
			this.ResumeLayout(false);

		}
		#endregion

		private ReadSermonEnumsForm.ReadEnumsHandler activeHandler;
		private void showErrorsButton_Click(object sender, EventArgs e)
		{
			// error is set whenever this button is visible, because the button is only shown after
			// a failed read.
			using (ErrorViewer viewer = new ErrorViewer(this.error.ToString()))
			{
				viewer.ShowDialog();
			}
		}
	}
}
