/*
 * Wraps UDS diagnostic services (session control, security access, routine control, download and
 * transfer, DTC and communication control, link control, ECU reset, data identifiers) as methods
 * that each build one request, send it through the project's CommHandler and turn the answer into
 * a RequestStatus. Every public method is a single blocking round trip, except
 * StartDiagnosticSession, which can chain seed request, key calculation and key sending, and
 * DetermineBaudRate, which retries a session start at several CAN baud rates. No state is kept
 * between calls apart from the two handler references, so ordering such as session before download
 * or download before transfer is left to the caller and the ECU.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Localization;
using Can;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Xml.Serialization;
using System.Reflection;
using UDS;

namespace ACG_Tool.Model
{
    /// <summary>
    /// Holds no protocol state of its own; each method creates fresh request and reply messages and
    /// logs the outcome through localized keys from TranslateXml.
    /// </summary>
    public class UdsServiceHandler
    {
        // variables
        private ProjectHandler myProjectHandler;
        /// <summary>
        /// Taken once from the project handler in the constructor and used for every send, so all
        /// services share its connection and its current baud rate.
        /// </summary>
        private CommHandler myCommHandler;
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        // enums
        public enum RequestStatus
        {
            POSITIVE,
            NEGATIVE,
            NULL,
            ERROR
        }
        

        // methods
        public UdsServiceHandler(ProjectHandler projectHandler)
        {
            myProjectHandler = projectHandler;
            // Read once here; whatever the project handler's property returns later is not picked
            // up by this instance.
            myCommHandler = projectHandler.MyCommHandler;
        }

        /// <summary>
        /// Opens the requested session and, by default, unlocks it right away with the seed and key
        /// exchange; the result is POSITIVE only if both steps succeed, and a refused unlock turns
        /// an accepted session into NEGATIVE.
        /// </summary>
        public RequestStatus StartDiagnosticSession(UDS.UDS.SessionType sessionType, bool requestSecurityAccess = true)
        {
            log.Info("diagnosticSession started with type: " + sessionType.ToString());
            RequestStatus r = RequestStatus.ERROR;
            // Filled by SendUdsRequest through the ref parameter; only the answer status is used
            // here.
            UDS.UDS.UdsMessage reply=null;
            switch(myCommHandler.SendUdsRequest(UDS.UDS.DiagnosticSessionControl(sessionType), ref reply))
            {
                case CommHandler.AnswerStatus.POSITIVE:
                    if(requestSecurityAccess)
                    {
                        // Security access is attempted only after the ECU has accepted the session
                        // change, and with the same session type so the matching level and key
                        // formula are chosen.
                        if(RequestStatus.POSITIVE==RequestSecurityAccessSeed(sessionType))
                        {
                            r = RequestStatus.POSITIVE;
                        }
                        else
                        {
                            r = RequestStatus.NEGATIVE;
                        }
                    }
                    else
                    {
                        r = RequestStatus.POSITIVE;
                    }
                    log.Info(TranslateXml.GetValue("UDS_StartDiagnosticSession_Success"));
                    break;
                case CommHandler.AnswerStatus.NEGATIVE:
                // An empty answer is treated like a refusal rather than a transport error.
                case CommHandler.AnswerStatus.NULL:
                    r = RequestStatus.NEGATIVE;
                    log.Info(TranslateXml.GetValue("UDS_StartDiagnosticSession_Failed"));
                    break;
                case CommHandler.AnswerStatus.ERROR:
                default:
                    r = RequestStatus.ERROR;
                    log.Info(TranslateXml.GetValue("UDS_StartDiagnosticSession_Failed"));
                    break;
            }
            return r;
        }
        /// <summary>
        /// Requests a seed for the security level tied to the session, derives the key from it and
        /// sends the key back; the status of the key step becomes the result when the seed request
        /// succeeds.
        /// </summary>
        private RequestStatus RequestSecurityAccessSeed(UDS.UDS.SessionType sessionType)
        {
            RequestStatus r = RequestStatus.ERROR;
            CommHandler.AnswerStatus status=CommHandler.AnswerStatus.ERROR;
            byte[] seed, key;
            // CustomerSession uses level 3, every other session type uses level 1; the same number
            // is passed to both the seed and the key request.
            int securityLevel = sessionType==UDS.UDS.SessionType.CustomerSession?3:1;
            UDS.UDS.UdsMessage reply = null;
            UDS.UDS.UdsMessage request = UDS.UDS.SecurityAccess_RequestSeed((uint)securityLevel);
            // If the library returns no request, nothing is sent and status stays ERROR, so the
            // method reports ERROR.
            if (request != null)
            {
                status = myCommHandler.SendUdsRequest(request, ref reply);
            }
            switch (status)
            {
                case CommHandler.AnswerStatus.POSITIVE:
                    // The seed is the raw parameter bytes of the positive reply, which
                    // CalculateKeyFromSeed then indexes from position 1 onward.
                    seed = reply.Parameters;
                    key = CalculateKeyFromSeed(sessionType, seed);
                    r = SendSecurityAccessKey(securityLevel, key);
                    log.Info(TranslateXml.GetValue("UDS_StartDiagnosticSession_Success"));
                    break;
                case CommHandler.AnswerStatus.NEGATIVE:
                case CommHandler.AnswerStatus.NULL:
                    r = RequestStatus.NEGATIVE;
                    log.Info(TranslateXml.GetValue("UDS_StartDiagnosticSession_Failed"));
                    break;
                case CommHandler.AnswerStatus.ERROR:
                default:
                    r = RequestStatus.ERROR;
                    log.Info(TranslateXml.GetValue("UDS_StartDiagnosticSession_Failed"));
                    break;
            }
            return r;
        }
        /// <summary>
        /// Sends the calculated key for the given level; a positive answer means the ECU accepted
        /// it and the session is unlocked.
        /// </summary>
        private RequestStatus SendSecurityAccessKey(int securityLevel, byte[] key)
        {
            RequestStatus r = RequestStatus.ERROR;
            CommHandler.AnswerStatus status = CommHandler.AnswerStatus.ERROR;
            UDS.UDS.UdsMessage reply = null;
            UDS.UDS.UdsMessage request = UDS.UDS.SecurityAccess_SendKey((uint)securityLevel, key);
            if (request != null)
            {
                status = myCommHandler.SendUdsRequest(request, ref reply);
            }
            switch (status)
            {
                case CommHandler.AnswerStatus.POSITIVE:
                    r = RequestStatus.POSITIVE;
                    log.Info(TranslateXml.GetValue("UDS_StartDiagnosticSession_Success"));
                    break;
                case CommHandler.AnswerStatus.NEGATIVE:
                case CommHandler.AnswerStatus.NULL:
                    r = RequestStatus.NEGATIVE;
                    log.Info(TranslateXml.GetValue("UDS_StartDiagnosticSession_Failed"));
                    break;
                case CommHandler.AnswerStatus.ERROR:
                default:
                    r = RequestStatus.ERROR;
                    log.Info(TranslateXml.GetValue("UDS_StartDiagnosticSession_Failed"));
                    break;
            }
            return r;
        }
        /// <summary>
        /// Starts routine FF00 with the address and length of the region to erase; each array's
        /// byte count goes into one format byte, so each must be shorter than 16 bytes to fit its
        /// nibble.
        /// </summary>
        public RequestStatus EraseRoutine(byte[] startAddress, byte[] length)
        {
            RequestStatus r = RequestStatus.ERROR;
            CommHandler.AnswerStatus status = CommHandler.AnswerStatus.ERROR;
            UDS.UDS.UdsMessage answer = new UDS.UDS.UdsMessage();
            UDS.UDS.UdsMessage message = new UDS.UDS.UdsMessage();
            message.Sid = UDS.UDS.SID.RoutineControl;
            byte[] routineIdentifier = new byte[2] { 0xFF, 0x00 };
            // High nibble is the byte count of length, low nibble that of startAddress: with a
            // 4-byte address and 4-byte length, (4 << 4) + 4 = 0x44.
            byte addressLength = (byte)((length.Length << 4) + startAddress.Length);
            List<byte> parameters = new List<byte>();
            // Order on the wire after the service id: control type, two routine identifier bytes,
            // format byte, address bytes, then length bytes.
            parameters.Add((byte)UDS.UDS.RoutineControlType.StartRoutine);
            parameters.AddRange(routineIdentifier);
            parameters.Add(addressLength);
            parameters.AddRange(startAddress);
            parameters.AddRange(length);
            message.Parameters = parameters.ToArray();
            status = myCommHandler.SendUdsRequest(message, ref answer);
            switch (status)
            {
                case CommHandler.AnswerStatus.POSITIVE:
                    r = RequestStatus.POSITIVE;
                    log.Info(TranslateXml.GetValue("UDS_EraseRoutine_Success"));
                    break;
                case CommHandler.AnswerStatus.NEGATIVE:
                case CommHandler.AnswerStatus.NULL:
                    r = RequestStatus.NEGATIVE;
                    log.Info(TranslateXml.GetValue("UDS_EraseRoutine_Failed"));
                    break;
                case CommHandler.AnswerStatus.ERROR:
                default:
                    r = RequestStatus.ERROR;
                    log.Info(TranslateXml.GetValue("UDS_EraseRoutine_Failed"));
                    break;
            }
            return r;
        }
        /// <summary>
        /// Starts routine FF01 with no option bytes; only the answer status is evaluated, any
        /// result data in the reply is ignored.
        /// </summary>
        public RequestStatus CheckProgrammingDependenciesRoutine()
        {
            RequestStatus r = RequestStatus.ERROR;
            CommHandler.AnswerStatus status = CommHandler.AnswerStatus.ERROR;
            UDS.UDS.UdsMessage answer = new UDS.UDS.UdsMessage();
            UDS.UDS.UdsMessage message = new UDS.UDS.UdsMessage();
            message.Sid = UDS.UDS.SID.RoutineControl;
            byte[] routineIdentifier = new byte[2] { 0xFF, 0x01 };
            List<byte> parameters = new List<byte>();
            parameters.Add((byte)UDS.UDS.RoutineControlType.StartRoutine);
            parameters.AddRange(routineIdentifier);
            message.Parameters = parameters.ToArray();
            status = myCommHandler.SendUdsRequest(message, ref answer);
            switch (status)
            {
                case CommHandler.AnswerStatus.POSITIVE:
                    r = RequestStatus.POSITIVE;
                    log.Info(TranslateXml.GetValue("UDS_CheckProgrammingDependenciesRoutine_Success"));
                    break;
                case CommHandler.AnswerStatus.NEGATIVE:
                case CommHandler.AnswerStatus.NULL:
                    r = RequestStatus.NEGATIVE;
                    log.Info(TranslateXml.GetValue("UDS_CheckProgrammingDependenciesRoutine_Failed"));
                    break;
                case CommHandler.AnswerStatus.ERROR:
                default:
                    r = RequestStatus.ERROR;
                    log.Info(TranslateXml.GetValue("UDS_CheckProgrammingDependenciesRoutine_Failed"));
                    break;
            }
            return r;
        }
        /// <summary>
        /// Announces a download region; the parameters are a data format byte, the same
        /// nibble-packed length format byte used by EraseRoutine, then address and size bytes.
        /// </summary>
        public RequestStatus RequestDownload(byte[] startAddress, byte[] length)
        {
            RequestStatus r = RequestStatus.ERROR;
            CommHandler.AnswerStatus status = CommHandler.AnswerStatus.ERROR;
            UDS.UDS.UdsMessage answer = new UDS.UDS.UdsMessage();
            UDS.UDS.UdsMessage message = new UDS.UDS.UdsMessage();
            message.Sid = UDS.UDS.SID.RequestDownload;
            List<byte> parameters = new List<byte>();
            parameters.Add((byte)UDS.UDS.DataFormatIdentifier.Standard);
            // Example: a 4-byte address with a 3-byte size gives (3 << 4) + 4 = 0x34.
            parameters.Add((byte)((length.Length << 4) +startAddress.Length));
            parameters.AddRange(startAddress);
            parameters.AddRange(length);
            message.Parameters = parameters.ToArray();
            status = myCommHandler.SendUdsRequest(message, ref answer);
            switch (status)
            {
                case CommHandler.AnswerStatus.POSITIVE:
                    r = RequestStatus.POSITIVE;
                    log.Info(TranslateXml.GetValue("UDS_RequestDownload_Success"));
                    break;
                case CommHandler.AnswerStatus.NEGATIVE:
                case CommHandler.AnswerStatus.NULL:
                    r = RequestStatus.NEGATIVE;
                    log.Info(TranslateXml.GetValue("UDS_RequestDownload_Failed"));
                    break;
                case CommHandler.AnswerStatus.ERROR:
                default:
                    r = RequestStatus.ERROR;
                    log.Info(TranslateXml.GetValue("UDS_RequestDownload_Failed"));
                    break;
            }
            return r;
        }
        /// <summary>
        /// Sends one block of data; the caller owns the block counter and must advance it between
        /// calls, since this method sends exactly the byte it is given.
        /// </summary>
        public RequestStatus TransferData(byte blockCounter, byte[] payload)
        {
            RequestStatus r = RequestStatus.ERROR;
            CommHandler.AnswerStatus status = CommHandler.AnswerStatus.ERROR;
            UDS.UDS.UdsMessage answer = new UDS.UDS.UdsMessage();
            UDS.UDS.UdsMessage message = new UDS.UDS.UdsMessage();
            message.Sid = UDS.UDS.SID.TransferData;
            List<byte> parameters = new List<byte>();
            // The counter byte comes first, followed by the payload unchanged; an empty payload
            // still sends the counter.
            parameters.Add(blockCounter);
            parameters.AddRange(payload);
            message.Parameters = parameters.ToArray();
            status = myCommHandler.SendUdsRequest(message, ref answer);
            switch (status)
            {
                case CommHandler.AnswerStatus.POSITIVE:
                    r = RequestStatus.POSITIVE;
                    log.Info(TranslateXml.GetValue("UDS_TransferData_Success"));
                    break;
                case CommHandler.AnswerStatus.NEGATIVE:
                case CommHandler.AnswerStatus.NULL:
                    r = RequestStatus.NEGATIVE;
                    log.Info(TranslateXml.GetValue("UDS_TransferData_Failed"));
                    break;
                case CommHandler.AnswerStatus.ERROR:
                default:
                    r = RequestStatus.ERROR;
                    log.Info(TranslateXml.GetValue("UDS_TransferData_Failed"));
                    break;
            }
            return r;
        }
        /// <summary>
        /// Closes the transfer opened by RequestDownload; the request carries no parameters, only
        /// the service id.
        /// </summary>
        public RequestStatus RequestTransferExit()
        {
            RequestStatus r = RequestStatus.ERROR;
            CommHandler.AnswerStatus status = CommHandler.AnswerStatus.ERROR;
            UDS.UDS.UdsMessage answer = new UDS.UDS.UdsMessage();
            UDS.UDS.UdsMessage message = new UDS.UDS.UdsMessage();
            message.Sid = UDS.UDS.SID.RequestTransferExit;
            message.Parameters = new byte[0];
            status = myCommHandler.SendUdsRequest(message, ref answer);
            switch (status)
            {
                case CommHandler.AnswerStatus.POSITIVE:
                    r = RequestStatus.POSITIVE;
                    log.Info(TranslateXml.GetValue("UDS_RequestTransferExit_Success"));
                    break;
                case CommHandler.AnswerStatus.NEGATIVE:
                case CommHandler.AnswerStatus.NULL:
                    r = RequestStatus.NEGATIVE;
                    log.Info(TranslateXml.GetValue("UDS_RequestTransferExit_Failed"));
                    break;
                case CommHandler.AnswerStatus.ERROR:
                default:
                    r = RequestStatus.ERROR;
                    log.Info(TranslateXml.GetValue("UDS_RequestTransferExit_Failed"));
                    break;
            }
            return r;
        }
        /// <summary>
        /// Sends the setting value as the single parameter byte, so the enum value must fit in one
        /// byte.
        /// </summary>
        public RequestStatus ControlDTCSetting(UDS.UDS.DTCSettingType setting)
        {
            RequestStatus r = RequestStatus.ERROR;
            CommHandler.AnswerStatus status = CommHandler.AnswerStatus.ERROR;
            UDS.UDS.UdsMessage answer = new UDS.UDS.UdsMessage();
            UDS.UDS.UdsMessage message = new UDS.UDS.UdsMessage();
            message.Sid = UDS.UDS.SID.ControlDTCSetting;
            message.Parameters = new byte[1] { (byte)setting };
            status = myCommHandler.SendUdsRequest(message, ref answer);
            switch (status)
            {
                case CommHandler.AnswerStatus.POSITIVE:
                    r = RequestStatus.POSITIVE;
                    log.Info(TranslateXml.GetValue("UDS_ControlDTCSetting_Success"));
                    break;
                case CommHandler.AnswerStatus.NEGATIVE:
                case CommHandler.AnswerStatus.NULL:
                    r = RequestStatus.NEGATIVE;
                    log.Info(TranslateXml.GetValue("UDS_ControlDTCSetting_Failed"));
                    break;
                case CommHandler.AnswerStatus.ERROR:
                default:
                    r = RequestStatus.ERROR;
                    log.Info(TranslateXml.GetValue("UDS_ControlDTCSetting_Failed"));
                    break;
            }
            return r;
        }
        /// <summary>
        /// Builds a two-byte request from the control type and a fixed communication type.
        /// </summary>
        public RequestStatus CommunicationControl(UDS.UDS.ControlType control)
        {
            RequestStatus r = RequestStatus.ERROR;
            CommHandler.AnswerStatus status = CommHandler.AnswerStatus.ERROR;
            UDS.UDS.UdsMessage answer = new UDS.UDS.UdsMessage();
            UDS.UDS.UdsMessage message = new UDS.UDS.UdsMessage();
            message.Sid = UDS.UDS.SID.CommunicationControl;
            List<byte> parameters = new List<byte>();
            parameters.Add((byte)control);
            parameters.Add(0x01); //communication Type: normal communication messages
            message.Parameters = parameters.ToArray();
            status = myCommHandler.SendUdsRequest(message, ref answer);
            switch (status)
            {
                case CommHandler.AnswerStatus.POSITIVE:
                    r = RequestStatus.POSITIVE;
                    log.Info(TranslateXml.GetValue("UDS_CommunicationControl_Success"));
                    break;
                case CommHandler.AnswerStatus.NEGATIVE:
                case CommHandler.AnswerStatus.NULL:
                    r = RequestStatus.NEGATIVE;
                    log.Info(TranslateXml.GetValue("UDS_CommunicationControl_Failed"));
                    break;
                case CommHandler.AnswerStatus.ERROR:
                default:
                    r = RequestStatus.ERROR;
                    log.Info(TranslateXml.GetValue("UDS_CommunicationControl_Failed"));
                    break;
            }
            return r;
        }
        /// <summary>
        /// First step of a link speed change: asks the ECU whether it can switch to the given fixed
        /// mode; LinkControl_TransitionMode must follow for the change to happen.
        /// </summary>
        public RequestStatus LinkControl_VerifyModeTransitionWithFixedParameter(UDS.UDS.LinkControlModeIdentifier mode)
        {
            RequestStatus r = RequestStatus.ERROR;
            CommHandler.AnswerStatus status = CommHandler.AnswerStatus.ERROR;
            UDS.UDS.UdsMessage answer = new UDS.UDS.UdsMessage();
            UDS.UDS.UdsMessage message = new UDS.UDS.UdsMessage();
            message.Sid = UDS.UDS.SID.LinkControl;
            // Parameters are the verify sub-function followed by the mode identifier.
            message.Parameters = new byte[2] { (byte)UDS.UDS.LinkControlType.VerifyModeTransitionWithFixedParameter, (byte) mode };
            status = myCommHandler.SendUdsRequest(message, ref answer);
            switch (status)
            {
                case CommHandler.AnswerStatus.POSITIVE:
                    r = RequestStatus.POSITIVE;
                    log.Info(TranslateXml.GetValue("UDS_LinkControl_VerifyModeTransitionWithFixedParameter_Success"));
                    break;
                case CommHandler.AnswerStatus.NEGATIVE:
                case CommHandler.AnswerStatus.NULL:
                    r = RequestStatus.NEGATIVE;
                    log.Info(TranslateXml.GetValue("UDS_LinkControl_VerifyModeTransitionWithFixedParameter_Failed"));
                    break;
                case CommHandler.AnswerStatus.ERROR:
                default:
                    r = RequestStatus.ERROR;
                    log.Info(TranslateXml.GetValue("UDS_LinkControl_VerifyModeTransitionWithFixedParameter_Failed"));
                    break;
            }
            return r;
        }
        /// <summary>
        /// Second step of the link change, sent after a positive verify; it carries only the
        /// sub-function byte.
        /// </summary>
        public RequestStatus LinkControl_TransitionMode()
        {
            RequestStatus r = RequestStatus.ERROR;
            CommHandler.AnswerStatus status = CommHandler.AnswerStatus.ERROR;
            UDS.UDS.UdsMessage answer = new UDS.UDS.UdsMessage();
            UDS.UDS.UdsMessage message = new UDS.UDS.UdsMessage();
            message.Sid = UDS.UDS.SID.LinkControl;
            message.Parameters = new byte[1] { (byte)UDS.UDS.LinkControlType.TransitionMode };
            status = myCommHandler.SendUdsRequest(message, ref answer);
            switch (status)
            {
                case CommHandler.AnswerStatus.POSITIVE:
                    r = RequestStatus.POSITIVE;
                    log.Info(TranslateXml.GetValue("UDS_LinkControl_TransitionMode_Success"));
                    break;
                case CommHandler.AnswerStatus.NEGATIVE:
                case CommHandler.AnswerStatus.NULL:
                    r = RequestStatus.NEGATIVE;
                    log.Info(TranslateXml.GetValue("UDS_LinkControl_TransitionMode_Failed"));
                    break;
                case CommHandler.AnswerStatus.ERROR:
                default:
                    r = RequestStatus.ERROR;
                    log.Info(TranslateXml.GetValue("UDS_LinkControl_TransitionMode_Failed"));
                    break;
            }
            return r;
        }
        /// <summary>
        /// Probes 500K, then 250K, then 125K, and stops at the first rate where an extended session
        /// opens without security access, leaving the comm handler set to that rate.
        /// </summary>
        public RequestStatus DetermineBaudRate()
        {
            log.Info(TranslateXml.GetValue("Comm_determine_baudrate"));
            // Returned only when every rate fails; the comm handler is then left at 125K, the last
            // rate tried.
            RequestStatus r = RequestStatus.NEGATIVE;
            List<CanDriver.CanBaudrate> checkList = new List<CanDriver.CanBaudrate>();
            checkList.Add(CanDriver.CanBaudrate.CAN_BAUD_500K);
            checkList.Add(CanDriver.CanBaudrate.CAN_BAUD_250K);
            checkList.Add(CanDriver.CanBaudrate.CAN_BAUD_125K);
            foreach (CanDriver.CanBaudrate baudrate in checkList)
            {
                // The baud rate has to be switched before the probe, because
                // StartDiagnosticSession sends on whatever rate the comm handler currently uses.
                this.myCommHandler.SetBaudrate(baudrate);
                // Security access is skipped so the probe only checks that the ECU answers; a
                // successful probe leaves the ECU in the extended session.
                if (RequestStatus.POSITIVE == StartDiagnosticSession(UDS.UDS.SessionType.ExtendedDiagnosticSession, false))
                {
                    return RequestStatus.POSITIVE;
                };
            }
            return r;
        }
        /// <summary>
        /// Requests a hard reset; any answer other than POSITIVE, including ERROR, is reported as
        /// NEGATIVE.
        /// </summary>
        public RequestStatus RequestReset()
        {
            RequestStatus r = RequestStatus.ERROR;
            // Stays null on purpose; only the answer status is checked.
            UDS.UDS.UdsMessage answer = null;
            UDS.UDS.UdsMessage request = new UDS.UDS.UdsMessage();
            request.Sid = UDS.UDS.SID.ECUReset;
            request.Parameters = new byte[1] { (byte)UDS.UDS.ResetVariant.HardReset };
            if(CommHandler.AnswerStatus.POSITIVE==myCommHandler.SendUdsRequest(request, ref answer))
            { 
                r = RequestStatus.POSITIVE;
                log.Info(TranslateXml.GetValue("UDS_StartDiagnosticSession_Success"));
            }
            else
            {
                r = RequestStatus.NEGATIVE;
                log.Info(TranslateXml.GetValue("UDS_StartDiagnosticSession_Failed"));
            }
            return r;
        }
        /// <summary>
        /// Reads one or more identifiers in a single request; on success answer receives the reply
        /// parameters as returned, on failure it is replaced by an empty array, so it is never left
        /// holding earlier content.
        /// </summary>
        public RequestStatus ReadDataByIdentifier(List<ushort> identifier, ref byte[] answer)
        {
            RequestStatus r = RequestStatus.ERROR;
            UDS.UDS.UdsMessage reply=new UDS.UDS.UdsMessage();
            UDS.UDS.UdsMessage request = UDS.UDS.ReadDataByIdentifier(identifier);
            if(CommHandler.AnswerStatus.POSITIVE == myCommHandler.SendUdsRequest(request, ref reply))
            {
                r = RequestStatus.POSITIVE;
                // The identifier echo and data are not split here; callers parse the raw parameter
                // bytes themselves.
                answer = reply.Parameters;
                log.Info("ReadDataByIdentifier Success");
            }
            else
            {
                r = RequestStatus.NEGATIVE;
                answer = new byte[0];
                log.Info(" ReadDataByIdentifier Failed");
            }
            return r;
        }
        /// <summary>
        /// Wraps a single identifier in a list so that both overloads build the request the same
        /// way.
        /// </summary>
        public RequestStatus ReadDataByIdentifier(ushort identifier, ref byte[] answer)
        {
            return ReadDataByIdentifier(new List<ushort> { identifier }, ref answer);
        }
        /// <summary>
        /// Packs identifier and value into a ValueInfo for the library to encode; any non-positive
        /// answer, including ERROR, is reported as NEGATIVE.
        /// </summary>
        public RequestStatus WriteDataByIdentifier(ushort identifier, byte[] value)
        {
            RequestStatus r = RequestStatus.ERROR;
            UDS.UDS.UdsMessage reply = new UDS.UDS.UdsMessage();
            UDS.UDS.ValueInfo info = new UDS.UDS.ValueInfo();
            info.Identifier = identifier;
            info.Value = value;
            UDS.UDS.UdsMessage request = UDS.UDS.WriteDataByIdentifier(info);
            if (CommHandler.AnswerStatus.POSITIVE == myCommHandler.SendUdsRequest(request, ref reply))
            {
                r = RequestStatus.POSITIVE;
                log.Info("WriteDataByIdentifier Success");
            }
            else
            {
                r = RequestStatus.NEGATIVE;
                log.Info(" WriteDataByIdentifier Failed");
            }
            return r;
        }
        /// <summary>
        /// Writes one EEPROM block through a routine start: control type, routine identifier F2 01,
        /// the block id and then the block bytes, all in a single request.
        /// </summary>
        public RequestStatus WriteEepromBlockRoutine(byte lid, byte[] blockBytes)
        {
            RequestStatus r = RequestStatus.ERROR;
            log.Info("writing block " + lid.ToString());

            List<byte> parameters = new List<byte>();
            
            parameters.Add((byte)UDS.UDS.RoutineControlType.StartRoutine);
            parameters.Add(0xF2);
            parameters.Add(0x01);
            // The block id travels right after the routine identifier so the ECU knows which block
            // the following bytes belong to.
            parameters.Add(lid);
            parameters.AddRange(blockBytes);

            UDS.UDS.UdsMessage request = new UDS.UDS.UdsMessage();
            request.Sid = UDS.UDS.SID.RoutineControl;
            request.Parameters = parameters.ToArray();

            UDS.UDS.UdsMessage reply = new UDS.UDS.UdsMessage();

            if (CommHandler.AnswerStatus.POSITIVE == myCommHandler.SendUdsRequest(request, ref reply))
            {
                log.Info("WriteBlock " + lid.ToString() + " success");
                r = RequestStatus.POSITIVE;
            }
            else
            {
                // Logs with the TransferData failure text and at warning level, unlike the other
                // failure paths in this class.
                log.Warn(TranslateXml.GetValue("UDS_TransferData_Failed"));
                r = RequestStatus.NEGATIVE;
            }

            return r;
        }

        /// <summary>
        /// Chooses the key formula by session type: extended and customer sessions compute a
        /// two-byte key from seed bytes 1 and 2, the programming session calls the key library, and
        /// any other session type gets the one-byte array created first.
        /// </summary>
        private byte[] CalculateKeyFromSeed(UDS.UDS.SessionType sessionType, byte[] seed)
        {
            // Default result returned on a wrong seed length or an unlisted session type; the
            // length problem is only logged, not reported to the caller.
            byte[] key = new byte[1];
            switch (sessionType)
            {
                case UDS.UDS.SessionType.ExtendedDiagnosticSession:
                    // Byte 0 of the seed is never used by either formula; only a three-byte seed
                    // is accepted.
                    if (seed.Length != 3)
                    {
                        log.Info(TranslateXml.GetValue("UDS_SeedLengthIncorrect"));
                    }
                    else
                    {
                        key = new byte[2];
                        // Example with seed bytes 1 and 2 equal to 0x10 and 0xFF: key[0] = 0x10 ^
                        // 0xF1 = 0xE1 and key[1] = 0xFF & 0xF2 = 0xF2.
                        key[0] = (byte)((seed[1]) ^ 0xF1);
                        key[1] = (byte)((seed[2]) & 0xF2);
                    }
                    break;
                case UDS.UDS.SessionType.CustomerSession:
                    if (seed.Length != 3)
                    {
                        log.Info(TranslateXml.GetValue("UDS_SeedLengthIncorrect"));
                    }
                    else
                    {
                        key = new byte[2];
                        // Same layout as the extended session, with other masks: seed bytes 0x10
                        // and 0xFF give 0x10 ^ 0xF3 = 0xE3 and 0xFF & 0xF4 = 0xF4.
                        key[0] = (byte)((seed[1]) ^ 0xF3);
                        key[1] = (byte)((seed[2]) & 0xF4);
                    }
                    break;
                case UDS.UDS.SessionType.ProgrammingSession:
                    // Passed to the library call together with the other arguments below; the last
                    // argument, size, is a ref parameter the call can write to.
                    UInt32 keyBufferSize = 1;
                    UInt32 size = 0;
                    sbyte[] levelAndVariant = new sbyte[2] { 0x68, 0x69 };
                    // Four-byte key buffer; its first element is passed by ref so the library can
                    // fill the array in place, and its length is passed as the capacity.
                    key = new byte[4];
                    // Passing seed[1] by ref hands over the seed starting at its second byte with
                    // a stated length of 4, so the reply must hold at least two bytes or indexing
                    // throws; unlike the other cases, no length check is done here.
                    CSharpKeyWrapper.CSharpKeyWrapper.VKeyGenResultEx result = CSharpKeyWrapper.CSharpKeyWrapper.GenerateKeyEx(ref seed[1], 4, keyBufferSize, ref levelAndVariant[0], ref key[0], (UInt16)key.Length, ref size);
                    // On failure the outcome is only logged, together with the seed and the result
                    // code, and the key array is still returned and sent.
                    if (result != CSharpKeyWrapper.CSharpKeyWrapper.VKeyGenResultEx.VKeyGenResultEx_Ok)
                    {
                        log.Info(TranslateXml.GetValue("UDS_KeyGenerationFailed"));
                        log.Info("Seed: " + BitConverter.ToString(seed));
                        log.Info("GenerateKeyEx() result: " + result.ToString());
                    }
                    break;
            }
            return key;
        }

    }
}
