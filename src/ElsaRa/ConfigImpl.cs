/*
 * Settings store used by AccountsManager, backed by CustomSettingsProvider at a file path the
 * caller passes in.
 */
using System.Collections.Generic;
using System.Configuration;
using UtilsLib.Utills;

namespace ElsaRa
{
    [SettingsProvider(typeof(CustomSettingsProvider))]
    public class ConfigImpl : ApplicationSettingsBase, IConfigImpl
    {
        public ConfigImpl(string configFilePath)
        {
            // The provider named in the class attribute is fetched and given the file path before
            // any setting is read.
            CustomSettingsProvider customSettingsProvider = (CustomSettingsProvider)Providers[CustomSettingsProvider.ProviderName];
            customSettingsProvider.SetConfigFilePath(configFilePath);
        }

        public override void Save()
        {
            // base.Save passes the changed values to the providers first; the provider's own Save
            // runs after that.
            base.Save();
            CustomSettingsProvider customSettingsProvider = (CustomSettingsProvider)Providers[CustomSettingsProvider.ProviderName];
            customSettingsProvider.Save();
        }

        [UserScopedSetting]
        [DefaultSettingValue("ConfigVersionLast")]
        public VersionType Version
        {
            get
            {
                return ((VersionType)this["Version"]);
            }
            set
            {
                this["Version"] = value;
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("")]
        public string BaseOtpSettings
        {
            get
            {
                return ((string)(this["BaseOtpSettings"]));
            }
            set
            {
                this["BaseOtpSettings"] = value;
            }
        }

        [UserScopedSetting()]
        public List<string> AccountsList
        {
            get
            {
                return ((List<string>)(this["AccountsList"]));
            }
            set
            {
                this["AccountsList"] = value;
            }
        }
    }
}
