using System.Configuration;
using FTM.Data.NextDB;

namespace FTM.Data
{
	/// <summary>
	/// Provides project settings for configuration
	/// </summary>
	public class ProjectSettingsProvider : System.Configuration.SettingsProvider
	{
		/// <summary>
		/// This is shared by all instances. DataProvider must be set before values are read or
		/// written.
		/// </summary>
		private static IDbManagersProvider _db;

		/// <summary>
		/// Initializes a new instance of the <see cref="ProjectSettingsProvider"/> class.
		/// </summary>
		public ProjectSettingsProvider()
		{
		}

		/// <summary>
		/// Sets the data provider.
		/// </summary>
		/// <value>
		/// The data provider.
		/// </value>
		public static IDbManagersProvider DataProvider
		{
			set
			{
				_db = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of the currently running application.
		/// </summary>
		/// <returns>A <see cref="string"/> that contains the application's name.</returns>
		public override string ApplicationName
		{
			get
			{
				// An empty application name is used because settings are stored in the open family
				// file.
				return string.Empty;
			}
			set
			{
                // do nothing
            }
		}

		/// <summary>
		/// Name of settings provider
		/// </summary>
		/// <returns>A <see cref="string"/> that contains the name of the settings provider.</returns>
		public override string Name
		{
			get
			{
				return "ProjectSettingsProvider";
			}
		}

		/// <summary>
		/// Initializes the specified name.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="config">The configuration.</param>
		public override void Initialize(string name, System.Collections.Specialized.NameValueCollection config)
		{
			// The provider is always registered under its type name, whatever name is passed in.
			base.Initialize(this.GetType().Name, config);
		}

		/// <summary>
		/// Sets the property values.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="collection">The collection.</param>
		public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection collection)
		{
			// When the file is read-only, changed settings are dropped without any error.
			if (_db.IsReadOnly)
			{
				return;
			}

			foreach (System.Configuration.SettingsPropertyValue propVal in collection)
			{
				if (propVal.IsDirty)
				{
					// Only dirty values are written. Each one must serialize to a string, or the
					// cast throws.
					_db.DbSettingsManager.SetValue(propVal.Name, (string)propVal.SerializedValue);
				}
			}
		}

		/// <summary>
		/// Gets the property values.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="collection">The collection.</param>
		/// <returns></returns>
		public override System.Configuration.SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection collection)
		{
			System.Configuration.SettingsPropertyValueCollection values =
									new System.Configuration.SettingsPropertyValueCollection();


			foreach (System.Configuration.SettingsProperty setting in collection)
			{
				System.Configuration.SettingsPropertyValue value;
				string settingValue;

				value = new System.Configuration.SettingsPropertyValue(setting);
				// Loaded values are marked clean, so unchanged settings are never written back.
				value.IsDirty = false;
				// A setting missing from the file gets an empty serialized value.
				value.SerializedValue = _db.DbSettingsManager.TryGetValue(setting.Name, out settingValue) ? settingValue : string.Empty;

				values.Add(value);
			}

			return values;
		}
	}
}
