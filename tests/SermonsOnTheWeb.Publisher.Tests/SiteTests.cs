/*
 * Checks the jobs that send a sermon to a local site process, which is started per test on a free
 * port and given its own folder. SetUp gives it fresh settings, opens MainWindow with the field
 * value lists read from the site's data file, and adds one WAV source. Each test then runs a named
 * job and checks its final state, plus what reached the site's folder or an FTP server's folder.
 * TearDown disposes the window before killing the site. The tests that set UploadAddress rely on
 * SetUp replacing AppSettings.Instance each time.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NUnit.Framework;

namespace SermonsOnTheWeb.Publisher.Tests
{
	/// <summary>The jobs that talk to the site: adding the sermon and uploading its MP3.</summary>
	public class SiteTests
	{
		private SiteStandIn site;
		private string folder, source;
		private MainWindow window;

		[SetUp]
		public void StartSite()
		{
			site = new SiteStandIn();
			folder = TestSupport.NewTempFolder();
			site.UseSettings(s =>
			{
				s.LocalWebContentFolder = folder;
				// The source carries no scripture reference or series, so both warnings are
				// switched off.
				s.WarnOnMissingScriptureReference = false;
				s.WarnOnMissingSeries = false;
			});
			// The window gets the lists as they stand now, so later edits to the data file do not
			// reach it.
			window = new MainWindow(site.EnumsXml);
			source = Audio.Make(folder, "2010-03-07 AM Clark - Grace Abounds.wav");
			window.AddSourceFiles(source);
		}

		[TearDown]
		public void StopSite()
		{
			window.Dispose();
			site.Dispose();
		}

		/// <summary>
		/// The site records each sermon it accepts in sermons.txt.
		/// </summary>
		private string Stored { get { return File.ReadAllText(Path.Combine(site.Folder, "sermons.txt")).Trim(); } }

		[Test]
		public void AddingTheSermonSendsTheOptionalFieldsOnlyWhenSet()
		{
			JobResult job = window.RunTask("Add sermon info to database");
			Assert.That(job.Final, Is.EqualTo(new[] { "Complete" }), job.Errors);
			// No series or scripture reference is set, so neither appears in the stored sermon.
			Assert.That(Stored, Is.EqualTo("{\"Title\": \"Grace Abounds\", \"SpeakerID\": \"4\", \"Date\": \"2010-03-07\", \"ServiceTypeID\": \"1\", \"AudioAvailable\": \"1\"}"));
		}

		[Test]
		public void ARejectedSermonEndsInErrorWithTheReason()
		{
			// The window still holds the old lists and sends SpeakerID 4. The site now knows only
			// 40, so it rejects the sermon and writes no sermons.txt.
			File.WriteAllText(site.DataFile, site.EnumsXml.Replace("<Id>4</Id>", "<Id>40</Id>"));
			JobResult job = window.RunTask("Add sermon info to database");
			Assert.That(job.Final, Is.EqualTo(new[] { "Error" }));
			StringAssert.Contains("SpeakerID 4 does not exist", job.Errors);
			Assert.That(File.Exists(Path.Combine(site.Folder, "sermons.txt")), Is.False);
		}

		[Test]
		public void UploadOverHttpArrivesUnderItsName()
		{
			AppSettings.Instance.UploadAddress = site.SermonsAddress + "Content";
			byte[] mp3 = new byte[1000000];
			new Random(1).NextBytes(mp3);
			// This is the MP3 the job is expected to send from the local web content folder.
			File.WriteAllBytes(Path.Combine(folder, "2010-03-07_AM.mp3"), mp3);
			JobResult job = window.RunTask("Upload web site file");
			Assert.That(job.Final, Is.EqualTo(new[] { "Complete" }), job.Errors);
			Assert.That(File.ReadAllBytes(Path.Combine(site.Folder, "2010-03-07_AM.mp3")), Is.EqualTo(mp3));
		}

		/// <summary>Debian's pyftpdlib, a real FTP server, logging every command.</summary>
		private Process StartFtp(string ftpFolder, int port)
		{
			// The options give the port, the user name, the password, write permission and the
			// served folder. The call returns once the output shows "starting FTP".
			return TestSupport.StartAndWaitFor("/usr/bin/python3", string.Format("-m pyftpdlib -D -i 127.0.0.1 -p {0} -u {1} -P {2} -w -d \"{3}\"",
				port, SiteStandIn.UserName, SiteStandIn.Password, ftpFolder), "starting FTP");
		}

		[Test]
		public void UploadOverFtpArrivesAndFtpsIsSentWithSsl()
		{
			string ftpFolder = TestSupport.NewTempFolder();
			int port = TestSupport.FreePort();
			string log = "";
			Process ftp = StartFtp(ftpFolder, port);
			// StartAndWaitFor already reads stderr, so this handler collects the server's later
			// lines, including its command log.
			ftp.ErrorDataReceived += (sender, e) => log += e.Data + "\n";
			try
			{
				File.WriteAllText(Path.Combine(folder, "2010-03-07_AM.mp3"), "mp3 bytes");
				AppSettings.Instance.UploadAddress = "ftp://127.0.0.1:" + port + "/";
				JobResult job = window.RunTask("Upload web site file");
				Assert.That(job.Final, Is.EqualTo(new[] { "Complete" }), job.Errors);
				// The file lands in the FTP folder under the same name.
				Assert.That(File.ReadAllText(Path.Combine(ftpFolder, "2010-03-07_AM.mp3")), Is.EqualTo("mp3 bytes"));

				// A job without error resets the form.
				window.AddSourceFiles(source);
				// This server has no TLS, so it refuses the AUTH TLS that FTP over SSL begins with.
				AppSettings.Instance.UploadAddress = "ftps://127.0.0.1:" + port + "/";
				// The FTP server is the same one, reached on the same port but with the ftps
				// scheme.
				job = window.RunTask("Upload web site file");
				Assert.That(job.Final, Is.EqualTo(new[] { "Error" }));
				StringAssert.Contains("<- AUTH TLS", log);
			}
			finally
			{
				// Killing the server in finally stops it from outliving a failed assert.
				ftp.Kill();
			}
		}

		[Test]
		public void AnEmptyOrUnreachableUploadAddressEndsInError()
		{
			File.WriteAllText(Path.Combine(folder, "2010-03-07_AM.mp3"), "mp3 bytes");
			AppSettings.Instance.UploadAddress = "";
			Assert.That(window.RunTask("Upload web site file").Final, Is.EqualTo(new[] { "Error" }));
			// Nothing listens on a fresh free port, so the connection fails.
			AppSettings.Instance.UploadAddress = "http://127.0.0.1:" + TestSupport.FreePort() + "/";
			Assert.That(window.RunTask("Upload web site file").Final, Is.EqualTo(new[] { "Error" }));
		}

		[Test]
		public void TheAdministrationAddressIsTheSermonsAddressPlusAdminUnlessSet()
		{
			Assert.That(AppSettings.Instance.AdminUri, Is.EqualTo(new Uri(site.SermonsAddress + "Admin/")));
			AppSettings.Instance.AdminAddress = "http://127.0.0.1:" + site.Port + "/Private/Admin";
			// The set address gets a trailing slash added.
			Assert.That(AppSettings.Instance.AdminUri, Is.EqualTo(new Uri("http://127.0.0.1:" + site.Port + "/Private/Admin/")));
			Assert.That(window.RunTask("Add sermon info to database").Final, Is.EqualTo(new[] { "Complete" }));
		}
	}
}
