namespace SermonsOnTheWebPublisher.Properties {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "8.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("The address for administering the sermons. If empty, SermonUri + \"Admin\" is used.")]
        public global::System.Uri AdminUri {
            get {
                return ((global::System.Uri)(this["AdminUri"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("C:\\SermonsOnTheWeb\\WebSiteFiles\\Sermons\\Content")]
        [global::System.Configuration.SettingsDescriptionAttribute("Full path to the directory that stores a local copy of the MP3 file that is upload" +
            "ed to the web site.")]
        public string WebSiteFileDirectoryName {
            get {
                return ((string)(this["WebSiteFileDirectoryName"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("C:\\SermonsOnTheWeb\\Archive")]
        [global::System.Configuration.SettingsDescriptionAttribute("Full path to the directory that stores a high-quality .wma archive of the sermon " +
            "being encoded.")]
        public string ArchiveDirectoryName {
            get {
                return ((string)(this["ArchiveDirectoryName"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.SettingsDescriptionAttribute("The password for adding sermons to the database, getting the field enumerations, " +
            "and uploading MP3 files.")]
        public string AdminPassword {
            get {
                return ((string)(this["AdminPassword"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("The name of the church placed into the encoded files.")]
        public string ChurchName {
            get {
                return ((string)(this["ChurchName"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.SettingsDescriptionAttribute("The username for adding sermons to the database, getting the field enumerations" +
            ", and uploading MP3 files.")]
        public string AdminUserName {
            get {
                return ((string)(this["AdminUserName"]));
            }
        }

		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("The address of where the sermon is uploaded to. This can be an FTP, HTTP, or HTTPS" +
            " URI.")]
        public global::System.Uri UploadUri {
            get {
                return ((global::System.Uri)(this["UploadUri"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("The address for the sermons on the web server.")]
        public global::System.Uri SermonsUri {
            get {
                return ((global::System.Uri)(this["SermonsUri"]));
            }
        }
    }
}
