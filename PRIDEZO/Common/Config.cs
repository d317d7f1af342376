using System;
using System.Configuration;

namespace PRIDEZO.Common
{
    /// <summary>
    /// Reads and writes the appSettings of the running program's config file.
    /// </summary>
    public static class Config
    {
        /// <summary>
        /// get the setting, "" when it is not set.
        /// </summary>
        public static string GetConfig(string key)
        {
            KeyValueConfigurationElement setting = Open().AppSettings.Settings[key];
            return setting == null ? "" : setting.Value;
        }

        // the file is read anew each time, so a setting written by SetConfig is read back at once.
        static Configuration Open()
        {
            ExeConfigurationFileMap map = new ExeConfigurationFileMap() { ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile };
            return ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
        }

        /// <summary>
        /// write the setting into the config file; GetConfig reads it back at once.
        /// </summary>
        public static void SetConfig(string key, string value)
        {
            Configuration config = Open();
            if (config.AppSettings.Settings[key] == null)
                config.AppSettings.Settings.Add(key, value);
            else
                config.AppSettings.Settings[key].Value = value;
            config.Save(ConfigurationSaveMode.Modified);
        }
    }
}
