namespace RecognizePagesAndFields.Rul.Properties {
    
    
    /// <summary>
    ///   The compiled defaults that RulesetBase reads when the .config file lacks a key. It holds
    ///   no setting of its own, so every caller takes its own fallback.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
    }
}
