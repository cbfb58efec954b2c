namespace UDS.Resources {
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("UDS.Resources.Strings", typeof(Strings).Assembly);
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
        
        internal static string Log_NRC_BRR {
            get {
                return ResourceManager.GetString("Log_NRC_BRR", resourceCulture);
            }
        }

		internal static string Log_NRC_BSNC {
			get {
				return ResourceManager.GetString("Log_NRC_BSNC", resourceCulture);
			}
		}

		internal static string Log_NRC_CNC {
			get {
				return ResourceManager.GetString("Log_NRC_CNC", resourceCulture);
			}
		}

		internal static string Log_NRC_EINR {
			get {
				return ResourceManager.GetString("Log_NRC_EINR", resourceCulture);
			}
		}

		internal static string Log_NRC_EIR {
			get {
				return ResourceManager.GetString("Log_NRC_EIR", resourceCulture);
			}
		}

		internal static string Log_NRC_ENOA {
			get {
				return ResourceManager.GetString("Log_NRC_ENOA", resourceCulture);
			}
		}

		internal static string Log_NRC_ERTTL {
			get {
				return ResourceManager.GetString("Log_NRC_ERTTL", resourceCulture);
			}
		}

		internal static string Log_NRC_FPEORA {
			get {
				return ResourceManager.GetString("Log_NRC_FPEORA", resourceCulture);
			}
		}
		        
		internal static string Log_NRC_GPF {
			get {
				return ResourceManager.GetString("Log_NRC_GPF", resourceCulture);
			}
		}

		internal static string Log_NRC_GR {
			get {
				return ResourceManager.GetString("Log_NRC_GR", resourceCulture);
			}
		}
		
		internal static string Log_NRC_IK {
			get {
				return ResourceManager.GetString("Log_NRC_IK", resourceCulture);
			}
		}
		
		internal static string Log_NRC_IMLOIF {
			get {
				return ResourceManager.GetString("Log_NRC_IMLOIF", resourceCulture);
			}
		}

		internal static string Log_NRC_NRFSC {
			get {
				return ResourceManager.GetString("Log_NRC_NRFSC", resourceCulture);
			}
		}
		
		internal static string Log_NRC_PR {
			get {
				return ResourceManager.GetString("Log_NRC_PR", resourceCulture);
			}
		}
		
		internal static string Log_NRC_RCRRP {
			get {
				return ResourceManager.GetString("Log_NRC_RCRRP", resourceCulture);
			}
		}
		
		internal static string Log_NRC_received {
			get {
				return ResourceManager.GetString("Log_NRC_received", resourceCulture);
			}
		}
		
		internal static string Log_NRC_ROOR {
			get {
				return ResourceManager.GetString("Log_NRC_ROOR", resourceCulture);
			}
		}
		
		internal static string Log_NRC_RPMTH {
			get {
				return ResourceManager.GetString("Log_NRC_RPMTH", resourceCulture);
			}
		}
		
		internal static string Log_NRC_RPMTL {
			get {
				return ResourceManager.GetString("Log_NRC_RPMTL", resourceCulture);
			}
		}
		
		internal static string Log_NRC_RSE {
			get {
				return ResourceManager.GetString("Log_NRC_RSE", resourceCulture);
			}
		}
		
		internal static string Log_NRC_RTDNE {
			get {
				return ResourceManager.GetString("Log_NRC_RTDNE", resourceCulture);
			}
		}
		
		internal static string Log_NRC_RTL {
			get {
				return ResourceManager.GetString("Log_NRC_RTL", resourceCulture);
			}
		}
		
		internal static string Log_NRC_SAD {
			get {
				return ResourceManager.GetString("Log_NRC_SAD", resourceCulture);
			}
		}
		
		internal static string Log_NRC_SFNS {
			get {
				return ResourceManager.GetString("Log_NRC_SFNS", resourceCulture);
			}
		}
		
		internal static string Log_NRC_SFNSIAS {
			get {
				return ResourceManager.GetString("Log_NRC_SFNSIAS", resourceCulture);
			}
		}
		
		internal static string Log_NRC_SLNIP {
			get {
				return ResourceManager.GetString("Log_NRC_SLNIP", resourceCulture);
			}
		}
		
		internal static string Log_NRC_SNS {
			get {
				return ResourceManager.GetString("Log_NRC_SNS", resourceCulture);
			}
		}
		
		internal static string Log_NRC_SNSIAS {
			get {
				return ResourceManager.GetString("Log_NRC_SNSIAS", resourceCulture);
			}
		}
		
		internal static string Log_NRC_TCCL {
			get {
				return ResourceManager.GetString("Log_NRC_TCCL", resourceCulture);
			}
		}
		
		internal static string Log_NRC_TDS {
			get {
				return ResourceManager.GetString("Log_NRC_TDS", resourceCulture);
			}
		}
		
		internal static string Log_NRC_TEMPTH {
			get {
				return ResourceManager.GetString("Log_NRC_TEMPTH", resourceCulture);
			}
		}
		
		internal static string Log_NRC_TEMPTL {
			get {
				return ResourceManager.GetString("Log_NRC_TEMPTL", resourceCulture);
			}
		}
		
		internal static string Log_NRC_TPTH {
			get {
				return ResourceManager.GetString("Log_NRC_TPTH", resourceCulture);
			}
		}
		
		internal static string Log_NRC_TPTL {
			get {
				return ResourceManager.GetString("Log_NRC_TPTL", resourceCulture);
			}
		}
		
		internal static string Log_NRC_TRNIG {
			get {
				return ResourceManager.GetString("Log_NRC_TRNIG", resourceCulture);
			}
		}
		
		internal static string Log_NRC_TRNIN {
			get {
				return ResourceManager.GetString("Log_NRC_TRNIN", resourceCulture);
			}
		}
		
		internal static string Log_NRC_UDNA {
			get {
				return ResourceManager.GetString("Log_NRC_UDNA", resourceCulture);
			}
		}
		
		internal static string Log_NRC_unknown {
			get {
				return ResourceManager.GetString("Log_NRC_unknown", resourceCulture);
			}
		}
		
		internal static string Log_NRC_VSTH {
			get {
				return ResourceManager.GetString("Log_NRC_VSTH", resourceCulture);
			}
		}
		
		internal static string Log_NRC_VSTL {
			get {
				return ResourceManager.GetString("Log_NRC_VSTL", resourceCulture);
			}
		}
		
		internal static string Log_NRC_VTH {
			get {
				return ResourceManager.GetString("Log_NRC_VTH", resourceCulture);
			}
		}
		
		internal static string Log_NRC_VTL {
			get {
				return ResourceManager.GetString("Log_NRC_VTL", resourceCulture);
			}
		}
		
		internal static string Log_NRC_WBSC {
			get {
				return ResourceManager.GetString("Log_NRC_WBSC", resourceCulture);
			}
		}
		
		internal static string Log_NRC_WrongSID {
			get {
				return ResourceManager.GetString("Log_NRC_WrongSID", resourceCulture);
			}
		}
		
		internal static string Log_SID_AccessTimingParameter {
			get {
				return ResourceManager.GetString("Log_SID_AccessTimingParameter", resourceCulture);
			}
		}
		
		internal static string Log_SID_ClearDiagnosticInformation {
			get {
				return ResourceManager.GetString("Log_SID_ClearDiagnosticInformation", resourceCulture);
			}
		}
		
		internal static string Log_SID_CommunicationControl {
			get {
				return ResourceManager.GetString("Log_SID_CommunicationControl", resourceCulture);
			}
		}
		
		internal static string Log_SID_ControlDTCSetting {
			get {
				return ResourceManager.GetString("Log_SID_ControlDTCSetting", resourceCulture);
			}
		}
		
		internal static string Log_SID_DiagnosticSessionControl {
			get {
				return ResourceManager.GetString("Log_SID_DiagnosticSessionControl", resourceCulture);
			}
		}
		
		internal static string Log_SID_DynamicallyDefineDataIdentifier {
			get {
				return ResourceManager.GetString("Log_SID_DynamicallyDefineDataIdentifier", resourceCulture);
			}
		}
		
		internal static string Log_SID_ECUReset {
			get {
				return ResourceManager.GetString("Log_SID_ECUReset", resourceCulture);
			}
		}
		
		internal static string Log_SID_InputOutputControlByIdentifier {
			get {
				return ResourceManager.GetString("Log_SID_InputOutputControlByIdentifier", resourceCulture);
			}
		}
		
		internal static string Log_SID_LinkControl {
			get {
				return ResourceManager.GetString("Log_SID_LinkControl", resourceCulture);
			}
		}
		
		internal static string Log_SID_ReadDataByIdentifier {
			get {
				return ResourceManager.GetString("Log_SID_ReadDataByIdentifier", resourceCulture);
			}
		}
		
		internal static string Log_SID_ReadDataByPeriodicIdentifier {
			get {
				return ResourceManager.GetString("Log_SID_ReadDataByPeriodicIdentifier", resourceCulture);
			}
		}
		
		internal static string Log_SID_ReadDTCInformation {
			get {
				return ResourceManager.GetString("Log_SID_ReadDTCInformation", resourceCulture);
			}
		}
		
		internal static string Log_SID_ReadMemoryByAddress {
			get {
				return ResourceManager.GetString("Log_SID_ReadMemoryByAddress", resourceCulture);
			}
		}
		
		internal static string Log_SID_ReadScalingDataByIdentifier {
			get {
				return ResourceManager.GetString("Log_SID_ReadScalingDataByIdentifier", resourceCulture);
			}
		}
		
		internal static string Log_SID_RequestDownload {
			get {
				return ResourceManager.GetString("Log_SID_RequestDownload", resourceCulture);
			}
		}
		
		internal static string Log_SID_RequestFileTransfer {
			get {
				return ResourceManager.GetString("Log_SID_RequestFileTransfer", resourceCulture);
			}
		}
		
		internal static string Log_SID_requestSent {
			get {
				return ResourceManager.GetString("Log_SID_requestSent", resourceCulture);
			}
		}
		
		internal static string Log_SID_RequestTransferExit {
			get {
				return ResourceManager.GetString("Log_SID_RequestTransferExit", resourceCulture);
			}
		}
		
		internal static string Log_SID_RequestUpload {
			get {
				return ResourceManager.GetString("Log_SID_RequestUpload", resourceCulture);
			}
		}
		
		internal static string Log_SID_ResponseOnEvent {
			get {
				return ResourceManager.GetString("Log_SID_ResponseOnEvent", resourceCulture);
			}
		}
		
		internal static string Log_SID_RoutineControl {
			get {
				return ResourceManager.GetString("Log_SID_RoutineControl", resourceCulture);
			}
		}
		
		internal static string Log_SID_SecuredDataTransmission {
			get {
				return ResourceManager.GetString("Log_SID_SecuredDataTransmission", resourceCulture);
			}
		}
		
		internal static string Log_SID_SecurityAccess {
			get {
				return ResourceManager.GetString("Log_SID_SecurityAccess", resourceCulture);
			}
		}
		
		internal static string Log_SID_TesterPresent {
			get {
				return ResourceManager.GetString("Log_SID_TesterPresent", resourceCulture);
			}
		}
		
		internal static string Log_SID_TransferData {
			get {
				return ResourceManager.GetString("Log_SID_TransferData", resourceCulture);
			}
		}
		
		internal static string Log_SID_unknown {
			get {
				return ResourceManager.GetString("Log_SID_unknown", resourceCulture);
			}
		}
		
		internal static string Log_SID_WriteDataByIdentifier {
			get {
				return ResourceManager.GetString("Log_SID_WriteDataByIdentifier", resourceCulture);
			}
		}
		
		internal static string Log_SID_WriteMemoryByAddress {
			get {
				return ResourceManager.GetString("Log_SID_WriteMemoryByAddress", resourceCulture);
			}
		}

		internal static string Log_UDS_SeedLevelIncorrect {
			get {
				return ResourceManager.GetString("Log_UDS_SeedLevelIncorrect", resourceCulture);
			}
		}
    }
}
