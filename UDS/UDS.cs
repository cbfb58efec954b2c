/*
 * Builds request messages as a service id plus a parameter byte array, and turns raw response
 * bytes back into UdsMessage values. A request builder fills Sid and Parameters but never puts the
 * service id byte into Parameters. A response goes through InterpretMessage, which splits it into
 * a negative code or a response id plus the remaining bytes. InterpretResponse then classifies the
 * result by comparing it with the id that GetPositiveResponseId derives from the request id. The
 * only shared state is the logger; the timing properties are fixed values that nothing in this
 * class reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using log4net;

namespace UDS
{
  /// <summary>
  /// Static and top-level so that GetPositiveResponseId and InterpretResponse can be called as
  /// extension methods on a SID value, e.g. SID.ReadDataByIdentifier.GetPositiveResponseId().
  /// </summary>
  public static class UDS
  {
    /// <summary>
    /// Named after the declaring type; written only when a seed level is out of range and when a
    /// negative response echoes a different service id.
    /// </summary>
    private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    /// <summary>
    /// Input to WriteDataByIdentifier, which sends Identifier high byte first and then the Value
    /// bytes unchanged.
    /// </summary>
    public class ValueInfo
    {
      public ushort Identifier { get; set; }
      public byte[] Address { get; set; }
      public byte[] Value { get; set; }
    }

    /// <summary>
    /// One shape serves requests and decoded responses. In a decoded negative response IsNrc is
    /// true and Nrc is set, but Sid keeps its default of 0. In a positive one IsNrc is false and
    /// Sid holds the response id.
    /// </summary>
    public class UdsMessage
    {
      public bool IsNrc { get; set; }
      public SID Sid { get; set; }
      public NRC Nrc { get; set; }
      /// <summary>
      /// For a request, the bytes after the service id. For a positive response, the bytes after
      /// the response id. For a negative response, the bytes from the code byte onward, so the code
      /// appears both here and in Nrc.
      /// </summary>
      public byte[] Parameters { get; set; }
    }

    /// <summary>
    /// 16-bit data identifiers. ReadDataByIdentifier takes plain ushort values, so these must be
    /// cast before being passed.
    /// </summary>
    public enum TallatraIdentifier : ushort
    {
      PCBManufacturingDate = 0x0322,
      ProductNumber = 0xF198,
      PCBNumber = 0xF191,
      PCBVersion = 0xF193,
      BarCode = 0xF197,
      WorkshopNumber = 0xF195,
      FrequencyInputs = 0xFD10,
      AnalogInputs = 0xFD01,
      SoftwareHardwareVersion = 0xF194,
      EEPROMVersion = 0x0405,
      PCBAVersion = 0xF196,
      PCBAManufacturingDate = 0x0323,
      ProductManufacturingDate = 0x0324,
      PCBAPartNumber = 0xF192,
      ProductPartNumber = 0xF116,
      VIN = 0xF190,
      UnderVoltageThresLower = 0xFDCE,
      AUXADCIn_X = 0xFDC8,
      ReqODOInterval = 0xFDD8,
      Timeout2 = 0xFDD6,
      IntervalTime = 0xFDD7,
      Timeout1 = 0xFDD5,
      TargetAddress = 0xFDD4,
      Priority = 0xFDD3,
      SourceAddress = 0xFDD2,
      OverVoltageThresUpper = 0xFDD1,
      OverVoltageThresLower = 0xFDD0,
      UnderVoltageThresUpper = 0xFDCF,
      SMGaugeIn_Y = 0xFDCD,
      SMGaugeIn_X = 0xFDCC,
      VariantInformation = 0xFDCB,
      AnalogInErr_Lo = 0xFDCA,
      AnalogInErr_Hi = 0xFDC9,
      AUXValueOut_Y = 0xFDC7,
      FuelErrThres_High = 0xFDC6,
      FuelErrThres_Low = 0xFDC5,
      FuelVolValIn_Y = 0xFDC4,
      FuelVolAIn_X = 0xFDC3,
      VelMaxVel = 0xFDC2,
      VelMinMove = 0xFDC1,
      ServiceReminder = 0xFDC0,
      WelcomeLog = 0xFDBF,
      LCDTimeout = 0xFDBE,
      RollModeTacho = 0xFDBD,
      RollModeSpeed = 0xFDBC,
      RGBLCD = 0xFDBB,
      RGBDial = 0xFDBA,
      IGNFilter = 0xFDB9,
      PulseFactor_HB = 0xFDB8,
      PulseFactor_LB = 0xFDB7,
      AlarmHyst = 0xFDB6,
      AlarmThresholdBlow = 0xFDB5,
      AlarmThresholdAbove = 0xFDB4,
      AlarmEnable = 0xFDB3,
      DimmingLevel = 0xFDB2,
      WarningStatus = 0xFDB1,
      GeneralConfig = 0xFDB0,
      HazardTellTaleInput = 0xFDE3,
      IlluminationStatus = 0xFDEA,
      BatteryStatus = 0xFDE9,
      IO_LCDIlluminationControl = 0xFD6B,
      IO_EHCValue = 0xFD65,
      IO_NoOfPulses = 0xFD24,
      IO_DriveStepperMotor = 0xFD51,
      IO_IlluminationOnOffControl = 0xFDA6,
      IO_WorkshopNo = 0xFD69,
      IO_ChangeMenuTimeConstant = 0xFD66,
      IO_OdometerValue = 0xFD23,
      IO_OdometerCANSendRequestInterval = 0xFD64,
      IO_AlarmThresholds = 0xFD63,
      IO_EngineSpeedThreshold = 0xFD62,
      IO_FilterIgnitionPhase = 0xFD61,
      IO_DialIlluminationColor = 0x0505,
      IO_DimmingLevel = 0x0504,
      IO_SignalSource = 0xFD60,
      IO_BuzzerOutput = 0xFD30,
      IO_GaugesFullSweep = 0xFD50,
      IO_HazardTelltale = 0xFD40,
      IO_DialIlluminationControl = 0x0501
    }

    public enum ControlType : byte
    {
      EnableRxAndTx = 0x00,
      EnableRxAndDisableTx = 0x01,
      DisableRxAndEnableTx = 0x02,
      DisableRxAndTx = 0x03,
      EnableRxAndDisableTxWithEnhancedAddressInformation = 0x04,
      EnableRxAndTxWithEnhancedAddressInformation = 0x05
    }

    public enum DataFormatIdentifier : byte
    {
      Standard = 0x00
    }

    public enum DTCSettingType : byte
    {
      On = 0x01,
      Off = 0x02
    }

    public enum LinkControlModeIdentifier : byte
    {
      PC9600Baud = 0x01,
      PC19200Baud = 0x02,
      PC38400Baud = 0x03,
      PC57600Baud = 0x04,
      PC115200Baud = 0x05,
      CAN125000Baud = 0x10,
      CAN250000Baud = 0x11,
      CAN500000Baud = 0x12,
      CAN1000000Baud = 0x13,
      ProgrammingSetup = 0x20
    }

    public enum LinkControlType : byte
    {
      VerifyModeTransitionWithFixedParameter = 0x01,
      VerifyModeTransitionWithSpecificParameter = 0x02,
      TransitionMode = 0x03
    }

    /// <summary>
    /// The third byte of a negative response, as decoded by InterpretMessage. NOT_DECLARED is set
    /// only when that decoding throws.
    /// </summary>
    public enum NRC : byte
    {
      PR = 0x00,
      GR = 0x10,
      SNS = 0x11,
      SFNS = 0x12,
      IMLOIF = 0x13,
      RTL = 0x14,
      BRR = 0x21,
      CNC = 0x22,
      RSE = 0x24,
      NRFSC = 0x25,
      FPEORA = 0x26,
      ROOR = 0x31,
      SAD = 0x33,
      IK = 0x35,
      ENOA = 0x36,
      RTDNE = 0x37,
      UDNA = 0x70,
      TDS = 0x71,
      GPF = 0x72,
      WBSC = 0x73,
      RCRRP = 0x78,
      SFNSIAS = 0x7E,
      SNSIAS = 0x7F,
      RPMTH = 0x81,
      RPMTL = 0x82,
      EIR = 0x83,
      EINR = 0x84,
      ERTTL = 0x85,
      TEMPTH = 0x86,
      TEMPTL = 0x87,
      VSTH = 0x88,
      VSTL = 0x89,
      TPTH = 0x8A,
      TPTL = 0x8B,
      TRNIN = 0x8C,
      TRNIG = 0x8D,
      BSNC = 0x8F,
      SLNIP = 0x90,
      TCCL = 0x91,
      VTH = 0x92,
      VTL = 0x93,
      NOT_DECLARED = 0xFF
    }

    public enum ResetVariant : byte
    {
      HardReset = 0x01,
      KeyOffOnReset = 0x02,
      SoftReset = 0x03,
      EnableRapidPowerShutDown = 0x04,
      DisableRapidPowerShutDown = 0x05
    }

    /// <summary>
    /// Results returned by InterpretResponse; no builder here writes these values into a message.
    /// </summary>
    public enum ResponseStatus : byte
    {
      PositiveResponse = 0x00,
      NegativeResponse = 0x55,
      UnknownResponse = 0xFF
    }

    public enum RoutineControlType : byte
    {
      StartRoutine = 0x01,
      StopRoutine = 0x02,
      RequestRoutineResults = 0x03
    }

    /// <summary>
    /// Holds request ids and their response ids (_PR) in one enum. A response id is the request id
    /// plus 0x40, e.g. ReadDataByIdentifier 0x22 and ReadDataByIdentifier_PR 0x62.
    /// </summary>
    public enum SID : byte
    {
      DiagnosticSessionControl = 0x10,
      ECUReset = 0x11,
      SecurityAccess = 0x27,
      CommunicationControl = 0x28,
      TesterPresent = 0x3E,
      AccessTimingParameter = 0x83,
      SecuredDataTransmission = 0x84,
      ControlDTCSetting = 0x85,
      ResponseOnEvent = 0x86,
      LinkControl = 0x87,
      ReadDataByIdentifier = 0x22,
      ReadMemoryByAddress = 0x23,
      ReadScalingDataByIdentifier = 0x24,
      ReadDataByPeriodicIdentifier = 0x2A,
      DynamicallyDefineDataIdentifier = 0x2C,
      WriteDataByIdentifier = 0x2E,
      WriteMemoryByAddress = 0x3D,
      ClearDiagnosticInformation = 0x14,
      ReadDTCInformation = 0x19,
      InputOutputControlByIdentifier = 0x2F,
      RoutineControl = 0x31,
      RequestDownload = 0x34,
      RequestUpload = 0x35,
      TransferData = 0x36,
      RequestTransferExit = 0x37,
      RequestFileTransfer = 0x38,

      DiagnosticSessionControl_PR = 0x50,
      ECUReset_PR = 0x51,
      SecurityAccess_PR = 0x67,
      CommunicationControl_PR = 0x68,
      TesterPresent_PR = 0x7E,
      AccessTimingParameter_PR = 0xC3,
      SecuredDataTransmission_PR = 0xC4,
      ControlDTCSetting_PR = 0xC5,
      ResponseOnEvent_PR = 0xC6,
      LinkControl_PR = 0xC7,
      ReadDataByIdentifier_PR = 0x62,
      ReadMemoryByAddress_PR = 0x63,
      ReadScalingDataByIdentifier_PR = 0x64,
      ReadDataByPeriodicIdentifier_PR = 0x6A,
      DynamicallyDefineDataIdentifier_PR = 0x6C,
      WriteDataByIdentifier_PR = 0x6E,
      WriteMemoryByAddress_PR = 0x7D,
      ClearDiagnosticInformation_PR = 0x54,
      ReadDTCInformation_PR = 0x59,
      InputOutputControlByIdentifier_PR = 0x6F,
      RoutineControl_PR = 0x71,
      RequestDownload_PR = 0x74,
      RequestUpload_PR = 0x75,
      TransferData_PR = 0x76,
      RequestTransferExit_PR = 0x77,
      RequestFileTransfer_PR = 0x78,

      NOT_DECLARED = 0xFF
    }

    public enum SessionType : byte
    {
      DefaultSession = 0x01,
      ProgrammingSession = 0x02,
      ExtendedDiagnosticSession = 0x03,
      SafetySystemDiagnosticSession = 0x04,
      CustomerSession = 0x40
    }

    /// <summary>
    /// The first byte that marks a negative response; InterpretMessage branches on it.
    /// </summary>
    public static byte NegResp
    {
      get { return 0x7F; }
    }

    /// <summary>
    /// This and the following timing values are constants for callers. The Rcrrp and Brr prefixes
    /// match the NRC members RCRRP and BRR. No method in this class reads any of them.
    /// </summary>
    public static int StandardResponseTimeout
    {
      get { return 500; }
    }

    public static int RcrrpResponseTimeout
    {
      get { return 4000; }
    }

    public static int RcrrpResponseMultTimeout
    {
      get { return 30000; }
    }

    public static int BrrResponseWaitingTime
    {
      get { return 10; }
    }

    public static int BrrResponseTimeout
    {
      get { return 100; }
    }

    /// <summary>
    /// Returns a request with one parameter byte equal to the level, e.g. level 1 gives Parameters
    /// {0x01}. An out-of-range level gives null after logging, so the result must be checked before
    /// use.
    /// </summary>
    public static UdsMessage SecurityAccess_RequestSeed(uint securityLevel)
    {
      UdsMessage uds = new UdsMessage();
      uds.Parameters = new byte[1];
      uds.Sid = SID.SecurityAccess;

      // The parameter is a uint, so it cannot be negative. Only 1 through 33 pass this check, and
      // 33 still fits in the byte written below.
      if (securityLevel > 33 || securityLevel == 0)
      {
        uds = null;
        log.Error(Resources.Strings.Log_UDS_SeedLevelIncorrect + ": " + securityLevel);
      }
      else
      {
        uds.Parameters[0] = (byte)securityLevel;
      }

      return uds;
    }

    /// <summary>
    /// The key's Length is read before the level is checked, so key must not be null even when the
    /// level is invalid. An invalid level returns null without logging, unlike
    /// SecurityAccess_RequestSeed.
    /// </summary>
    public static UdsMessage SecurityAccess_SendKey(uint seedLevel, byte[] key)
    {
      UdsMessage uds = new UdsMessage();
      uds.Parameters = new byte[1 + key.Length];
      uds.Sid = SID.SecurityAccess;

      if (seedLevel > 33 || seedLevel == 0)
      {
        uds = null;
      }
      else
      {
        // The sub-function is the seed level plus one, e.g. seed level 1 with key {AA BB} gives
        // Parameters {02 AA BB}. The largest accepted level, 33, gives 34, which still fits in a
        // byte.
        uds.Parameters[0] = (byte)(seedLevel + 1);
        Array.Copy(key, 0, uds.Parameters, 1, key.Length);
      }

      return uds;
    }

    /// <summary>
    /// Always produces exactly one parameter byte equal to the chosen session's value.
    /// </summary>
    public static UdsMessage DiagnosticSessionControl(SessionType sessionType)
    {
      UdsMessage uds = new UdsMessage();
      List<byte> parameters = new List<byte>();
      
      uds.Sid = SID.DiagnosticSessionControl;

      switch(sessionType)
      {
        case SessionType.DefaultSession:
        // A value cast from an undefined byte, e.g. (SessionType)0x05, also lands here and is sent
        // as 0x01.
        default:
          parameters.Add((byte)SessionType.DefaultSession);
          break;
        case SessionType.ProgrammingSession:
          parameters.Add((byte)SessionType.ProgrammingSession);
          break;
        case SessionType.ExtendedDiagnosticSession:
          parameters.Add((byte)SessionType.ExtendedDiagnosticSession);
          break;
        case SessionType.SafetySystemDiagnosticSession:
          parameters.Add((byte)SessionType.SafetySystemDiagnosticSession);
          break;
        case SessionType.CustomerSession:
          parameters.Add((byte)SessionType.CustomerSession);
          break;
      }

      uds.Parameters = parameters.ToArray();

      return uds;
    }

    /// <summary>
    /// Writes each identifier as two bytes, high byte first, in list order. For example, {0xF190,
    /// 0xF198} gives F1 90 F1 98. An empty list gives empty Parameters, and a duplicate identifier
    /// is sent twice.
    /// </summary>
    public static UdsMessage ReadDataByIdentifier(List<ushort> identifier)
    {
      UdsMessage uds = new UdsMessage();
      List<byte> parameters = new List<byte>();

      uds.Sid = SID.ReadDataByIdentifier;

      foreach (ushort id in identifier)
      {
        // Shifting by 8 keeps the upper byte; the plain cast on the next line keeps the lower one.
        byte highByte = (byte)(id >> 8);
        byte lowByte = (byte)id;
        parameters.Add(highByte);
        parameters.Add(lowByte);
      }

      uds.Parameters = parameters.ToArray();
      return uds;
    }

    /// <summary>
    /// Adds no separators, format bytes or lengths: Parameters is the arrays' bytes back to back,
    /// so {01 02} and {03} give 01 02 03. Any structure inside the address bytes has to be present
    /// in the arrays already.
    /// </summary>
    public static UdsMessage ReadMemoryByAddress(List<byte[]> addresses)
    {
      UdsMessage uds = new UdsMessage();
      List<byte> parameters = new List<byte>();

      uds.Sid = SID.ReadMemoryByAddress;

      foreach (byte[] address in addresses)
      {
        parameters.AddRange(address.ToList());
      }

      uds.Parameters = parameters.ToArray();
      return uds;
    }

    /// <summary>
    /// Produces identifier high byte, low byte, then the value. For example, Identifier 0xF190 with
    /// Value {0x41 0x42} gives F1 90 41 42. Value must not be null, because its Length is read.
    /// </summary>
    public static UdsMessage WriteDataByIdentifier(ValueInfo command)
    {
      UdsMessage uds = new UdsMessage();
      List<byte> parameters = new List<byte>();

      uds.Sid = SID.WriteDataByIdentifier;

      byte highByte = (byte)(command.Identifier >> 8);
      byte lowByte = (byte)command.Identifier;

      parameters.Add(highByte);
      parameters.Add(lowByte);
      
      for(int i = 0; i < command.Value.Length; i++)
      {
        parameters.Add(command.Value[i]);
      }

      uds.Parameters = parameters.ToArray();

      return uds;
    }

    /// <summary>
    /// Toggles the response bit in either direction: if bit 6 (0x40) is set it is removed,
    /// otherwise it is added. So 0x22 gives 0x62, 0x62 gives 0x22, and 0x10 gives 0x50.
    /// </summary>
    public static byte GetPositiveResponseId(this SID sid)
    {
      byte id = (byte)sid;

      // Adding 0x40 only happens when bit 6 is clear, which means the byte is at most 0xBF.
      // Subtracting only happens when that bit is set, which means the byte is at least 0x40. So
      // the byte arithmetic never wraps.
      if(((id >> 6) & 0x01) == 0x01)
      {
        id -= 0x40;
      }
      else
      {
        id += 0x40;
      }

      return id;
    }

    /// <summary>
    /// Pairs with InterpretMessage. A negative flag wins regardless of Sid. Otherwise the decoded
    /// Sid must equal the request id plus 0x40, e.g. request 0x22 needs 0x62. Anything else,
    /// including an id that is not declared, is unknown.
    /// </summary>
    public static ResponseStatus InterpretResponse(this SID requestSid, UdsMessage message)
    {
      byte responseSid = GetPositiveResponseId(requestSid);

      ResponseStatus status = ResponseStatus.UnknownResponse;

      // No check is made here that the negative response belongs to this request; InterpretMessage
      // only logs a mismatch, and every code, RCRRP included, is reported as NegativeResponse.
      if (message.IsNrc)
      {
        status = ResponseStatus.NegativeResponse;
      }
      else if ((byte)message.Sid == responseSid)
      {
        status = ResponseStatus.PositiveResponse;
      }
      else
      {
        status = ResponseStatus.UnknownResponse;
      }

      return status;
    }

    /// <summary>
    /// sid is the request id and is consulted only for a negative response, where the second byte
    /// should echo it. The layout 7F 22 31 gives IsNrc true, Nrc ROOR (0x31) and Parameters {31}.
    /// The layout 62 F1 90 41 gives Sid ReadDataByIdentifier_PR and Parameters {F1 90 41}.
    /// </summary>
    public static UdsMessage InterpretMessage(SID sid, byte[] message)
    {
      UdsMessage ret = new UdsMessage();

      if(message[0] == NegResp)
      {
        ret.IsNrc = true;

        try
        {
          if(message[1] != (byte)sid)
          {
            // The mismatch is only logged, and the value appended is the expected request id;
            // decoding continues as if it matched.
            log.Error(Resources.Strings.Log_NRC_WrongSID + sid);
          }
          // The byte is parsed from its decimal text. Enum.Parse accepts a numeric string even
          // when no member has that value, so an unnamed code passes through as a plain number
          // rather than NOT_DECLARED.
          ret.Nrc = (NRC)Enum.Parse(typeof(NRC), message[2].ToString(), true);
        }
        catch
        {
          // Reached when reading the echo byte or the code byte fails, i.e. the message is too
          // short to hold them.
          ret.Nrc = NRC.NOT_DECLARED;
        }

        ret.Parameters = message.Skip(2).ToArray();
      }
      else
      {
        ret.IsNrc = false;

        try
        {
          // As with the code above, an unnamed response byte becomes an unnamed numeric SID.
          // InterpretResponse then reports it as unknown because it cannot match the expected
          // response id.
          ret.Sid = (SID)Enum.Parse(typeof(SID), message[0].ToString(), true);
        }
        catch
        {
          ret.Sid = SID.NOT_DECLARED;
        }

        ret.Parameters = new byte[message.Length - 1];
        Array.Copy(message, 1, ret.Parameters, 0, message.Length - 1);
      }

      return ret;
    }

    /// <summary>
    /// Only request ids have their own resource string. Every _PR id, NOT_DECLARED and any unnamed
    /// value falls through to the unknown text, so a decoded response Sid always describes as
    /// unknown here.
    /// </summary>
    public static string GetSidDescriptionString(SID sid)
    {
      string desc = null;
      switch(sid)
      {
        case SID.DiagnosticSessionControl:
          desc = Resources.Strings.Log_SID_DiagnosticSessionControl;
          break;
        case SID.ECUReset:
          desc = Resources.Strings.Log_SID_ECUReset;
          break;
        case SID.SecurityAccess:
          desc = Resources.Strings.Log_SID_SecurityAccess;
          break;
        case SID.CommunicationControl:
          desc = Resources.Strings.Log_SID_CommunicationControl;
          break;
        case SID.TesterPresent:
          desc = Resources.Strings.Log_SID_TesterPresent;
          break;
        case SID.AccessTimingParameter:
          desc = Resources.Strings.Log_SID_AccessTimingParameter;
          break;
        case SID.SecuredDataTransmission:
          desc = Resources.Strings.Log_SID_SecuredDataTransmission;
          break;
        case SID.ControlDTCSetting:
          desc = Resources.Strings.Log_SID_ControlDTCSetting;
          break;
        case SID.ResponseOnEvent:
          desc = Resources.Strings.Log_SID_ResponseOnEvent;
          break;
        case SID.LinkControl:
          desc = Resources.Strings.Log_SID_LinkControl;
          break;
        case SID.ReadDataByIdentifier:
          desc = Resources.Strings.Log_SID_ReadDataByIdentifier;
          break;
        case SID.ReadMemoryByAddress:
          desc = Resources.Strings.Log_SID_ReadMemoryByAddress;
          break;
        case SID.ReadScalingDataByIdentifier:
          desc = Resources.Strings.Log_SID_ReadScalingDataByIdentifier;
          break;
        case SID.ReadDataByPeriodicIdentifier:
          desc = Resources.Strings.Log_SID_ReadDataByPeriodicIdentifier;
          break;
        case SID.DynamicallyDefineDataIdentifier:
          desc = Resources.Strings.Log_SID_DynamicallyDefineDataIdentifier;
          break;
        case SID.WriteDataByIdentifier:
          desc = Resources.Strings.Log_SID_WriteDataByIdentifier;
          break;
        case SID.WriteMemoryByAddress:
          desc = Resources.Strings.Log_SID_WriteMemoryByAddress;
          break;
        case SID.ClearDiagnosticInformation:
          desc = Resources.Strings.Log_SID_ClearDiagnosticInformation;
          break;
        case SID.ReadDTCInformation:
          desc = Resources.Strings.Log_SID_ReadDTCInformation;
          break;
        case SID.InputOutputControlByIdentifier:
          desc = Resources.Strings.Log_SID_InputOutputControlByIdentifier;
          break;
        case SID.RoutineControl:
          desc = Resources.Strings.Log_SID_RoutineControl;
          break;
        case SID.RequestDownload:
          desc = Resources.Strings.Log_SID_RequestDownload;
          break;
        case SID.RequestUpload:
          desc = Resources.Strings.Log_SID_RequestUpload;
          break;
        case SID.TransferData:
          desc = Resources.Strings.Log_SID_TransferData;
          break;
        case SID.RequestTransferExit:
          desc = Resources.Strings.Log_SID_RequestTransferExit;
          break;
        case SID.RequestFileTransfer:
          desc = Resources.Strings.Log_SID_RequestFileTransfer;
          break;
        default:
          desc = Resources.Strings.Log_SID_unknown;
          break;
      }
      return desc;
    }

    /// <summary>
    /// PR (0x00) has its own text. NOT_DECLARED and any unnamed numeric value produced by
    /// InterpretMessage both map to the unknown text.
    /// </summary>
    public static string GetNrcDescriptionString(NRC nrc)
    {
      string desc = null;
      switch (nrc)
      {
        case NRC.PR:
          desc = Resources.Strings.Log_NRC_PR;
          break;
        case NRC.GR:
          desc = Resources.Strings.Log_NRC_GR;
          break;
        case NRC.SNS:
          desc = Resources.Strings.Log_NRC_SNS;
          break;
        case NRC.SFNS:
          desc = Resources.Strings.Log_NRC_SFNS;
          break;
        case NRC.IMLOIF:
          desc = Resources.Strings.Log_NRC_IMLOIF;
          break;
        case NRC.RTL:
          desc = Resources.Strings.Log_NRC_RTL;
          break;
        case NRC.BRR:
          desc = Resources.Strings.Log_NRC_BRR;
          break;
        case NRC.CNC:
          desc = Resources.Strings.Log_NRC_CNC;
          break;
        case NRC.RSE:
          desc = Resources.Strings.Log_NRC_RSE;
          break;
        case NRC.NRFSC:
          desc = Resources.Strings.Log_NRC_NRFSC;
          break;
        case NRC.FPEORA:
          desc = Resources.Strings.Log_NRC_FPEORA;
          break;
        case NRC.ROOR:
          desc = Resources.Strings.Log_NRC_ROOR;
          break;
        case NRC.SAD:
          desc = Resources.Strings.Log_NRC_SAD;
          break;
        case NRC.IK:
          desc = Resources.Strings.Log_NRC_IK;
          break;
        case NRC.ENOA:
          desc = Resources.Strings.Log_NRC_ENOA;
          break;
        case NRC.RTDNE:
          desc = Resources.Strings.Log_NRC_RTDNE;
          break;
        case NRC.UDNA:
          desc = Resources.Strings.Log_NRC_UDNA;
          break;
        case NRC.TDS:
          desc = Resources.Strings.Log_NRC_TDS;
          break;
        case NRC.GPF:
          desc = Resources.Strings.Log_NRC_GPF;
          break;
        case NRC.WBSC:
          desc = Resources.Strings.Log_NRC_WBSC;
          break;
        case NRC.RCRRP:
          desc = Resources.Strings.Log_NRC_RCRRP;
          break;
        case NRC.SFNSIAS:
          desc = Resources.Strings.Log_NRC_SFNSIAS;
          break;
        case NRC.SNSIAS:
          desc = Resources.Strings.Log_NRC_SNSIAS;
          break;
        case NRC.RPMTH:
          desc = Resources.Strings.Log_NRC_RPMTH;
          break;
        case NRC.RPMTL:
          desc = Resources.Strings.Log_NRC_RPMTL;
          break;
        case NRC.EIR:
          desc = Resources.Strings.Log_NRC_EIR;
          break;
        case NRC.EINR:
          desc = Resources.Strings.Log_NRC_EINR;
          break;
        case NRC.ERTTL:
          desc = Resources.Strings.Log_NRC_ERTTL;
          break;
        case NRC.TEMPTH:
          desc = Resources.Strings.Log_NRC_TEMPTH;
          break;
        case NRC.TEMPTL:
          desc = Resources.Strings.Log_NRC_TEMPTL;
          break;
        case NRC.VSTH:
          desc = Resources.Strings.Log_NRC_VSTH;
          break;
        case NRC.VSTL:
          desc = Resources.Strings.Log_NRC_VSTL;
          break;
        case NRC.TPTH:
          desc = Resources.Strings.Log_NRC_TPTH;
          break;
        case NRC.TPTL:
          desc = Resources.Strings.Log_NRC_TPTL;
          break;
        case NRC.TRNIN:
          desc = Resources.Strings.Log_NRC_TRNIN;
          break;
        case NRC.TRNIG:
          desc = Resources.Strings.Log_NRC_TRNIG;
          break;
        case NRC.BSNC:
          desc = Resources.Strings.Log_NRC_BSNC;
          break;
        case NRC.SLNIP:
          desc = Resources.Strings.Log_NRC_SLNIP;
          break;
        case NRC.TCCL:
          desc = Resources.Strings.Log_NRC_TCCL;
          break;
        case NRC.VTH:
          desc = Resources.Strings.Log_NRC_VTH;
          break;
        case NRC.VTL:
          desc = Resources.Strings.Log_NRC_VTL;
          break;
        default:
          desc = Resources.Strings.Log_NRC_unknown;
          break;
      }
      return desc;
    }
  }
}
