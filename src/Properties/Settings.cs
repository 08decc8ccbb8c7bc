/*
 * Exposes the application-scoped setting BSMServiceUrl through one shared Settings.Default
 * instance; its value comes from the configuration, falling back to the declared default.
 */
namespace BSMSuche.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.6.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Created once in the static initializer and wrapped by Synchronized, so all threads share
        /// the same thread-safe instance.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// Base URL of the directory service. The default points at the stand-in on this machine.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:5123/")]
        public string BSMServiceUrl {
            get {
                // The indexer returns object, so it is cast to string; being application-scoped,
                // the setting has no setter.
                return ((string)(this["BSMServiceUrl"]));
            }
        }
    }
}
