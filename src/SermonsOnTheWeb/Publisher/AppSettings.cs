/*
 * Keeps the publisher's options in one shared object that is read from and written to an XML file
 * in the machine-wide application data folder, and that a property grid edits through the ordered
 * property converter. The Instance getter loads the file on first use and falls back to a freshly
 * defaulted object if loading fails; Save writes the current object back. Passwords are plain text
 * in memory but reach the file only through the encrypted wrapper properties. Credentials built
 * from the user names and passwords are cached and dropped when the admin or upload name or
 * password they came from is set.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using OrderedPropertyGrid;

namespace SermonsOnTheWeb.Publisher
{
	/// <summary>
	/// PropertySorter orders the rows by their PropertyOrder numbers, and the numeric prefixes in
	/// the category names keep the categories in sequence when they are sorted by name.
	/// </summary>
	[DefaultProperty("ChurchName"), TypeConverter(typeof(OrderedPropertyGrid.PropertySorter))]
	public sealed class AppSettings : FilterablePropertyCollection, ICloneable
	{
		/// <summary>
		/// Passed as the optional entropy to both ProtectedData.Protect and Unprotect; changing
		/// these bytes leaves passwords saved earlier unreadable, and Decrypt then yields an empty
		/// password.
		/// </summary>
		private static readonly byte[] ApplicationGuid = new byte[]
			{ 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
		/// <summary>
		/// Recomputed on each access; Instance and Save both use it, so loading and saving always
		/// agree on one path.
		/// </summary>
		static string SettingsFileName { get { return Path.Combine(
			Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Sermons on the Web\Options.xml"); } }
		/// <summary>
		/// Backing field for Instance; null until the first read or an explicit assignment.
		/// </summary>
		static AppSettings InstanceObject = null;
		/// <summary>
		/// Setting this replaces the shared object but does not write it to disk; Save has to be
		/// called for that.
		/// </summary>
		public static AppSettings Instance
		{
			get
			{
				if (InstanceObject == null)
				{
					// The bare catch turns any failure (no file on a first run, unreadable XML,
					// denied access, a bad password value) into a fully defaulted object.
					try
					{
						using (var stream = File.OpenRead(SettingsFileName))
						{
							XmlSerializer ser = new XmlSerializer(typeof(AppSettings));
							// The constructor resets every property to its default before the XML
							// is applied, so elements missing from the file keep their defaults.
							InstanceObject = (AppSettings)ser.Deserialize(stream);
						}
					}
					catch
					{
						InstanceObject = new AppSettings();
					}
				}
				return InstanceObject;
			}
			set
			{
				InstanceObject = value;
			}
		}

		#region Music and Video Folders
		/// <summary>
		/// A DefaultValue whose value is worked out when the attribute is constructed, so resetting
		/// the property gives a path inside the machine's common documents folder.
		/// </summary>
		private sealed class DefaultCommonDocumentsPathAttribute : DefaultValueAttribute
		{
			[DllImport("Shell32.dll", CharSet = CharSet.Unicode)]
			static extern int SHGetFolderPath(IntPtr owner, int nFolder,
				IntPtr accessToken, int dwFlags, StringBuilder path);
			/// <summary>
			/// The value passed to the base constructor is replaced by SetValue below.
			/// </summary>
			public DefaultCommonDocumentsPathAttribute(string subFolder)
				: base(string.Empty)
			{
				const int CSIDL_COMMON_DOCUMENTS = 0x2E;
				const int SHGFP_TYPE_CURRENT = 0;
				var path = new StringBuilder(256);
				SHGetFolderPath(IntPtr.Zero, CSIDL_COMMON_DOCUMENTS, IntPtr.Zero, SHGFP_TYPE_CURRENT, path);
				// Example: with subFolder Sermons\Web, the default is the Sermons\Web folder
				// inside the common documents folder.
				SetValue(Path.Combine(path.ToString(), subFolder));
			}
		}
		#endregion

		#region Public Interface
		/// <summary>
		/// Private, so instances come only from Instance, Clone or the serializer. Passing true
		/// makes TypeDescriptor skip any custom type descriptor and reset the plainly reflected
		/// properties. Each property that has a DefaultValue gets it, which also leaves the user
		/// names and passwords as empty strings, as the Length checks in UploadCredential and
		/// AdminUri expect.
		/// </summary>
		private AppSettings()
		{
			foreach (PropertyDescriptor prop in TypeDescriptor.GetProperties(this, true))
			{
				prop.ResetValue(this);
			}
		}

		public object Clone()
		{
			// A shallow copy: the strings and numbers are separate values, but the copy's
			// credential cache fields point to the same NetworkCredential objects until a setter
			// on the copy clears them.
			return MemberwiseClone();
		}

		public void Save()
		{
			// CreateDirectory does nothing if the folder exists; FileMode.Create truncates an
			// existing file. I/O and serialization exceptions reach the caller.
			Directory.CreateDirectory(Path.GetDirectoryName(SettingsFileName)); 
			using (var stream = new FileStream(SettingsFileName, FileMode.Create))
			{
				XmlSerializer ser = new XmlSerializer(typeof(AppSettings));
				ser.Serialize(stream, this);
			}
		}
		#endregion

		#region Encrypted passwords
		/// <summary>
		/// Hidden from the grid and serialized under the plain property's element name in its
		/// place, since the plain password is XmlIgnore. Reading the element calls the setter,
		/// which decrypts into AdminPassword and so also clears the cached credential.
		/// </summary>
		[Browsable(false), XmlElement(ElementName = "AdminPassword")]
		public string EncryptedAdminPassword
		{
			get { return Encrypt(AdminPassword); }
			set { AdminPassword = Decrypt(value); }
		}
		[Browsable(false), XmlElement(ElementName = "UploadPassword")]
		public string EncryptedUploadPassword
		{
			get { return Encrypt(UploadPassword); }
			set { UploadPassword = Decrypt(value); }
		}

		/// <summary>
		/// An empty password becomes null, so XmlSerializer leaves the element out and the password
		/// keeps its empty default on load. Otherwise the UTF-8 bytes are protected with machine
		/// scope and Base64-encoded: any account on the same computer can unprotect them, but on
		/// another computer Decrypt gets a CryptographicException and returns empty.
		/// </summary>
		private static string Encrypt(string plaintext)
		{
			if (plaintext.Length != 0)
			{
				return Convert.ToBase64String(ProtectedData.Protect(
					Encoding.UTF8.GetBytes(plaintext), ApplicationGuid, DataProtectionScope.LocalMachine));
			}
			return null;
		}

		/// <summary>
		/// A null value gives an empty string. Only CryptographicException is caught: a value that
		/// is not valid Base64 throws FormatException, which escapes through the setter into
		/// deserialization, where the catch in Instance replaces the whole object with defaults.
		/// </summary>
		private static string Decrypt(string ciphertext)
		{
			try
			{
				return ciphertext == null ? string.Empty : Encoding.UTF8.GetString(ProtectedData.Unprotect(
					Convert.FromBase64String(ciphertext), ApplicationGuid, DataProtectionScope.LocalMachine));
			}
			catch (CryptographicException)
			{
				return string.Empty;
			}
		}
		#endregion

		#region Settings
		/// <summary>
		/// The name of the church to be placed into the encoded files.
		/// </summary>
		[Category("1 - Organization"), PropertyOrder(11)]
		[Description("The name of the church to be placed into the encoded files.")]
		[DefaultValue("Sermons on the Web Online Demo")]
		[DisplayName("Church Name")]
		public string ChurchName { get; set; }

		#region Web site (required)
		/// <summary>
		/// AdminUri is built from this value when AdminAddress is empty.
		/// </summary>
		[Category("2 - Web site (required)"), PropertyOrder(21)]
		[Description("The public URL for the sermons on the web server.\n" +
			"Example: http://mychurch.org/Sermons/")]
		[DefaultValue("http://demo.example/Demo/Sermons/")]
		[DisplayName("Sermons Address"), XmlElement(ElementName = "SermonsUri")]
		public string SermonsAddress { get; set; }

		/// <summary>
		/// The URL to which the sermons will be uploaded.
		/// For FTP uploads this will start in ftp:// or ftps:// ('s' for FTPS/SSL).
		/// </summary>
		[Category("2 - Web site (required)"), PropertyOrder(22)]
		[Description("The URL to which sermons are uploaded, starting with ftp, ftps, http, or https. The prefix ftps refers to FTP/SSL and requires a valid certificate on the server. SFTP (SSH File Transfer Protocol) is not supported.\n" +
			"Example: ftps://ftp.mychurch.org/public_html/Sermons/Content/")]
		[DefaultValue("")]
		[DisplayName("Upload Address"), XmlElement(ElementName = "UploadUri")]
		public string UploadAddress { get; set; }

		/// <summary>
		/// Its setter clears the cached AdminCredential so the next read builds a new one.
		/// </summary>
		[Category("2 - Web site (required)"), PropertyOrder(24)]
		[Description("The user name for administering sermons (reading field value lists and adding sermon info to the database). " +
			"This is independent of the database user name.")]
		[DefaultValue("")]
		[DisplayName("Administration User Name")]
		public string AdminUserName
		{
			get { return adminUserName; }
			set { adminUserName = value; adminCredentialCache = null; }
		}
		private string adminUserName;

		/// <summary>
		/// XmlIgnore keeps the plain text out of the file; EncryptedAdminPassword carries it
		/// instead. PasswordPropertyText masks the value in the grid.
		/// </summary>
		[Description("The password for administering sermons. " +
			"This is independent of the database password.")]
		[PasswordPropertyText(true), XmlIgnore]
		[Category("2 - Web site (required)"), PropertyOrder(25)]
		[DefaultValue("")]
		[DisplayName("Administration Password")]
		public string AdminPassword
		{
			get { return adminPassword; }
			set { adminPassword = value; adminCredentialCache = null; }
		}
		private string adminPassword;
		#endregion

		#region Web site (optional)
		/// <summary>
		/// An empty value makes AdminUri use SermonsAddress plus "Admin/".
		/// </summary>
		[Category("3 - Web site (optional)"), PropertyOrder(31)]
		[Description("A custom URL for administering sermons. " +
			"If empty, the Sermons Address plus \"Admin/\" is used. " +
			"This may be used to specify a secure URL. " +
			"Example: https://mychurch.org/Sermons/Admin/")]
		[DefaultValue("")]
		[DisplayName("Administration Address"), XmlElement(ElementName = "AdminUriOverride")]
		public string AdminAddress { get; set; }

		/// <summary>
		/// An empty value makes UploadCredential use AdminUserName; the setter clears the cached
		/// upload credential.
		/// </summary>
		[Category("3 - Web site (optional)"), PropertyOrder(32)]
		[Description("The user name for uploading MP3 files. " +
			"If empty, the Administration User Name is used.")]
		[DefaultValue("")]
		[DisplayName("Upload User Name")]
		public string UploadUserName
		{
			get { return uploadUserName; }
			set { uploadUserName = value; uploadCredentialCache = null; }
		}
		private string uploadUserName;

		/// <summary>
		/// Saved only through EncryptedUploadPassword; an empty value makes UploadCredential use
		/// AdminPassword.
		/// </summary>
		[Category("3 - Web site (optional)"), PropertyOrder(33)]
		[Description("The password for uploading MP3 files. " +
			"If empty, the Administration Password is used.")]
		[PasswordPropertyText(true), XmlIgnore, DefaultValue("")]
		[DisplayName("Upload Password")]
		public string UploadPassword
		{
			get { return uploadPassword; }
			set { uploadPassword = value; uploadCredentialCache = null; }
		}
		private string uploadPassword;
		#endregion
		#region Web audio
		/// <summary>
		/// The default is computed on this machine by DefaultCommonDocumentsPath, not fixed.
		/// </summary>
		[Category("4 - Web audio"), PropertyOrder(41)]
		[Description("The full path of the folder that stores a local copy of the MP3 files that are uploaded to the web site.")]
		[DefaultCommonDocumentsPath(@"Sermons\Web")]
		[DisplayName("Local Web Content Folder")]
		public string LocalWebContentFolder { get; set; }

		[Category("4 - Web audio"), PropertyOrder(42)]
		[Description("The average bit rate in kb/s to use when encoding the MP3 files that are uploaded to the web site. " +
			"If the source file is an MP3 file, this can be 0 to use the source directly without re-encoding.")]
		[DefaultValue(48)]
		[DisplayName("Web Audio Bit Rate")]
		public int WebAudioBitRate { get; set; }

		[Category("4 - Web audio"), PropertyOrder(43)]
		[Description("The frequency in Hz to resample the input to when encoding the MP3 files that are uploaded to the web site, or 0 if the encoder should select automatically.")]
		[DefaultValue(22050)]
		[DynamicPropertyFilter("WebAudioBitRate", HideOn = "0")]
		[DisplayName("Web Audio Frequency")]
		public int WebAudioFrequency { get; set; }
		#endregion
		#region Archive audio
		[Category("5 - Archive audio"), PropertyOrder(51)]
		[Description("Full path of the folder that stores high-quality archives of the sermons.")]
		[DefaultCommonDocumentsPath(@"Sermons\Archive")]
		[DisplayName("Archive Folder")]
		[DynamicPropertyFilter("ArchiveAudioFormat", HideOn = "None")]
		public string ArchiveFolder { get; set; }

		/// <summary>
		/// The default None is the first member of AudioFormat.
		/// </summary>
		[Category("5 - Archive audio"), PropertyOrder(52)]
		[Description("The type of file to use for encoding high-quality archives, or None to not create archives. The WMA format (recommended) provides a high quality archive suitable for future editing or transcoding.")]
		[DefaultValue(AudioFormat.None)]
		[DisplayName("Archive Audio Format")]
		public AudioFormat ArchiveAudioFormat { get; set; }

		[Category("5 - Archive audio"), PropertyOrder(53)]
		[Description("The quality to maintain when encoding an archival WMA file. Higher numbers mean higher quality and result in a larger file sizes. Supported values are 98, 90, 75, 50, 25, and 10. For speech, the quality improvements above 75 are usually imperceptible.")]
		[DefaultValue(75)]
		[DisplayName("Archive Audio Quality")]
		[DynamicPropertyFilter("ArchiveAudioFormat", ShowOn = "WMA")]
		public int ArchiveAudioQuality { get; set; }

		[Category("5 - Archive audio"), PropertyOrder(54)]
		[Description("The average bit rate in kb/s to use when encoding an archival MP3 file. " +
			"If the source file is an MP3 file, this can be 0 to archive the source directly without re-encoding.")]
		[DefaultValue(96)]
		[DisplayName("Archive Audio Bit Rate")]
		[DynamicPropertyFilter("ArchiveAudioFormat", ShowOn = "MP3")]
		public int ArchiveAudioBitRate { get; set; }

		[Category("5 - Archive audio"), PropertyOrder(55)]
		[Description("The frequency in Hz to resample the input to when encoding an archival MP3 file, or 0 if the encoder should select automatically.")]
		[DefaultValue(0)]
		[DynamicPropertyFilter("ArchiveAudioFormat", ShowOn = "MP3")]
		[DynamicPropertyFilter("ArchiveAudioBitRate", HideOn = "0")]
		[DisplayName("Archive Audio Frequency")]
		public int ArchiveAudioFrequency { get; set; }
		#endregion
		#region Warnings
		/// <summary>
		/// Both warnings default to true, so a new settings object asks for confirmation.
		/// </summary>
		[Category("6 - Warnings"), PropertyOrder(61)]
		[Description("Whether the publisher should prompt for confirmation before publishing a sermon for which no scripture reference is entered.")]
		[DefaultValue(true)]
		[DisplayName("Warn On Missing Scripture Reference")]
		public bool WarnOnMissingScriptureReference { get; set; }

		[Category("6 - Warnings"), PropertyOrder(62)]
		[Description("Whether the publisher should prompt for confirmation before publishing a sermon for which no series is entered.")]
		[DefaultValue(true)]
		[DisplayName("Warn On Missing Series")]
		public bool WarnOnMissingSeries { get; set; }
		#endregion

		#endregion

		#region Processed Settings
		/// <summary>
		/// Built on the first read of AdminCredential and reset to null by the AdminUserName and
		/// AdminPassword setters, so callers get the same object until one of those values changes.
		/// </summary>
		NetworkCredential adminCredentialCache;
		[Browsable(false)]
		public NetworkCredential AdminCredential
		{
			get
			{
				if (adminCredentialCache == null)
				{
					adminCredentialCache = new NetworkCredential(AdminUserName, AdminPassword);
				}
				return adminCredentialCache;
			}
		}

		NetworkCredential uploadCredentialCache;
		[Browsable(false)]
		public NetworkCredential UploadCredential
		{
			get
			{
				if (uploadCredentialCache == null)
				{
					// The name and the password fall back separately: with UploadUserName empty
					// and UploadPassword set, the credential pairs the admin user name with the
					// upload password.
					uploadCredentialCache = new NetworkCredential(
						UploadUserName.Length > 0 ? UploadUserName : AdminUserName,
						UploadPassword.Length > 0 ? UploadPassword : AdminPassword);
				}
				return uploadCredentialCache;
			}
		}

		/// <summary>
		/// Returns AdminUriOverride if not empty, otherwise SermonsUri + Admin/.
		/// </summary>
		[Browsable(false)]
		public Uri AdminUri
		{
			// Example: an empty AdminAddress with a SermonsAddress ending in /Sermons gives the
			// same address ending in /Sermons/Admin/. A string that is not an absolute URI, such
			// as a plain "Sermons", makes TryCreate fail and the property returns null, so callers
			// must check for null.
			get
			{
				Uri adminUri;
				if (!Uri.TryCreate(AdminAddress.Length == 0 ?
					ConvertUriFileNameToFolder(SermonsAddress) + "Admin/" : ConvertUriFileNameToFolder(AdminAddress)
						, UriKind.Absolute, out adminUri))
					return null;
				return adminUri;
			}
		}
		#endregion

		#region Custom admin file name
		/// <summary>
		/// Ensures that a URI ends with a slash.
		/// </summary>
		/// <param name="uri">A URI to convert.</param>
		/// <returns>A version of the URI which ends with '/'.</returns>
		public static string ConvertUriFileNameToFolder(string uri)
		{
			// Only a trailing '/' counts: "Sermons" becomes "Sermons/", and "Sermons/" is returned
			// unchanged.
			if (!uri.EndsWith("/"))
				return uri + '/';
			else
				return uri;
		}
		#endregion
	}
}
