namespace SolvoTra.Plugins.DataStorage.Resources {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class TextResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal TextResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SolvoTra.Plugins.DataStorage.Resources.TextResources", typeof(TextResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string Clearsthedatastorageviewandempties {
            get {
                return ResourceManager.GetString("Clearsthedatastorageviewandempties", resourceCulture);
            }
        }
        
        public static string Opendatastoragecontent {
            get {
                return ResourceManager.GetString("Opendatastoragecontent", resourceCulture);
            }
        }
        
        public static string Opensaserializeddata {
            get {
                return ResourceManager.GetString("Opensaserializeddata", resourceCulture);
            }
        }
        
        public static string ParameterChecksum {
            get {
                return ResourceManager.GetString("ParameterChecksum", resourceCulture);
            }
        }
        
        public static string ParametersstoredintheDataStorage {
            get {
                return ResourceManager.GetString("ParametersstoredintheDataStorage", resourceCulture);
            }
        }
        
        public static string Readouttheactualdatastoragecontent {
            get {
                return ResourceManager.GetString("Readouttheactualdatastoragecontent", resourceCulture);
            }
        }
        
        public static string Saveserializedata {
            get {
                return ResourceManager.GetString("Saveserializedata", resourceCulture);
            }
        }
        
        public static string sClearDataStorage {
            get {
                return ResourceManager.GetString("sClearDataStorage", resourceCulture);
            }
        }
        
        public static string sClearDS {
            get {
                return ResourceManager.GetString("sClearDS", resourceCulture);
            }
        }
        
        public static string sData {
            get {
                return ResourceManager.GetString("sData", resourceCulture);
            }
        }
        
        public static string sDataStorageHeader {
            get {
                return ResourceManager.GetString("sDataStorageHeader", resourceCulture);
            }
        }
        
        public static string sDeviceId {
            get {
                return ResourceManager.GetString("sDeviceId", resourceCulture);
            }
        }
        
        public static string Serializethecurrentdata {
            get {
                return ResourceManager.GetString("Serializethecurrentdata", resourceCulture);
            }
        }
        
        public static string sFunctionId {
            get {
                return ResourceManager.GetString("sFunctionId", resourceCulture);
            }
        }
        
        public static string sIndex {
            get {
                return ResourceManager.GetString("sIndex", resourceCulture);
            }
        }
        
        public static string sLength {
            get {
                return ResourceManager.GetString("sLength", resourceCulture);
            }
        }
        
        public static string sOpenDS {
            get {
                return ResourceManager.GetString("sOpenDS", resourceCulture);
            }
        }
        
        public static string sReaddatastorage {
            get {
                return ResourceManager.GetString("sReaddatastorage", resourceCulture);
            }
        }
        
        public static string sReadDS {
            get {
                return ResourceManager.GetString("sReadDS", resourceCulture);
            }
        }
        
        public static string sSaveDS {
            get {
                return ResourceManager.GetString("sSaveDS", resourceCulture);
            }
        }
        
        public static string sSubindex {
            get {
                return ResourceManager.GetString("sSubindex", resourceCulture);
            }
        }
        
        public static string sVendorId {
            get {
                return ResourceManager.GetString("sVendorId", resourceCulture);
            }
        }
        
        public static string sWriteDS {
            get {
                return ResourceManager.GetString("sWriteDS", resourceCulture);
            }
        }
        
        public static string Writethespecifieddatastoragecontent {
            get {
                return ResourceManager.GetString("Writethespecifieddatastoragecontent", resourceCulture);
            }
        }
    }
}
