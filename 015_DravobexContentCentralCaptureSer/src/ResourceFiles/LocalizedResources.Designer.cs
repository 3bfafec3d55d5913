namespace Dravobex.ContentCentral.CaptureService.ResourceFiles {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class LocalizedResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal LocalizedResources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Dravobex.ContentCentral.CaptureService.ResourceFiles.LocalizedResources", typeof(LocalizedResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string SR_AutomatedMessage {
            get {
                return ResourceManager.GetString("SR_AutomatedMessage", resourceCulture);
            }
        }
        
        internal static string SR_CaptureService_DatabaseAvailable {
            get {
                return ResourceManager.GetString("SR_CaptureService_DatabaseAvailable", resourceCulture);
            }
        }
        
        internal static string SR_CaptureService_DatabaseUnavailable {
            get {
                return ResourceManager.GetString("SR_CaptureService_DatabaseUnavailable", resourceCulture);
            }
        }
        
        internal static string SR_CaptureService_EnhancedOcrEngine {
            get {
                return ResourceManager.GetString("SR_CaptureService_EnhancedOcrEngine", resourceCulture);
            }
        }
        
        internal static string SR_CaptureService_Exception {
            get {
                return ResourceManager.GetString("SR_CaptureService_Exception", resourceCulture);
            }
        }
        
        internal static string SR_CaptureService_InnerException {
            get {
                return ResourceManager.GetString("SR_CaptureService_InnerException", resourceCulture);
            }
        }
        
        internal static string SR_CaptureService_OnStart {
            get {
                return ResourceManager.GetString("SR_CaptureService_OnStart", resourceCulture);
            }
        }
        
        internal static string SR_CaptureService_OnStop {
            get {
                return ResourceManager.GetString("SR_CaptureService_OnStop", resourceCulture);
            }
        }
        
        internal static string SR_CaptureService_UnexpectedError {
            get {
                return ResourceManager.GetString("SR_CaptureService_UnexpectedError", resourceCulture);
            }
        }
        
        internal static string SR_ZonalRecognitionMessenger_SendMessage_Body {
            get {
                return ResourceManager.GetString("SR_ZonalRecognitionMessenger_SendMessage_Body", resourceCulture);
            }
        }
        
        internal static string SR_ZonalRecognitionMessenger_SendMessage_BodyCheckCodingQueue {
            get {
                return ResourceManager.GetString("SR_ZonalRecognitionMessenger_SendMessage_BodyCheckCodingQueue", resourceCulture);
            }
        }
        
        internal static string SR_ZonalRecognitionMessenger_SendMessage_Subject {
            get {
                return ResourceManager.GetString("SR_ZonalRecognitionMessenger_SendMessage_Subject", resourceCulture);
            }
        }
    }
}
