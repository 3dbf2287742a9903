namespace Ixbeza.AdvancedModuleAccessPlugin.Resources {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class TextResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal TextResources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Ixbeza.AdvancedModuleAccessPlugin.Resources.TextResources", typeof(TextResources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Locate.
        /// </summary>
        internal static string ButtonActivateLocatingText {
            get {
                return ResourceManager.GetString("ButtonActivateLocatingText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stop locating.
        /// </summary>
        internal static string ButtonDeactivateLocatingText {
            get {
                return ResourceManager.GetString("ButtonDeactivateLocatingText", resourceCulture);
            }
        }
    }
}
