using System;
using System.Collections.Specialized;
using System.Configuration;
using Microsoft.Win32;

namespace SermonsOnTheWeb.Publisher
{
	/// <summary>
	/// Keeps user settings in the registry under the current user's Software\ApplicationName key,
	/// one string value per setting.
	/// </summary>
	public class RegistrySettingsProvider : SettingsProvider
	{
		public override string ApplicationName { get; set; }

		/// <summary>
		/// Makes a new provider for the application the provider of every property of the settings.
		/// </summary>
		public static void RegisterProvider(ApplicationSettingsBase settings, string applicationName)
		{
			RegistrySettingsProvider provider = new RegistrySettingsProvider { ApplicationName = applicationName };
			provider.Initialize(provider.GetType().Name, new NameValueCollection());
			settings.Providers.Add(provider);
			foreach (SettingsProperty property in settings.Properties)
				property.Provider = provider;
		}

		private RegistryKey OpenKey()
		{
			return Registry.CurrentUser.CreateSubKey(@"Software\" + ApplicationName);
		}

		public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection collection)
		{
			SettingsPropertyValueCollection values = new SettingsPropertyValueCollection();
			using (RegistryKey key = OpenKey())
				foreach (SettingsProperty property in collection)
				{
					// A setting not yet stored keeps its default value.
					SettingsPropertyValue value = new SettingsPropertyValue(property);
					object stored = key.GetValue(property.Name);
					if (stored != null)
						value.SerializedValue = stored;
					value.IsDirty = false;
					values.Add(value);
				}
			return values;
		}

		public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection collection)
		{
			using (RegistryKey key = OpenKey())
				foreach (SettingsPropertyValue value in collection)
					if (value.IsDirty)
						key.SetValue(value.Name, value.SerializedValue ?? string.Empty);
		}
	}
}
