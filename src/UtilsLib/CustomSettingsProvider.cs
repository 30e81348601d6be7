/*
 * Serves .NET application settings from a single XML file of named setting elements. The file is
 * read lazily into a dictionary on first use after SetConfigFilePath, and all reads and writes go
 * through that in-memory copy. SetPropertyValues changes only memory, and Save writes the whole
 * dictionary back. So SetConfigFilePath must come before any settings access, and Save must follow
 * setting values for them to persist.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace UtilsLib.Utills
{
    /// <summary>
    /// Keeps application settings in one XML file, named with SetConfigFilePath, as each setting's
    /// serialized value. A setting the file lacks is left unset, so it reads its default.
    /// </summary>
    public class CustomSettingsProvider : SettingsProvider
    {
        public const string ProviderName = "CustomSettingsProvider";

        private string configFilePath;
        private Dictionary<string, string> values;

        public override string Name => ProviderName;

        public override string ApplicationName
        {
            get { return Assembly.GetEntryAssembly()?.GetName().Name; }
            // Assignments are ignored; the name always comes from the entry assembly.
            set { }
        }

        public override void Initialize(string name, NameValueCollection config)
        {
            // Registers under the fixed provider name, whatever name is passed in.
            base.Initialize(ProviderName, config);
        }

        public void SetConfigFilePath(string path)
        {
            configFilePath = path;
            // Dropping the cache makes the next access read the new file.
            values = null;
        }

        public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection collection)
        {
            Dictionary<string, string> stored = Load();
            SettingsPropertyValueCollection result = new SettingsPropertyValueCollection();
            foreach (SettingsProperty property in collection)
            {
                SettingsPropertyValue value = new SettingsPropertyValue(property);
                string serializedValue;
                if (stored.TryGetValue(property.Name, out serializedValue))
                {
                    value.SerializedValue = serializedValue;
                }
                // The value is marked clean because it has just come from storage.
                value.IsDirty = false;
                result.Add(value);
            }
            return result;
        }

        public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection collection)
        {
            Dictionary<string, string> stored = Load();
            foreach (SettingsPropertyValue value in collection)
            {
                string serializedValue = value.SerializedValue as string;
                // A null serialized value removes the setting, so it reads its default on the next
                // load.
                if (serializedValue == null)
                {
                    stored.Remove(value.Name);
                }
                else
                {
                    stored[value.Name] = serializedValue;
                }
            }
        }

        /// <summary>
        /// Writes every kept value to the file, creating its folder.
        /// </summary>
        public void Save()
        {
            Dictionary<string, string> stored = Load();
            Directory.CreateDirectory(Path.GetDirectoryName(configFilePath));
            // Produces, for example, a settings element holding a setting named X with text 1. The
            // file is replaced as a whole.
            new XElement("settings", stored.Select(pair => new XElement("setting", new XAttribute("name", pair.Key), pair.Value)))
                .Save(configFilePath);
        }

        private Dictionary<string, string> Load()
        {
            if (values == null)
            {
                values = new Dictionary<string, string>();
                if (File.Exists(configFilePath))
                {
                    foreach (XElement setting in XElement.Load(configFilePath).Elements("setting"))
                    {
                        // If a name appears twice, the later element overrides the earlier one.
                        values[(string)setting.Attribute("name")] = setting.Value;
                    }
                }
            }
            return values;
        }
    }
}
