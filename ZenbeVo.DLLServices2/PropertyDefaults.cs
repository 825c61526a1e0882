/*
 * Reads the appSettings key/value pairs from the configuration file that belongs to the assembly
 * at AssemblyLocation, once in the constructor, and re-exposes the base class's build-date and
 * version helpers.
 */
using System;
using System.Configuration;

namespace ZenbeVo.DLLServices2
{
    internal class PropertyDefaults : AssemblyLocatorBase
    {
        private KeyValueConfigurationCollection _DllConfigSettings;

        public PropertyDefaults()
        {
            // Opens the configuration paired with that assembly path rather than the host
            // application's own configuration.
            Configuration config = ConfigurationManager.OpenExeConfiguration(AssemblyLocation);
            AppSettingsSection appSettings = (AppSettingsSection)config.GetSection("appSettings");
            _DllConfigSettings = appSettings.Settings;
        }

        public KeyValueConfigurationCollection ValuesCollection
        {
            get { return _DllConfigSettings; }
        }

        /// <summary>
        /// The new modifier hides the inherited member with a wrapper that only delegates to the
        /// base.
        /// </summary>
        public new DateTime GetAssemblyBuildDate(DateTimeKind pdtmKind)
        {
            return base.GetAssemblyBuildDate(pdtmKind);
        }

        public new string GetAssemblyVersionString()
        {
            return base.GetAssemblyVersionString();
        }
    }
}
