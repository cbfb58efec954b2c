namespace Logging.Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Logging.Resources.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string Logging_error {
            get {
                return ResourceManager.GetString("Logging_error", resourceCulture);
            }
        }
        
        internal static string Logging_level_unknown {
            get {
                return ResourceManager.GetString("Logging_level_unknown", resourceCulture);
            }
        }
        
        internal static string Logging_setLevelLimit_critical {
            get {
                return ResourceManager.GetString("Logging_setLevelLimit_critical", resourceCulture);
            }
        }
        
        internal static string Logging_setLevelLimit_error {
            get {
                return ResourceManager.GetString("Logging_setLevelLimit_error", resourceCulture);
            }
        }
        
        internal static string Logging_setLevelLimit_information {
            get {
                return ResourceManager.GetString("Logging_setLevelLimit_information", resourceCulture);
            }
        }
        
        internal static string Logging_setLevelLimit_verbose {
            get {
                return ResourceManager.GetString("Logging_setLevelLimit_verbose", resourceCulture);
            }
        }
        
        internal static string Logging_setLevelLimit_warning {
            get {
                return ResourceManager.GetString("Logging_setLevelLimit_warning", resourceCulture);
            }
        }
    }
}
