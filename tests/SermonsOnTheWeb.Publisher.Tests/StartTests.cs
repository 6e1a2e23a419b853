/*
 * Drives the start-up window through the message loop. Each test sets the settings and takes
 * ReadSermonEnumsForm.Instance, which starts reading the field value lists. It then pumps until
 * either the error button shows or MainForm opens. TearDown disposes the main form that the read
 * form created and clears both static fields of ReadSermonEnumsForm, so the next test starts
 * without them. The tests run one at a time on an STA thread, as the assembly attributes require.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NUnit.Framework;

namespace SermonsOnTheWeb.Publisher.Tests
{
	/// <summary>The start: the reading window, and the main window it opens.</summary>
	public class StartTests
	{
		private ReadSermonEnumsForm readForm;

		[TearDown]
		public void CloseForms()
		{
			// Passing a Type makes Get read a static field.
			MainForm mainForm = TestSupport.Get<MainForm>(typeof(ReadSermonEnumsForm), "CreatedMainForm");
			if (mainForm != null)
				mainForm.Dispose();
			TestSupport.Set(typeof(ReadSermonEnumsForm), "CreatedMainForm", null);
			TestSupport.Set(typeof(ReadSermonEnumsForm), "InstanceObject", null);
			readForm.Dispose();
		}

		/// <summary>
		/// Reads a private control by its field name.
		/// </summary>
		private string Status { get { return TestSupport.Get<Label>(readForm, "labelStatus").Text; } }
		private Button ShowErrorsButton { get { return TestSupport.Get<Button>(readForm, "showErrorsButton"); } }

		[Test]
		public void UnreachableSiteShowsTheErrorAndEditOptionsReadsAgain()
		{
			// Nothing listens on the fresh port, so the read fails.
			TestSupport.UseSettings(s => s.SermonsAddress = "http://127.0.0.1:" + TestSupport.FreePort() + "/Sermons/");
			readForm = ReadSermonEnumsForm.Instance;
			// Pumping lets the read finish and the form show its error state.
			TestSupport.PumpUntil(() => ShowErrorsButton.Visible);
			StringAssert.StartsWith("Error accessing the sermon database.", Status);
			// In the error state, Cancel becomes Exit.
			Assert.That(TestSupport.Get<Button>(readForm, "buttonCancel").Text, Is.EqualTo("E&xit"));

			string errors = null;
			// The timer fires inside the viewer's modal loop, copies the error text and cancels,
			// so PerformClick returns.
			TestSupport.WhenShown("ErrorViewer", viewer => { errors = viewer.Controls.OfType<TextBox>().Single().Text; viewer.DialogResult = DialogResult.Cancel; });
			ShowErrorsButton.PerformClick();
			// With default settings, the address read is AdminUri plus SermonEnums.php.
			StringAssert.Contains("Error getting field value lists from '" + AppSettings.Instance.AdminUri + "SermonEnums.php'", errors);
			StringAssert.Contains("System.Net.WebException", errors);

			bool optionsShown = false;
			TestSupport.WhenShown("OptionsDialog", options => { optionsShown = true; options.Controls.OfType<Button>().Single(b => b.Text == "Cancel").PerformClick(); });
			TestSupport.Get<Button>(readForm, "buttonEditOptions").PerformClick();
			Assert.That(optionsShown, Is.True);
			// Even a cancelled options dialog starts a new read.
			Assert.That(Status, Is.EqualTo("Reading field value lists from the sermon database..."));
			TestSupport.PumpUntil(() => ShowErrorsButton.Visible);

			TestSupport.Get<Button>(readForm, "buttonCancel").PerformClick();
			// Exit disposes the read form.
			Assert.That(readForm.IsDisposed, Is.True);
		}

		[Test]
		public void StandInSiteOpensTheMainWindowWithTheFieldValueLists()
		{
			using (SiteStandIn site = new SiteStandIn())
			{
				site.UseSettings();
				readForm = ReadSermonEnumsForm.Instance;
				TestSupport.PumpUntil(() => TestSupport.OpenForm("MainForm") != null);
				Form mainForm = TestSupport.OpenForm("MainForm");
				// The read form is hidden, not closed, once the main form opens.
				Assert.That(readForm.Visible, Is.False);
				ComboBox speakers = TestSupport.Get<ComboBox>(mainForm, "speakerComboBox");
				Assert.That(speakers.Items.Cast<object>().Select(speakers.GetItemText),
					Is.EqualTo(new[] { "", "Adams, Mary", "Brown, Peter", "Clark, Anna", "Smith, John" }));
				ComboBox series = TestSupport.Get<ComboBox>(mainForm, "seriesComboBox");
				Assert.That(series.Items.Cast<object>().Select(series.GetItemText), Is.EqualTo(new[] { "", "Romans", "Psalms", "Advent" }));
				ComboBox serviceTypes = TestSupport.Get<ComboBox>(mainForm, "serviceTypeComboBox");
				Assert.That(serviceTypes.Items.Cast<object>().Select(serviceTypes.GetItemText),
					Is.EqualTo(new[] { "", "Sunday Morning", "Sunday Evening", "Wednesday Bible Study" }));
			}
		}

		[Test]
		public void WrongPasswordEndsInTheErrorWithThe401()
		{
			using (SiteStandIn site = new SiteStandIn())
			{
				site.UseSettings(s => s.AdminPassword = "wrong");
				readForm = ReadSermonEnumsForm.Instance;
				TestSupport.PumpUntil(() => ShowErrorsButton.Visible);
				// The private field error holds the exception from the failed read.
				StringAssert.Contains("(401) Unauthorized", TestSupport.Get<Exception>(readForm, "error").ToString());
			}
		}

		[Test]
		public void RefreshReadsASpeakerAddedToTheSite()
		{
			using (SiteStandIn site = new SiteStandIn())
			{
				site.UseSettings();
				readForm = ReadSermonEnumsForm.Instance;
				TestSupport.PumpUntil(() => TestSupport.OpenForm("MainForm") != null);
				Form mainForm = TestSupport.OpenForm("MainForm");
				// Adds speaker 5 to the site's data file after the main window already holds the
				// old lists.
				File.WriteAllText(site.DataFile, site.EnumsXml.Replace("</SermonEnums>",
					"<Speakers><Id>5</Id><FirstName>Zoe</FirstName><LastName>Young</LastName><Description>Guest</Description></Speakers></SermonEnums>"));
				TestSupport.Get<MenuItem>(mainForm, "refreshEnumsMenuItem").PerformClick();
				ComboBox speakers = TestSupport.Get<ComboBox>(mainForm, "speakerComboBox");
				// The refresh does not finish at once, so pumping waits for the new name to
				// appear.
				TestSupport.PumpUntil(() => speakers.Items.Cast<object>().Select(speakers.GetItemText).Contains("Young, Zoe"));
			}
		}
	}
}
