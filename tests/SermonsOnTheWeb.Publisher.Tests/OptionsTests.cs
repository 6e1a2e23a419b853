/*
 * Tests the options dialog, AppSettings and the registry-backed Settings. WithOptions registers a
 * handler for the dialog and then shows it modally; the handler works on the PropertyGrid and
 * presses OK or Cancel, which ends ShowDialog. Change sets a property through its descriptor and
 * then raises the grid's value-changed event, so the dialog responds as it would to an edit made
 * in the grid. The checks cover rows that follow the audio format, saving without plain passwords,
 * a new read of the field value lists after an address change, saved field defaults, and fallback
 * of the upload credentials.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using NUnit.Framework;
using SermonsOnTheWeb.Publisher.Properties;

namespace SermonsOnTheWeb.Publisher.Tests
{
	/// <summary>The options dialog, the settings file and the saved field defaults.</summary>
	public class OptionsTests
	{
		/// <summary>
		/// The options file that OK writes; one test reads it directly to see what was saved.
		/// </summary>
		private static readonly string SettingsFile = Path.Combine(
			Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Sermons on the Web\Options.xml");

		/// <summary>Shows the options dialog, lets the action work on its grid, then presses the button.</summary>
		private static void WithOptions(Action<PropertyGrid> action, string button)
		{
			// The handler has to be registered before ShowDialog, which blocks until the button
			// click closes the dialog.
			TestSupport.WhenShown("OptionsDialog", dialog =>
			{
				// Single fails at once if the dialog ever holds more or fewer than one grid.
				action(dialog.Controls.OfType<PropertyGrid>().Single());
				dialog.Controls.OfType<Button>().Single(b => b.Text == button).PerformClick();
			});
			new OptionsDialog().ShowDialog();
		}

		private static string[] Rows(PropertyGrid grid, string category)
		{
			// The grid gives no direct root, so the loop walks up the parents from the selected
			// row.
			GridItem root = grid.SelectedGridItem;
			while (root.Parent != null)
				root = root.Parent;
			// Only the rows the grid shows at the moment are returned, which is how hidden rows
			// are seen to go.
			return root.GridItems.Cast<GridItem>().Single(c => c.Label == category).GridItems.Cast<GridItem>().Select(i => i.Label).ToArray();
		}

		private static void Change(PropertyGrid grid, string property, object value)
		{
			AppSettings settings = (AppSettings)grid.SelectedObject;
			// The descriptor is taken from the settings object itself, and the value is set on it
			// directly rather than typed into the grid.
			PropertyDescriptor descriptor = TypeDescriptor.GetProperties(settings, true)[property];
			object old = descriptor.GetValue(settings);
			descriptor.SetValue(settings, value);
			// Raising the event with the old value runs the dialog's change handling, such as
			// showing or hiding rows, as after a user edit.
			TestSupport.Call(grid, "OnPropertyValueChanged", new PropertyValueChangedEventArgs(grid.SelectedGridItem, old));
		}

		[Test]
		public void TheDialogShowsTheCategoriesInOrderAndRowsComeAndGoWithTheValues()
		{
			TestSupport.UseSettings();
			string[] categories = null, archive = null, archiveWma = null, archiveMp3 = null, archiveMp3AtZero = null, web = null;
			string selected = null;
			WithOptions(grid =>
			{
				selected = grid.SelectedGridItem.Label;
				// The selected row is "Church Name"; its parent is the category and that
				// category's parent is the root.
				GridItem root = grid.SelectedGridItem.Parent.Parent;
				categories = root.GridItems.Cast<GridItem>().Select(c => c.Label).ToArray();
				// Traced through the asserts: None shows only the format row; WMA adds folder and
				// quality; MP3 adds folder, bit rate and frequency; an archive bit rate of 0 hides
				// the frequency; a web bit rate of 0 leaves only the folder and bit rate.
				archive = Rows(grid, "5 - Archive audio");
				Change(grid, "ArchiveAudioFormat", AudioFormat.WMA);
				archiveWma = Rows(grid, "5 - Archive audio");
				Change(grid, "ArchiveAudioFormat", AudioFormat.MP3);
				archiveMp3 = Rows(grid, "5 - Archive audio");
				Change(grid, "ArchiveAudioBitRate", 0);
				archiveMp3AtZero = Rows(grid, "5 - Archive audio");
				Change(grid, "WebAudioBitRate", 0);
				web = Rows(grid, "4 - Web audio");
			}, "Cancel");
			Assert.That(selected, Is.EqualTo("Church Name"));
			Assert.That(categories, Is.EqualTo(new[] { "1 - Organization", "2 - Web site (required)", "3 - Web site (optional)", "4 - Web audio", "5 - Archive audio", "6 - Warnings" }));
			Assert.That(archive, Is.EquivalentTo(new[] { "Archive Audio Format" }));
			Assert.That(archiveWma, Is.EquivalentTo(new[] { "Archive Folder", "Archive Audio Format", "Archive Audio Quality" }));
			Assert.That(archiveMp3, Is.EquivalentTo(new[] { "Archive Folder", "Archive Audio Format", "Archive Audio Bit Rate", "Archive Audio Frequency" }));
			Assert.That(archiveMp3AtZero, Is.EquivalentTo(new[] { "Archive Folder", "Archive Audio Format", "Archive Audio Bit Rate" }));
			Assert.That(web, Is.EquivalentTo(new[] { "Local Web Content Folder", "Web Audio Bit Rate" }));
			// After Cancel, the shared instance still has format None, so none of the grid changes
			// reached it.
			Assert.That(AppSettings.Instance.ArchiveAudioFormat, Is.EqualTo(AudioFormat.None));
		}

		[Test]
		public void TheGridIsGivenTheRowsInTheirPropertyOrder()
		{
			// With MP3 set, the converter's list is checked against the whole order of 17 property
			// names.
			AppSettings settings = TestSupport.UseSettings(s => s.ArchiveAudioFormat = AudioFormat.MP3);
			// What the grid asks of the settings' type converter, the PropertySorter.
			Assert.That(TypeDescriptor.GetConverter(settings).GetProperties(settings).Cast<PropertyDescriptor>().Select(p => p.Name), Is.EqualTo(new[]
			{
				"ChurchName", "SermonsAddress", "UploadAddress", "AdminUserName", "AdminPassword", "AdminAddress", "UploadUserName", "UploadPassword",
				"LocalWebContentFolder", "WebAudioBitRate", "WebAudioFrequency", "ArchiveFolder", "ArchiveAudioFormat", "ArchiveAudioBitRate",
				"ArchiveAudioFrequency", "WarnOnMissingScriptureReference", "WarnOnMissingSeries"
			}));
		}

		[Test]
		public void OkSavesTheSettingsWithEncryptedPasswordsAndCancelChangesNothing()
		{
			TestSupport.UseSettings();
			WithOptions(grid =>
			{
				Change(grid, "ChurchName", "Grace Church");
				Change(grid, "AdminPassword", "admin-secret");
				Change(grid, "UploadPassword", "upload-secret");
				Change(grid, "WebAudioBitRate", 64);
			}, "OK");
			string file = File.ReadAllText(SettingsFile);
			// The password text is absent from the file, although an AdminPassword element is
			// written.
			StringAssert.DoesNotContain("secret", file);
			StringAssert.Contains("<AdminPassword>", file);

			// A new start reads the file again.
			TestSupport.Set(typeof(AppSettings), "InstanceObject", null);
			// With the instance cleared, Instance loads from the file, and the passwords come back
			// as they were entered.
			AppSettings loaded = AppSettings.Instance;
			Assert.That(new object[] { loaded.ChurchName, loaded.AdminPassword, loaded.UploadPassword, loaded.WebAudioBitRate },
				Is.EqualTo(new object[] { "Grace Church", "admin-secret", "upload-secret", 64 }));

			WithOptions(grid => Change(grid, "ChurchName", "Other Church"), "Cancel");
			// Cancel keeps the same instance, the old church name and the file unchanged byte for
			// byte.
			Assert.That(AppSettings.Instance, Is.SameAs(loaded));
			Assert.That(loaded.ChurchName, Is.EqualTo("Grace Church"));
			Assert.That(File.ReadAllText(SettingsFile), Is.EqualTo(file));
		}

		[Test]
		public void AChangedAddressReadsTheFieldValueListsAgain()
		{
			using (SiteStandIn site = new SiteStandIn())
			{
				// The address uses a free port rather than the site's address, so the first read,
				// started by ReadSermonEnumsForm.Instance, fails and its Show Errors button
				// appears.
				TestSupport.UseSettings(s => { s.SermonsAddress = "http://127.0.0.1:" + TestSupport.FreePort() + "/Sermons/"; s.AdminUserName = SiteStandIn.UserName; s.AdminPassword = SiteStandIn.Password; });
				ReadSermonEnumsForm readForm = ReadSermonEnumsForm.Instance;
				try
				{
					TestSupport.PumpUntil(() => TestSupport.Get<Button>(readForm, "showErrorsButton").Visible);
					// The main form's own menu; a fresh main form stands in for the one a read would make.
					using (MainWindow window = new MainWindow(site.EnumsXml))
					{
						// This form is set as the read form's main form, so it is the one whose
						// menu starts the new read.
						TestSupport.Set(typeof(ReadSermonEnumsForm), "CreatedMainForm", window.Form);
						TestSupport.WhenShown("OptionsDialog", dialog =>
						{
							Change(dialog.Controls.OfType<PropertyGrid>().Single(), "SermonsAddress", site.SermonsAddress);
							dialog.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
						});
						window.Get<MenuItem>("optionsMenuItem").PerformClick();
						// OK with a changed address shows the read form again, and the loop waits
						// until the read ends and it hides.
						Assert.That(readForm.Visible, Is.True);
						TestSupport.PumpUntil(() => !readForm.Visible);
					}
				}
				finally
				{
					// The static fields are reset in any case, so a later test does not find this
					// read form.
					TestSupport.Set(typeof(ReadSermonEnumsForm), "CreatedMainForm", null);
					TestSupport.Set(typeof(ReadSermonEnumsForm), "InstanceObject", null);
					readForm.Dispose();
				}
			}
		}

		[Test]
		public void SavedFieldDefaultsAreSelectedAtTheNextStart()
		{
			RegistrySettingsProvider.RegisterProvider(Settings.Default, "Sermons on the Web");
			try
			{
				using (MainWindow window = new MainWindow(TestSupport.ShippedEnumsXml))
				{
					window.Get<ComboBox>("speakerComboBox").Text = "Brown, Peter";
					window.Get<ComboBox>("seriesComboBox").Text = "Psalms";
					window.Get<ComboBox>("serviceTypeComboBox").Text = "Sunday Evening";
					// Saves the current text of the three boxes as defaults.
					window.Get<MenuItem>("saveFieldValuesAsDefaultsMenuItem").PerformClick();
				}
				using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Sermons on the Web"))
					Assert.That(key.GetValue("DefaultSpeaker"), Is.EqualTo("Brown, Peter"));

				// The next start makes its settings anew and registers the provider, as Main does.
				Settings next = new Settings();
				// A new Settings object, registered and set as the default, makes the next window
				// read from the registry rather than from the values still held in memory.
				RegistrySettingsProvider.RegisterProvider(next, "Sermons on the Web");
				TestSupport.Set(typeof(Settings), "defaultInstance", next);
				using (MainWindow window = new MainWindow(TestSupport.ShippedEnumsXml))
				{
					Assert.That(window.Get<ComboBox>("speakerComboBox").Text, Is.EqualTo("Brown, Peter"));
					Assert.That(window.Get<ComboBox>("seriesComboBox").Text, Is.EqualTo("Psalms"));
					Assert.That(window.Get<ComboBox>("serviceTypeComboBox").Text, Is.EqualTo("Sunday Evening"));

					// A refresh, as a read of the lists does, with nothing chosen selects them again.
					foreach (string name in new[] { "speakerComboBox", "seriesComboBox", "serviceTypeComboBox" })
						window.Get<ComboBox>(name).SelectedIndex = 0;
					// After index 0 is chosen in each box, the refresh selects the saved series
					// and service type again.
					window.Form.UpdateSermonEnums(TestSupport.ShippedEnumsXml);
					Assert.That(window.Get<ComboBox>("seriesComboBox").Text, Is.EqualTo("Psalms"));
					Assert.That(window.Get<ComboBox>("serviceTypeComboBox").Text, Is.EqualTo("Sunday Evening"));
				}
			}
			finally
			{
				// The other tests start without saved defaults.
				Registry.CurrentUser.DeleteSubKeyTree(@"Software\Sermons on the Web", false);
				// The default instance is replaced by an unregistered Settings object, so the next
				// test does not use the registry.
				TestSupport.Set(typeof(Settings), "defaultInstance", new Settings());
			}
		}

		[Test]
		public void EachEmptyUploadCredentialFallsBackToTheAdministrationOne()
		{
			// No upload user name is set, so the admin name is used, while the upload password is
			// set and is kept.
			AppSettings settings = TestSupport.UseSettings(s => { s.AdminUserName = "admin"; s.AdminPassword = "admin-pw"; s.UploadPassword = "upload-pw"; });
			Assert.That(new[] { settings.UploadCredential.UserName, settings.UploadCredential.Password }, Is.EqualTo(new[] { "admin", "upload-pw" }));
			settings.UploadUserName = "uploader";
			settings.UploadPassword = "";
			// Turned around: an upload name is set and the upload password is empty, so the name
			// is kept and the admin password is used.
			Assert.That(new[] { settings.UploadCredential.UserName, settings.UploadCredential.Password }, Is.EqualTo(new[] { "uploader", "admin-pw" }));
		}
	}
}
