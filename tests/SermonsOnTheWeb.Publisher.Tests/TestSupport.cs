using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;

[assembly: Apartment(ApartmentState.STA)]
[assembly: NonParallelizable]

namespace SermonsOnTheWeb.Publisher.Tests
{
	/// <summary>Reflection and message-loop helpers for driving the program's forms.</summary>
	static class TestSupport
	{
		public static string RepoRoot
		{
			get
			{
				string dir = TestContext.CurrentContext.TestDirectory;
				while (!File.Exists(Path.Combine(dir, "SermonsOnTheWeb.sln")))
					dir = Path.GetDirectoryName(dir);
				return dir;
			}
		}

		/// <summary>The field value lists that the site stand-in ships with.</summary>
		public static string ShippedEnumsXml
		{
			get { return File.ReadAllText(Path.Combine(RepoRoot, "stubs", "site", "SermonEnums.xml")); }
		}

		public static T Get<T>(object target, string name)
		{
			Type type = target as Type ?? target.GetType();
			return (T)type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
				.GetValue(target is Type ? null : target);
		}

		public static void Set(object target, string name, object value)
		{
			Type type = target as Type ?? target.GetType();
			type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic).SetValue(target is Type ? null : target, value);
		}

		public static object Call(object target, string name, params object[] args)
		{
			return target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
		}

		/// <summary>Runs the message loop until the condition holds.</summary>
		public static void PumpUntil(Func<bool> condition, int timeoutMilliseconds = 30000)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!condition())
			{
				if (watch.ElapsedMilliseconds > timeoutMilliseconds)
					Assert.Fail("Timed out waiting for the program.");
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		public static Form OpenForm(string typeName)
		{
			return Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == typeName && f.Visible);
		}

		/// <summary>
		/// Runs the action, from inside any modal loop, on the first form of that type to show once
		/// the condition on it holds.
		/// </summary>
		public static IDisposable WhenShown(string typeName, Action<Form> action, Func<Form, bool> condition = null)
		{
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 10 };
			timer.Tick += (sender, e) =>
			{
				Form form = OpenForm(typeName);
				if (form != null && (condition == null || condition(form)))
				{
					timer.Dispose();
					action(form);
				}
			};
			timer.Start();
			return timer;
		}

		/// <summary>Answers the next message box and returns its text, once it has been answered.</summary>
		public static Func<string> AnswerMessageBox(DialogResult answer)
		{
			string text = null;
			WhenShown("MessageBoxForm", form =>
			{
				text = Get<string>(form, "msgbox_text");
				form.DialogResult = answer;
			});
			return () => text;
		}

		/// <summary>Makes fresh default settings, changed as given, the program's settings.</summary>
		public static AppSettings UseSettings(Action<AppSettings> configure = null)
		{
			AppSettings settings = (AppSettings)Activator.CreateInstance(typeof(AppSettings), true);
			if (configure != null)
				configure(settings);
			AppSettings.Instance = settings;
			return settings;
		}

		public static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		public static string NewTempFolder()
		{
			string folder = Path.Combine(Path.GetTempPath(), "sotw-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			return folder;
		}

		/// <summary>Starts a program and returns it once a line of its output contains the text.</summary>
		public static Process StartAndWaitFor(string fileName, string arguments, string readyText)
		{
			Process process = Process.Start(new ProcessStartInfo(fileName, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
			ManualResetEvent ready = new ManualResetEvent(false);
			DataReceivedEventHandler onLine = (sender, e) => { if (e.Data != null && e.Data.Contains(readyText)) ready.Set(); };
			process.OutputDataReceived += onLine;
			process.ErrorDataReceived += onLine;
			process.BeginOutputReadLine();
			process.BeginErrorReadLine();
			Assert.That(ready.WaitOne(20000), Is.True, fileName + " " + arguments + " did not start");
			return process;
		}
	}

	/// <summary>Keeps the machine's settings file as it was before the tests.</summary>
	[SetUpFixture]
	public class SettingsFileGuard
	{
		private static readonly string SettingsFile = Path.Combine(
			Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Sermons on the Web\Options.xml");
		private byte[] saved;

		[OneTimeSetUp]
		public void Save()
		{
			if (File.Exists(SettingsFile))
				saved = File.ReadAllBytes(SettingsFile);
		}

		[OneTimeTearDown]
		public void Restore()
		{
			if (saved != null)
				File.WriteAllBytes(SettingsFile, saved);
			else
				File.Delete(SettingsFile);
		}
	}

	/// <summary>The site stand-in of stubs/site, on a free port with a folder of its own.</summary>
	sealed class SiteStandIn : IDisposable
	{
		public const string UserName = "admin", Password = "secret";
		private readonly Process process;

		public SiteStandIn()
		{
			Folder = TestSupport.NewTempFolder();
			Port = TestSupport.FreePort();
			process = TestSupport.StartAndWaitFor("/usr/bin/python3", string.Format("\"{0}\" {1} {2} {3} \"{4}\"",
				Path.Combine(TestSupport.RepoRoot, "stubs", "site", "site.py"), Port, UserName, Password, Folder), "listening");
		}

		public string Folder { get; private set; }
		public int Port { get; private set; }
		public string SermonsAddress { get { return "http://127.0.0.1:" + Port + "/Sermons/"; } }
		/// <summary>Makes fresh settings that point at this site, changed as given, the program's settings.</summary>
		public AppSettings UseSettings(Action<AppSettings> configure = null)
		{
			return TestSupport.UseSettings(s =>
			{
				s.SermonsAddress = SermonsAddress;
				s.AdminUserName = UserName;
				s.AdminPassword = Password;
				if (configure != null)
					configure(s);
			});
		}

		public string DataFile { get { return Path.Combine(Folder, "SermonEnums.xml"); } }
		public string EnumsXml { get { return File.ReadAllText(DataFile); } }

		public void Dispose()
		{
			process.Kill();
			process.WaitForExit();
		}
	}
}
