namespace Date2FN.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0." +
        "0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("White,DarkRed")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public global::ZenbeVo.ConsoleAppAids.MessageInColor ErrorMessageColors {
            get {
                return ((global::ZenbeVo.ConsoleAppAids.MessageInColor)(this["ErrorMessageColors"]));
            }
        }
    }
}
