/*
 * Finds a gauge on the CAN bus, reads its configuration into the GUI, writes changed settings back
 * and flashes new firmware, all through UDS requests. ScanForGaugesOverCan reads the product
 * number and identification, then CheckFirmwareVersion compares the firmware against the info
 * file; that can lead through HandleOldVersionInInfoFile and OpenFirmwareUpdateWindow into
 * SendFirmwareUpdate and ProgramSingleBlock. RetrieveGaugeInfoFromCan loads the matching .acg
 * definition and fills it from the device through RequestGaugeValuesFromCan and
 * ExtractValuesFromMessage, which share the idList field and depend on its order. Sending runs
 * ExtractDataToSend and then SendDataUDS, which passes each item to SendSingleDataUDS.
 * InitGaugeHandler must run first, because every operation uses the handlers it stores.
 */
using ACG_Tool.Exceptions;
using ACG_Tool.ViewModel;
using ACG_Tool.Wrapper;
using GarroNix.Helper;
using GarroNix.XML;
using GarvoFen;
using GarvoFen.Model;
using static Can.CanDriver;
using ImageHelper;
using Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using static UDS.UDS;

namespace ACG_Tool.Model
{
    /// <summary>
    /// Serves scan, read, write and flash operations for the currently selected gauge, and holds
    /// the pending logo selection between the GUI and ExtractDataToSend.
    /// </summary>
    public class GaugeHandler
    {
        /// <summary>
        /// Result of the higher-level operations here: SUCCESS is 0 and FAILED is 1.
        /// ThrowExceptionIfFailed turns FAILED into an exception inside the scan and flash
        /// sequences.
        /// </summary>
        public enum Status : int {SUCCESS, FAILED}

        /// <summary>
        /// One logger for the whole class, named after the declaring type.
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        // The path to the directory which contains all xml files of the tool.
        private static string defaultXmlPath = Environment.CurrentDirectory + "\\XML\\";
        
        // The path to the directory which contains all firmware files of the tool.
        private static string defaultFirmwarePath = AppDomain.CurrentDomain.BaseDirectory + "Resources\\Firmware\\";

        // The name of the info file containing all firmare upgrade informations.
        private static string defaultFirmwareInfoFile = "ACG_SW.info";

        // A handler for connection-related tasks.
        private ProjectHandler myProjectHandler;

        // A handler for communication-related tasks.
        private CommHandler myCommHandler;

        // A handler for sending and obtaining UDS-messages.
        private UdsServiceHandler myUdsServiceHandler;
        
        // The view model of the gauge configuration.
        private GaugeViewModel myGaugeViewModel;

        // Used to suppress the message "no sensors found", because some popup has appeared before that.
        private bool isDisableNoSensorFoundWindow;

        // A list of the ids of all gauge elements
        private List<int> idList = new List<int>();

        /* Constructor */
        public GaugeHandler()
        {
            //Set initial variables
            PPVM = null;
            // A queued logo is sent only while this flag is true. ExtractDataToSend clears it
            // after each send, and RetrieveGaugeInfoFromCan clears it when another gauge is
            // loaded.
            LogoSenden = false;
            // The literal "..." is the no-logo-chosen path, and the same value is restored
            // wherever the logo state is reset.
            LogoPfad = "...";
            IsTestModus = false;
            isDisableNoSensorFoundWindow = false;
        }

        /// <summary>
        /// Logo picker view model. ExtractDataToSend sets its background whenever LogoSenden is
        /// true, so it must be non-null while a logo is queued.
        /// </summary>
        public PicturePathViewModel PPVM
        { get; set; }

        public bool LogoSenden
        { get; set; }

        public string LogoPfad
        { get; set; }

        public bool IsTestModus
        { get; set; }

        /* Functions */
        public void InitGaugeHandler(ProjectHandler projectHandler)
        {
            // Must run before any other member, because every operation dereferences these cached
            // handlers. All four come from the one project handler, so they share its CAN
            // connection and gauge view model.
            myProjectHandler = projectHandler;
            myCommHandler = projectHandler.MyCommHandler;
            myUdsServiceHandler = projectHandler.MyUdsServiceHandler;
            myGaugeViewModel = projectHandler.MyGaugeViewModel;
            IsTestModus = false;
        }

        /// <summary>
        /// Looks for one gauge: sets the baud rate, opens an extended diagnostic session, reads the
        /// product number and identification, then checks the firmware, which may flash the device.
        /// At most one entry ever goes into the found list. Each failure ends in a message box, and
        /// the finally block always restores the busy window and the online/offline button.
        /// </summary>
        public void ScanForGaugesOverCan()
        {
            string productNumber = string.Empty;
            ObservableCollection<GaugeViewModel.GaugeListboxItem> foundGaugesList = new ObservableCollection<GaugeViewModel.GaugeListboxItem>();
            try
            {
                // The busy overlay goes up first and is cleared in the finally block, so every
                // exit path removes it.
                WaitHandler.Instance.SetMainWindowBusy(true,TranslateXml.GetValue("WaitWindow_scan")+", " + TranslateXml.GetValue("WaitWindow_please_wait"));
                // Clears the list first, so a gauge from an earlier scan does not stay selectable
                // if this scan fails.
                myProjectHandler.MyGaugeViewModel.OnlineAvailableSources = new ObservableCollection<GaugeViewModel.GaugeListboxItem>();
                myGaugeViewModel.IsCanGaugeLoaded = false;
                myGaugeViewModel.OnlineOfflineButtonIsEnabled = false;
                log.Info(TranslateXml.GetValue("UDS_StartDiagnosticSessionOnCanId") + myProjectHandler.MyCommHandler.MyIsoTp.CanId);               // **LOG**
                // Each ThrowExceptionIfFailed throws a plain Exception on a non-positive reply.
                // The final catch block turns that into the transfer-failed message and an empty
                // result.
                ThrowExceptionIfFailed(myUdsServiceHandler.DetermineBaudRate());
                ThrowExceptionIfFailed(myUdsServiceHandler.StartDiagnosticSession(SessionType.ExtendedDiagnosticSession, true));
                log.Info(TranslateXml.GetValue("UDS_StartDiagnosticSessionOnCanId") + myProjectHandler.MyCommHandler.MyIsoTp.CanId);               // **LOG**
                // On success the string holds eight hex digits; on any failure the call throws
                // before the view model is updated.
                ThrowExceptionIfFailed(RequestGaugeProductNumber(ref productNumber));
                myProjectHandler.MyGaugeViewModel.ProductNumber = productNumber;
                if (productNumber != string.Empty)
                {
                    foundGaugesList.Add(new GaugeViewModel.GaugeListboxItem(productNumber));
                    log.Info(TranslateXml.GetValue("UDS_RequestSensorIdentificationOnCanId") + myCommHandler.MyIsoTp.CanId);               // **LOG**
                    RequestGaugeIdentification();
                    // The busy overlay is lowered while the firmware is checked, because that step
                    // can show confirmation and warning dialogs. It is raised again afterwards.
                    WaitHandler.Instance.SetMainWindowBusy(false,null);
                    // A FAILED result (unreadable info file, unknown version, or a failed flash)
                    // throws into the generic catch. Declining the update throws
                    // UpdateDeniedException, which has its own handler.
                    ThrowExceptionIfFailed(CheckFirmwareVersion(productNumber, myProjectHandler.MyGaugeViewModel.SoftwareHardwareVersion));
                    WaitHandler.Instance.SetMainWindowBusy(true, TranslateXml.GetValue("WaitWindow_scan") + ", " + TranslateXml.GetValue("WaitWindow_please_wait"));
                }
                // The found list is handed to the view model on the UI dispatcher. The finally
                // block checks the local list instead, because BeginInvoke may not have run yet.
                Application.Current.Dispatcher.BeginInvoke((Action)(() => { myProjectHandler.MyGaugeViewModel.OnlineAvailableSources = foundGaugesList; }));
            }
            catch (ArgumentOutOfRangeException)
            {
                // ArgumentOutOfRangeException and FormatException get the XML-format message; this
                // handler and the next show the same text.
                myProjectHandler.MyMainWindow.ShowMessageBox(TranslateXml.GetValue("XML_wrong_format"), TranslateXml.GetValue("GUI_Warning"), MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (FormatException)
            {
                myProjectHandler.MyMainWindow.ShowMessageBox(TranslateXml.GetValue("XML_wrong_format"), TranslateXml.GetValue("GUI_Warning"), MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (UpdateDeniedException)
            {
                // The user declined a required firmware update, so the connection status is
                // switched and the gauge is not used.
                myProjectHandler.MyMainWindow.ShowMessageBox(TranslateXml.GetValue("GUI_UpdateDenied"), TranslateXml.GetValue("GUI_Warning"), MessageBoxButton.OK, MessageBoxImage.Information);
                myProjectHandler.SwitchConnectionStatus();
            }
            catch (Exception)
            {
                myProjectHandler.MyMainWindow.ShowMessageBox(TranslateXml.GetValue("UDS_TransferData_Failed"), TranslateXml.GetValue("GUI_Warning"), MessageBoxButton.OK, MessageBoxImage.Information);
                // Any other failure empties the local list, so the finally block treats the scan
                // as having found no gauge.
                foundGaugesList = new ObservableCollection<GaugeViewModel.GaugeListboxItem>();
            }
            finally
            {
                WaitHandler.Instance.SetMainWindowBusy(false,null);
                myGaugeViewModel.OnlineOfflineButtonIsEnabled = true;
                // No gauge found: the notice is shown only while the suppression flag is false,
                // and the gauge configuration is closed in either case.
                if (foundGaugesList.Count == 0)
                {
                    if (!isDisableNoSensorFoundWindow)
                    {
                        myProjectHandler.MyMainWindow.ShowMessageBox(TranslateXml.GetValue("GUI_no_sensor_found"), TranslateXml.GetValue("GUI_scan"), MessageBoxButton.OK, MessageBoxImage.Information);
                        isDisableNoSensorFoundWindow = false;
                    }
                    myProjectHandler.CloseGaugeConfiguration();
                }
                else
                {
                    // Preselects the only found gauge in the online listing, again through the UI
                    // dispatcher.
                    Application.Current.Dispatcher.BeginInvoke((Action)(() => { myProjectHandler.MyMainWindow.OnlineGaugeListing.SelectedIndex = 0; }));
                }
            }
        }

        /// <summary>
        /// Asks for the software/hardware version and the manufacturing date in one
        /// ReadDataByIdentifier call. A positive reply is parsed by ExtractGaugeIdentification,
        /// which writes the results straight into the gauge view model.
        /// </summary>
        private UdsServiceHandler.RequestStatus RequestGaugeIdentification()
        {
            // Send Request to ECU
            UdsServiceHandler.RequestStatus status = UdsServiceHandler.RequestStatus.ERROR;

            // Requests the hardware and software version of the gauge.
            List<ushort> identifierList = new List<ushort>();
            identifierList.Add((ushort)TallatraIdentifier.SoftwareHardwareVersion);
            identifierList.Add((ushort)TallatraIdentifier.ProductManufacturingDate);
            byte[] message = new byte[0];
            if (myUdsServiceHandler.ReadDataByIdentifier(identifierList, ref message) == UdsServiceHandler.RequestStatus.POSITIVE)
            {
                ExtractGaugeIdentification(message);
                status = UdsServiceHandler.RequestStatus.POSITIVE;
                log.Debug(TranslateXml.GetValue("UDS_RequestSensorIdentification_Success"));            // **LOG**
            }
            else
            {
                status = UdsServiceHandler.RequestStatus.NEGATIVE;
                log.Error(TranslateXml.GetValue("UDS_RequestSensorIdentification_Failed"));
            }
            return status;
        }

        /// <summary>
        /// Reads the product number and formats it as eight lowercase hex digits. Example: reply
        /// bytes after the two identifier bytes 12 34 56 78 are reversed to 78 56 34 12; on a
        /// little-endian host BitConverter then reads 0x12345678, giving "12345678". The string
        /// stays empty whenever the status is not POSITIVE.
        /// </summary>
        private UdsServiceHandler.RequestStatus RequestGaugeProductNumber(ref string productNumber)
        {
            // The variant number starts at byte 2.
            int bytePos = 0;
            byte[] tmp;

            // Decoded variant number
            uint number = 0;

            // Default variant number ("no value") is empty string.
            productNumber = string.Empty;

            // Status will be determined by comparing determined variant number with empty string.
            UdsServiceHandler.RequestStatus status = UdsServiceHandler.RequestStatus.ERROR;

            // Request variant ('A2C Number') via identifier F198 from ECU.
            byte[] message = new byte[0];
            if (myUdsServiceHandler.ReadDataByIdentifier((ushort)TallatraIdentifier.ProductNumber, ref message) == UdsServiceHandler.RequestStatus.POSITIVE)
            {
                try
                {
                    // Extract the number
                    tmp = new byte[4];
                    // Skips the two identifier bytes that open each reply, the same layout
                    // ExtractGaugeIdentification parses. A reply shorter than six bytes makes
                    // Array.Copy throw, which the catch block below reports as an invalid variant.
                    Array.Copy(message, bytePos + 2, tmp, 0, 4);
                    Array.Reverse(tmp);
                    number = BitConverter.ToUInt32(tmp, 0);
                    // The format "x8" pads with leading zeros, so the value 0xABC becomes
                    // "00000abc"; RetrieveGaugeInfoFromCan searches for .acg files by this exact
                    // text.
                    productNumber = String.Format("{0:x8}", number);

                    // Update view model with the determined Product Number and the status code.
                    status = UdsServiceHandler.RequestStatus.POSITIVE;
                }
                catch
                {
                    log.Info(TranslateXml.GetValue("GUI_ReceivedSensorVariantInvalid"));
                    // Besides returning NEGATIVE, the bad reply is reported to the user here. The
                    // caller then throws, so the generic transfer-failed message follows this one.
                    myProjectHandler.MyMainWindow.ShowMessageBox(TranslateXml.GetValue("GUI_ReceivedSensorVariantInvalid"), TranslateXml.GetValue("GUI_error"), MessageBoxButton.OK, MessageBoxImage.Error);
                    status = UdsServiceHandler.RequestStatus.NEGATIVE;
                }
            }
            else
            {
                status = UdsServiceHandler.RequestStatus.NEGATIVE;
            }

            return status;
        }

        /// <summary>
        /// Request informations from the connected gauge and update the GaugeViewModel.
        /// </summary>
        public void RetrieveGaugeInfoFromCan()
        {
            // Nothing is read while offline or when the last scan found no gauge.
            if ((myProjectHandler.CurrentStatus == ProjectHandler.ConnectionStatus.OFFLINE)
                    || (myGaugeViewModel.OnlineAvailableSources.Count == 0))
            {
                return;
            }

            string[] xmlPath;
            Gauge defaultGauge = null;
            Gauge finalGauge = null;

            // Receive the matching *.acg-file for the product number
            if (Directory.Exists(defaultXmlPath))
            {
                // Looks only in the top level of the XML directory for any file ending in
                // "<product number>.acg". For "12345678", "Gauge_12345678.acg" matches; if several
                // match, the first one returned is used. The directory comes from the process
                // working directory, not from the executable's location.
                xmlPath = Directory.GetFiles(defaultXmlPath, "*" + myGaugeViewModel.SelectedOnlineGauge.Text + ".acg", SearchOption.TopDirectoryOnly);
                if (xmlPath.Count() > 0)
                {
                    defaultGauge = XmlHandler.GetGaugeFromXml(xmlPath[0]);
                }
            }
            // Load the logo properties for the selected gauge
            PPVM = null;            // reset PPVM
            LogoPfad = "...";       // reset LogoPfad
            LogoSenden = false;     // reset logo request flag

            if (defaultGauge == null)
            {
                // Without a definition file there is nothing to decode the device's values into,
                // so the configuration is closed silently.
                myProjectHandler.CloseGaugeConfiguration();
                return;
            }
            myGaugeViewModel.GaugeType = defaultGauge.GetGaugeType();

            WaitHandler.Instance.SetMainWindowBusy(true,TranslateXml.GetValue("WaitWindow_request_info") + ", " + TranslateXml.GetValue("WaitWindow_please_wait"));
            // A fresh extended session is opened before reading, because the scan may have been
            // followed by a reset or a session timeout on the device.
            if (myUdsServiceHandler.StartDiagnosticSession(SessionType.ExtendedDiagnosticSession, true) == UdsServiceHandler.RequestStatus.POSITIVE)
            {
                log.Info(TranslateXml.GetValue("UDS_RequestSensorIdentificationOnCanId") + myCommHandler.MyIsoTp.CanId);               // **LOG**
                RequestGaugeIdentification();
                log.Info(TranslateXml.GetValue("UDS_RequestSensorValuesOnCanId") + myCommHandler.MyIsoTp.CanId);               // **LOG**
                // Returns a filled copy of defaultGauge, or null if any read or decode step
                // failed.
                finalGauge = RequestGaugeValuesFromCan(defaultGauge);
                if (finalGauge != null)
                {
                    myGaugeViewModel.GuiGauge = finalGauge;
                    myGaugeViewModel.WriteProjectDataToGui();
                    myProjectHandler.MyGauge = finalGauge;
                    // A separate copy records what the device holds. FilterDongleFromList later
                    // restores forbidden edits from this copy, and SendDataUDS replaces it after a
                    // successful write.
                    myProjectHandler.MyConnectedGauge = finalGauge.Copy();
                    myGaugeViewModel.IsImageEnabled = true;
                    myGaugeViewModel.IsInfoEnabled = true;
                    myGaugeViewModel.IsSaveEnabled = true;
                    myGaugeViewModel.IsSaveAsEnabled = true;
                    myGaugeViewModel.IsCloseEnabled = false;

                    // Nothing differs from the gauge yet.
                    myGaugeViewModel.InitValueChangedStatus(myProjectHandler.MyGauge);

                    // Receive correct images from gauge
                    myGaugeViewModel.IsCanGaugeLoaded = true;   // this is required to request new logo images, if the sensor is changed during runtime
                    // The project now comes from the device rather than from a file, so no file
                    // path is kept for saving.
                    myProjectHandler.CurrentFile = null;
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        myProjectHandler.MyMainWindow.RefreshDataBinding();
                    }));
                }
                else
                {
                    myProjectHandler.CloseGaugeConfiguration();
                    myProjectHandler.MyMainWindow.ShowMessageBox(TranslateXml.GetValue("GUI_SensorValuesReceptionFailed"), TranslateXml.GetValue("GUI_error"), MessageBoxButton.OK, MessageBoxImage.Error);
                    // Clearing the available sources makes the next call here return early until a
                    // new scan succeeds.
                    myGaugeViewModel.OnlineAvailableSources = new ObservableCollection<GaugeViewModel.GaugeListboxItem>();
                }
            }
            else    // UDS Connection failed
            {
                // On this path the busy overlay is cleared here because of the early return; the
                // other paths clear it at the end of the method.
                WaitHandler.Instance.SetMainWindowBusy(false,null);
                log.Info(TranslateXml.GetValue("UDS_StartDiagnosticSession_Failed"));
                myProjectHandler.MyMainWindow.ShowMessageBox(TranslateXml.GetValue("UDS_StartDiagnosticSession_Failed"), TranslateXml.GetValue("GUI_error"), MessageBoxButton.OK, MessageBoxImage.Warning);
                myProjectHandler.CloseGaugeConfiguration();
                myGaugeViewModel.OnlineAvailableSources = new ObservableCollection<GaugeViewModel.GaugeListboxItem>();
                return;
            }
            WaitHandler.Instance.SetMainWindowBusy(false,null);
        }

        /// <summary>
        /// Extract sensor informations to be sent from the current project.
        /// </summary>
        /// <param name="myData">Information to send.</param>
        /// <returns></returns>
        public Status ExtractDataToSend(ref List<Data> myData)
        {
            Status status = Status.SUCCESS;

            log.Info("Send button clicked");                            // **LOG**

            // Fill actual gauge with information from gui
            if (myGaugeViewModel.WriteGuiDataToProject() != 0)
            {
                log.Error(TranslateXml.GetValue("UDS_SendSensorInfoOverCan_Failed"));       // **LOG**
                myProjectHandler.MyMainWindow.ShowMessageBox(TranslateXml.GetValue("UDS_SendSensorInfoOverCan_Failed"), TranslateXml.GetValue("GUI_error"), MessageBoxButton.OK, MessageBoxImage.Error);
                return Status.FAILED;
            }

            // Load changed values
            List<int> changedElements = myGaugeViewModel.ChangedElementsIdList;
            if (changedElements != null)
            {
                // Works on a copy, so removing dongle-only and picture elements does not change
                // the view model's own change list.
                List<int> copyChangedElements = changedElements.Copy();
                changedElements = FilterDongleFromList(copyChangedElements);
            }
            // Abort process, if list is empty and there is no logo to send
            if ((changedElements.Count == 0) & (!LogoSenden))
            {
                log.Warn(TranslateXml.GetValue("GUI_noNewDataToSend"));     // **LOG**
                myProjectHandler.MyMainWindow.ShowMessageBox(TranslateXml.GetValue("GUI_noNewDataToSend"), TranslateXml.GetValue("GUI_Warning"), MessageBoxButton.OK, MessageBoxImage.Warning);
                return Status.FAILED;
            }

            if (changedElements.Count != 0)
            {
                // Extract the data to be sent from the actual gauge and the ids of the changed elements.
                myData = myProjectHandler.MyGauge.ExtractGaugeInfo(changedElements);

                // Prepare workshop number for transmission.
                if (myProjectHandler.MyDongleHandler.IsWorkshopNumberAvailable)
                {
                    // Example: the text "1234" parses to 0x04D2, and BitConverter.GetBytes yields
                    // two bytes in host byte order. Because SuperValueType is Not_Used,
                    // SendSingleDataUDS writes these bytes unchanged.
                    UInt16 workshopNumber = 0;
                    Data dataToAdd = new Data();
                    dataToAdd.Index = (ushort)TallatraIdentifier.WorkshopNumber;

                    // Convert workshop number to bytes.
                    if (UInt16.TryParse(myGaugeViewModel.WorkshopNumber, out workshopNumber))
                    {
                        dataToAdd.Value = BitConverter.GetBytes(workshopNumber);
                        dataToAdd.ValueType = ValueEnum.Double;
                        dataToAdd.SuperValueType = ValueEnum.Not_Used;
                        dataToAdd.BitOffset = 0;
                        dataToAdd.ByteOffset = 0;
                        myData.Add(dataToAdd);
                    }
                    else
                    {
                        // Operation not successfull.
                        log.Error(TranslateXml.GetValue("ViewModel_ConversionDongleNumberFailed"));
                    }
                }
            }

            if (LogoSenden)
            {
                // Only a successful bitmap conversion adds logo items. Either way the logo request
                // is cleared afterwards, so a failed conversion is not retried on the next send.
                if (LogoHandler.LoadAndConvertBitmap(LogoPfad) == LogoHandler.Status.SUCCESS)
                {
                    Data dataToAdd = new Data();

                    // Adds seven writes with identifiers 0xFD01 to 0xFD07, each holding the bytes
                    // of the logo object at the same position (0 to 6). Not_Used means each write
                    // is sent as a whole.
                    for (int i = 0; i < 7; i++)
                    {
                        dataToAdd = new Data();
                        dataToAdd.SuperValueType = ValueEnum.Not_Used;
                        dataToAdd.ValueType = ValueEnum.String;
                        dataToAdd.Index = (ushort)(0xFD01 + i);
                        dataToAdd.Value = LogoHandler.Logo.ObjectList[i].ObjectDataBytes.ToArray();

                        myData.Add(dataToAdd);
                    }

                }
                LogoPfad = "...";
                LogoSenden = false;
                // Resets the logo picker's highlight; PPVM must be non-null here.
                PPVM.BackgroundColor = System.Windows.Media.Brushes.White;
            }

            return status;
        }

        /// <summary>
        /// Send informations to the sensor.
        /// </summary>
        /// <param name="myData">Information to be sent.</param>
        /// <param name="silentMode">Used if sending is invoked more than once without user interaction.</param>
        /// <returns></returns>
        public Status SendDataUDS(List<Data> myData, bool silentMode = false)
        {
            Status status = Status.SUCCESS;
            UdsServiceHandler.RequestStatus uds_answer = UdsServiceHandler.RequestStatus.POSITIVE;

            // A null list is reported as a send failure at once, without any bus traffic.
            if (myData != null)
            {
                if (myUdsServiceHandler.StartDiagnosticSession(SessionType.ExtendedDiagnosticSession, true) == UdsServiceHandler.RequestStatus.POSITIVE)
                {
                    foreach (Data data in myData)
                    {
                        uds_answer = SendSingleDataUDS(data);
                        if (uds_answer != UdsServiceHandler.RequestStatus.POSITIVE)
                        {
                            // Items after the failing one are not written, so the device can end
                            // up with only the first part of the changes.
                            break;
                        }
                    }
                }
                else
                {
                    // A refused session counts as a failed send, even though no item was
                    // attempted.
                    uds_answer = UdsServiceHandler.RequestStatus.ERROR;
                }
            }
            else
            {
                log.Error(TranslateXml.GetValue("UDS_SendSensorInfoOverCan_Failed"));       // **LOG**
                myProjectHandler.MyMainWindow.ShowMessageBox(TranslateXml.GetValue("UDS_SendSensorInfoOverCan_Failed"), TranslateXml.GetValue("GUI_error"), MessageBoxButton.OK, MessageBoxImage.Error);
                return Status.FAILED;
            }

            if (uds_answer == UdsServiceHandler.RequestStatus.POSITIVE)        // UDS-Status = SUCCESS
            {
                status = Status.SUCCESS;

                // Update connected gauge with the new informations.
                myProjectHandler.MyConnectedGauge = myGaugeViewModel.GuiGauge.Copy();
                
                // The reply to the reset request is not checked; the send counts as successful
                // before it.
                myUdsServiceHandler.RequestReset();                                               // Send Reset to Sensor
                log.Info(TranslateXml.GetValue("UDS_SendSensorInfoOverCan_Success"));       // **LOG**
                if (!silentMode)
                {
                    myProjectHandler.MyMainWindow.ShowMessageBox(TranslateXml.GetValue("UDS_SendSensorInfoOverCan_Success"), TranslateXml.GetValue("GUI_mode_online"), MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            else
            {
                status = Status.FAILED;
                log.Error(TranslateXml.GetValue("UDS_SendSensorInfoOverCan_Failed"));       // **LOG**
                myProjectHandler.MyMainWindow.ShowMessageBox(TranslateXml.GetValue("UDS_SendSensorInfoOverCan_Failed"), TranslateXml.GetValue("GUI_error"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return status;
        }

        /// <summary>
        /// Writes one item. Items packed inside a larger value (SuperValueType set) are read,
        /// changed and written back, so that the other bits and bytes of that identifier keep their
        /// values; all other items are written as given.
        /// </summary>
        private UdsServiceHandler.RequestStatus SendSingleDataUDS(Data data)
        {
            UdsServiceHandler.RequestStatus UdsAnswer = UdsServiceHandler.RequestStatus.ERROR;
            byte[] message = new byte[0];
            ValueInfo valueInfo = new ValueInfo();

            if (data.SuperValueType != ValueEnum.Not_Used)
            {
                /* Request sensor information from gauge via UDS message, because sensor informations cannot be directly
                 * overwritten, if only a part of the sensor informations (e.g. only one bit) is to be changed.
                 */ 
                UdsAnswer = myUdsServiceHandler.ReadDataByIdentifier(data.Index, ref message);
                if (UdsAnswer != UdsServiceHandler.RequestStatus.POSITIVE)
                {
                    return UdsAnswer;
                }

                // Retrieve the needed values from the gui element.
                Value superValue = null;
                Value normalValue = null;
                GuiElement guiElement = myGaugeViewModel.GuiGauge.GetGuiElementFromId(data.Id);
                // The packed value's length comes from the GUI element: a single item's own super
                // value, or, for a combo list, its combo super value together with the length of
                // its first available value. An element of any other kind aborts with ERROR.
                if (guiElement.SingleItem != null)
                {
                    superValue = myGaugeViewModel.GuiGauge.GetGuiElementFromId(data.Id).SingleItem.ItemSuperValue.Value;
                    normalValue = myGaugeViewModel.GuiGauge.GetGuiElementFromId(data.Id).SingleItem.ItemValue;
                }
                else if (guiElement.ComboList != null)
                {
                    superValue = myGaugeViewModel.GuiGauge.GetGuiElementFromId(data.Id).ComboList.ComboSuperValue.Value;
                    normalValue = myGaugeViewModel.GuiGauge.GetGuiElementFromId(data.Id).ComboList.AvailableValues[0].Value;
                }
                else
                {
                    return UdsServiceHandler.RequestStatus.ERROR;
                }

                // Reverse the order of the received message.
                uint tmpLength = superValue.GetDataLengthFromVal();
                byte[] tmp = new byte[tmpLength];
                Array.Copy(message, 2, tmp, 0, tmpLength);
                Array.Reverse(tmp);

                switch (data.ValueType)
                {
                    case ValueEnum.Bool:
                        {
                            // The mask is the four bytes of 1 << BitOffset in host order. Example:
                            // BitOffset 10 gives 0x400, which is bytes 00 04 00 00 on a
                            // little-endian host, so only bit 2 of tmp[1] is cleared or set. A
                            // single byte of data.Value decides the state: 0 is off, anything else
                            // is on.
                            byte[] mask = BitConverter.GetBytes(1 << (int)data.BitOffset);
                            if (data.Value[0] == 0)             // if boolean Value has to be set off
                            {
                                for (int i = 0; i < tmpLength; i++)
                                {
                                    tmp[i] = (byte)(tmp[i] & ~(mask[i]));
                                }
                            }
                            else                                // if boolean Value has to be set on
                            {
                                for (int i = 0; i < tmpLength; i++)
                                {
                                    tmp[i] = (byte)(tmp[i] | (mask[i]));
                                }
                            }
                            // Reversing again restores the wire order before the write.
                            Array.Reverse(tmp);
                            valueInfo.Identifier = data.Index;
                            valueInfo.Value = tmp;
                            break;
                        }
                    case ValueEnum.Int32:
                    case ValueEnum.UInt32:
                    case ValueEnum.Int64:
                    case ValueEnum.Double:
                    case ValueEnum.UInt8:
                    case ValueEnum.Int8:
                    case ValueEnum.UInt16:
                    case ValueEnum.Int16:
                    case ValueEnum.String:
                        {
                            // Overlays the new value's bytes at ByteOffset in the reversed buffer.
                            // Example: a 4-byte packed value with ByteOffset 1 and a 1-byte field
                            // replaces tmp[1]; after the second reverse that is the third byte on
                            // the wire.
                            uint normalValueLength = normalValue.GetDataLengthFromVal();
                            Array.Copy(data.Value, 0, tmp, data.ByteOffset, normalValueLength);
                            Array.Reverse(tmp);
                            valueInfo.Identifier = data.Index;
                            valueInfo.Value = tmp;
                            break;
                        }
                    default:
                        break;
                }
            }
            else
            {
                // Items that are not packed are written unchanged under their own identifier.
                valueInfo.Identifier = data.Index;
                valueInfo.Value = data.Value;
            }
            UdsAnswer=myUdsServiceHandler.WriteDataByIdentifier(valueInfo.Identifier, valueInfo.Value);
            return UdsAnswer;
        }

        /// <summary>
        /// Flashes the given segments: it prepares the link and switches to 250 kbit/s if needed,
        /// enters the programming session, erases the given range, downloads each segment, runs the
        /// dependency check and resets. Any failed step throws into the catch block, which warns
        /// the user and restores the original baud rate. The busy overlay is always cleared.
        /// </summary>
        public Status SendFirmwareUpdate(List<MhxToByte.MhxSegment> segments, int eraseStartAddress, int eraseLength)
        {
            Status status = Status.FAILED;
            CanBaudrate baudrateBeforeUpdate = myCommHandler.MyCanBaudrate;
            // The link is moved to 250 kbit/s for programming, so the local baud rate is changed,
            // and later restored, only when it was different.
            bool isBaudrateSwitchNeeded = baudrateBeforeUpdate != CanBaudrate.CAN_BAUD_250K;
            try
            {
                WaitHandler.Instance.SetMainWindowBusy(true, TranslateXml.GetValue("WaitWindow_update") + ", " + TranslateXml.GetValue("WaitWindow_please_wait"));

                WaitHandler.Instance.SetMainWindowBusyText("Start Extended Diagnostic Session");
                // The order of steps matters: session, DTC setting, communication control, then
                // verifying and carrying out the baud-rate transition.
                ThrowExceptionIfFailed(myUdsServiceHandler.StartDiagnosticSession(SessionType.ExtendedDiagnosticSession, false));
                WaitHandler.Instance.SetMainWindowBusyText("Control DTC Setting");
                ThrowExceptionIfFailed(myUdsServiceHandler.ControlDTCSetting(DTCSettingType.On));
                WaitHandler.Instance.SetMainWindowBusyText("Communication Control");
                ThrowExceptionIfFailed(myUdsServiceHandler.CommunicationControl(ControlType.EnableRxAndTx));
                WaitHandler.Instance.SetMainWindowBusyText("Verify Mode Transition With Fixed Parameter");
                ThrowExceptionIfFailed(myUdsServiceHandler.LinkControl_VerifyModeTransitionWithFixedParameter(LinkControlModeIdentifier.CAN250000Baud));
                WaitHandler.Instance.SetMainWindowBusyText("Transition Mode");
                ThrowExceptionIfFailed(myUdsServiceHandler.LinkControl_TransitionMode());

                if (isBaudrateSwitchNeeded)
                {
                    // The result of this first programming-session request is not checked. It is
                    // sent before the local baud rate changes, at the speed the device is still
                    // using.
                    myUdsServiceHandler.StartDiagnosticSession(SessionType.ProgrammingSession, false);
                    myCommHandler.SetBaudrate(CanBaudrate.CAN_BAUD_250K);
                }

                ThrowExceptionIfFailed(myUdsServiceHandler.StartDiagnosticSession(SessionType.ProgrammingSession, false));
                // The programming session is requested twice with a 1.5 second pause between the
                // requests; the two requests differ only in their second argument.
                Thread.Sleep(1500);
                ThrowExceptionIfFailed(myUdsServiceHandler.StartDiagnosticSession(SessionType.ProgrammingSession, true));
                WaitHandler.Instance.SetMainWindowBusyText("Erase Routine");
                // Start address and length are sent most-significant byte first. Example:
                // 0x00010000 becomes 00 00 01 00 from GetBytes on a little-endian host, and 00 01
                // 00 00 after Reverse.
                ThrowExceptionIfFailed(myUdsServiceHandler.EraseRoutine(BitConverter.GetBytes(eraseStartAddress).Reverse().ToArray(), BitConverter.GetBytes(eraseLength).Reverse().ToArray()));

                // Write data per segment
                for (int blockId = 0; blockId < segments.Count; blockId++)
                {
                    // set status text of wait window
                    WaitHandler.Instance.SetMainWindowBusyText("Program Block " + (blockId + 1).ToString());
                    // The download length is the segment's Length times 16. Example: a Length of 4
                    // declares 64 bytes to RequestDownload, while ProgramSingleBlock sends however
                    // many bytes the payload holds.
                    ThrowExceptionIfFailed(ProgramSingleBlock(segments[blockId].StartAddress, segments[blockId].Length * 16, segments[blockId].Payload));
                }

                WaitHandler.Instance.SetMainWindowBusyText("Check Programming Dependencies Routine");
                ThrowExceptionIfFailed(myUdsServiceHandler.CheckProgrammingDependenciesRoutine());

                WaitHandler.Instance.SetMainWindowBusyText("Request Reset");
                ThrowExceptionIfFailed(myUdsServiceHandler.RequestReset());

                log.Info("wait for the update to be ready");
                // Waits two seconds after the reset before the baud rate is changed back and the
                // new session is opened.
                Thread.Sleep(2000);

                if (isBaudrateSwitchNeeded)
                {
                    myCommHandler.SetBaudrate(baudrateBeforeUpdate);
                }

                log.Info(TranslateXml.GetValue("UDS_FirmwareUpdate_Success"));
                // SUCCESS is set before the final session request. If that request fails, the
                // catch block sets FAILED again.
                status = Status.SUCCESS;
                ThrowExceptionIfFailed(myUdsServiceHandler.StartDiagnosticSession(SessionType.ExtendedDiagnosticSession, true));
            }
            catch (Exception)
            {
                log.Warn(TranslateXml.GetValue("UDS_FirmwareUpdate_Failed"));
                myProjectHandler.MyMainWindow.ShowMessageBox(TranslateXml.GetValue("UDS_FirmwareUpdate_Failed"), TranslateXml.GetValue("GUI_mode_online"), MessageBoxButton.OK, MessageBoxImage.Warning);
                status = Status.FAILED;
                // The catch block also restores the original baud rate. If the failure happened
                // after the earlier restore, the same rate is simply set again.
                if (isBaudrateSwitchNeeded)
                {
                    myCommHandler.SetBaudrate(baudrateBeforeUpdate);
                }
            }
            finally
            {
                WaitHandler.Instance.SetMainWindowBusy(false, null);
                log.Debug("firmware write complete");
            }
            return status;
        }

        /// <summary>
        /// Returns a copy of the ID list without the elements that must not be sent with the normal
        /// configuration data: dongle-only elements when no view-line license is available, and
        /// picture elements. Forbidden edits are also undone in the GUI, using the value the device
        /// holds. The loop walks the input list and removes from the copy, so the list being
        /// enumerated is never changed.
        /// </summary>
        private List<int> FilterDongleFromList(List<int> idList)
        {
            GuiElement guiElement;
            List<int> myIdList = idList.Copy();
            // Check if the project contains information that the user has no right to send.
            foreach (int id in idList)
            {
                guiElement = myProjectHandler.MyGauge.GetGuiElementFromId(id);
                // check if user tries to configure dongle-only configuration items with an invalid dongle
                if (guiElement.DongleNeeded && !myProjectHandler.MyDongleHandler.IsViewLineLicenseAvailable)
                {
                    // Forbid the touched value change (remove from id list).
                    // Assume, that only boolean values need a dongle to be sent.
                    myIdList.Remove(id);
                    // Reset the forbidden value change on the GUI (and the project).
                    // This step is based on the fact, that a length of 4 bytes is 
                    // enough to reset all forbidden changes, because
                    // - booleans (if dongle needed): Reset length is 1 byte, Language length is 4 byte (because of bit offset possibility)

                    List<int> forbiddenIdList = new List<int>();
                    forbiddenIdList.Add(id);
                    // The project gauge supplies the identifier and offsets, while the value comes
                    // from the connected-gauge snapshot. Writing that pair into the GUI gauge puts
                    // back the device's value.
                    List<Data> resetDataList = myProjectHandler.MyGauge.ExtractGaugeInfo(forbiddenIdList);
                    Data resetData = resetDataList[0];
                    resetData.Value = myProjectHandler.MyConnectedGauge.ExtractGaugeInfo(forbiddenIdList)[0].Value;
                    resetDataList = new List<Data>();
                    resetDataList.Add(resetData);
                    myGaugeViewModel.GuiGauge.SetGaugeInfo(resetDataList);
                    myGaugeViewModel.WriteProjectDataToGui();
                    myProjectHandler.MyMainWindow.RefreshDataBinding();
                    log.Warn(TranslateXml.GetValue("DONGLE_DongleNeededToWrite") + guiElement.GetName());
                    // A separate warning is shown for each forbidden element.
                    myProjectHandler.MyMainWindow.ShowMessageBox(TranslateXml.GetValue("DONGLE_DongleNeededToWrite") + guiElement.GetName(), TranslateXml.GetValue("GUI_Warning"), MessageBoxButton.OK, MessageBoxImage.Warning);
                }

                // picture data shall not be sent with other config data
                if (!(guiElement.PicturePath is null))
                {
                    // Picture data goes out only as the logo items added by ExtractDataToSend. If
                    // an element is both dongle-only and a picture, the second removal finds
                    // nothing and does no harm.
                    myIdList.Remove(id);
                }
            }
            return myIdList;
        }

        /// <summary>
        /// Request the sensor infromations from the gauge and create a list from the answer.
        /// </summary>
        /// <param name="defaultGauge">The gauge informations of the connected sensor type to be filled with the received informations.</param>
        /// <returns></returns>
        private Gauge RequestGaugeValuesFromCan(Gauge defaultGauge)
        {
            Gauge resultGauge = defaultGauge.Copy();

            UdsServiceHandler.RequestStatus readStatus = UdsServiceHandler.RequestStatus.ERROR;
            Status status = Status.FAILED;
            byte[] messageReceived = new byte[0];

            // Extract all IDs from the gauge.
            idList = defaultGauge.GetAllGaugeIds();

            if (idList is null)
            {
                return null;
            }

            List<Data> changedGaugeData = defaultGauge.ExtractGaugeInfo(idList);
            if (changedGaugeData is null)
            {
                return null;
            }

            // Collect the received data of all identifiers.
            List<byte> parameterList = new List<byte>();
            
            // Request data from the gauge.
            foreach (Data changedValueItem in changedGaugeData)
            {
             
                readStatus = myUdsServiceHandler.ReadDataByIdentifier(changedValueItem.Index, ref messageReceived);
                if ((readStatus != UdsServiceHandler.RequestStatus.POSITIVE) || (messageReceived is null))
                {
                    // Stops at the first failed read. Only a positive status on the last request
                    // lets decoding go ahead.
                    break;
                }
                // Add data to messageReceived
                foreach (byte item in messageReceived)
                {
                    parameterList.Add(item);
                }
            }

            if (readStatus == UdsServiceHandler.RequestStatus.POSITIVE)
            {
                /* Successfully requested gauge data. */
                try
                {
                    // Exceptions from decoding, including running past the end of idList, are
                    // caught here and logged as fatal; the method then returns null.
                    status = ExtractValuesFromMessage(ref resultGauge, parameterList.ToArray());
                }
                catch (Exception e)
                {
                    status = Status.FAILED;
                    log.Fatal(e.ToString());
                }

                if (status == Status.FAILED)
                {
                    resultGauge = null;
                }
            }
            else
            {
                /* Failed requesting gauge data. */
                resultGauge = null;
            }

            return resultGauge;
        }

        /// <summary>
        /// Walks the joined replies record by record: two identifier bytes, most significant first,
        /// followed by a payload whose length comes from the matching GUI element. Each record must
        /// have the identifier of the next ID in idList, or decoding stops with FAILED. Decoded
        /// values are applied to the gauge only when every record succeeded.
        /// </summary>
        private Status ExtractValuesFromMessage(ref Gauge gauge, byte[] parameters)
        {
            Status status = Status.SUCCESS;
            List<Data> dataList = new List<Data>();
            uint messagePosition = 0, idCounter = 0, bitOffset = 0, byteOffset = 0, newDataLengthWithoutOffset = 0;
            int receivedIndex;
            byte[] actualId = new byte[2],
                   tmp;
            int actualItemId;
            uint dataLengthToAddToMsgPosition = 0;
            GuiElement actualGuiElement;
            bool extractAdditionalDataInfo = true;
            bool decodePath = false;
            bool needsOffset = false;
            // The loop ends at the end of the buffer, on a break after an error, or after the one
            // record that reported a zero length.
            while ((messagePosition < parameters.Length) && (extractAdditionalDataInfo != false))
            {
                Data tmpData = new Data();

                try
                {
                    Array.Copy(parameters, messagePosition, actualId, 0, 2);
                    Array.Reverse(actualId);
                    receivedIndex = BitConverter.ToUInt16(actualId, 0);
                }
                catch
                {
                    status = Status.FAILED;
                    log.Fatal(TranslateXml.GetValue("UDS_IncorrectSensorValues"));    // ** LOG **
                    break;
                }
                // The counter advances once per record; idList gives the element, and the
                // element's index must equal the identifier just read.
                actualItemId = idList.ElementAt((int)idCounter++);
                actualGuiElement = gauge.GetGuiElementFromId(actualItemId);
                if (actualGuiElement is null)
                {
                    status = Status.FAILED;
                    break;
                }
                if (actualGuiElement.GetIndex() != receivedIndex)
                {
                    status = Status.FAILED;
                    break;
                }
                if (actualGuiElement.SingleItem != null)
                {
                    if (actualGuiElement.SingleItem.ItemSuperValue != null)
                    {
                        // For a packed value, the copy length and the step to the next record are
                        // the packed value's length. The element's own length is then the size of
                        // the field taken out of it.
                        needsOffset = true;
                        bitOffset = actualGuiElement.SingleItem.ItemSuperValue.BitOffset;
                        byteOffset = actualGuiElement.SingleItem.ItemSuperValue.ByteOffset;
                        newDataLengthWithoutOffset = actualGuiElement.SingleItem.ItemSuperValue.Value.GetDataLengthFromVal();
                    }
                    dataLengthToAddToMsgPosition = actualGuiElement.SingleItem.ItemValue.GetDataLengthFromVal();
                }
                else if (actualGuiElement.ComboList != null)
                {
                    if (actualGuiElement.ComboList.ComboSuperValue != null)
                    {
                        needsOffset = true;
                        bitOffset = actualGuiElement.ComboList.ComboSuperValue.BitOffset;
                        byteOffset = actualGuiElement.ComboList.ComboSuperValue.ByteOffset;
                        newDataLengthWithoutOffset = actualGuiElement.ComboList.ComboSuperValue.Value.GetDataLengthFromVal();
                    }
                    dataLengthToAddToMsgPosition = actualGuiElement.ComboList.AvailableValues[0].Value.GetDataLengthFromVal();
                }
                else if (actualGuiElement.PicturePath != null)
                {
                    decodePath = true;
                    // Picture elements are handled with the fixed layout below; this placeholder
                    // length is replaced before the position advances.
                    dataLengthToAddToMsgPosition = 1;
                }


                if (dataLengthToAddToMsgPosition == 0)
                {
                    status = Status.FAILED;
                    // A zero length marks the record as failed. Decoding still finishes this
                    // record, but the loop stops after it.
                    extractAdditionalDataInfo = false;
                }
                try
                {
                    if (decodePath)
                    {
                        // Builds a 792-byte buffer from four pieces of the reply: three 192-byte
                        // pieces starting at 2, 196 and 390 bytes past the record start, then 216
                        // bytes from 584 placed at offset 576 (3 × 192). The last piece ends at
                        // 800 bytes in, which matches the 2 + 798 bytes skipped afterwards. The
                        // whole buffer is then reversed.
                        tmp = new byte[792];
                        Array.Copy(parameters, messagePosition + 2, tmp, 0, dataLengthToAddToMsgPosition);
                        uint copyColorPos = messagePosition + 2;
                        for (int i = 0; i < 3; i++)
                        {
                            Array.Copy(parameters, copyColorPos, tmp, i * 192, 192);
                            copyColorPos += 194;
                        }
                        Array.Copy(parameters, copyColorPos, tmp, 1728 / 3, 216);
                        Array.Reverse(tmp);
                        decodePath = false;
                        dataLengthToAddToMsgPosition = 792 + 6;
                    }
                    else if (needsOffset)          // e.g. language
                    {
                        tmp = new byte[newDataLengthWithoutOffset];
                        Array.Copy(parameters, messagePosition + 2, tmp, 0, newDataLengthWithoutOffset);
                        // Packed values are reversed so that index 0 is the least significant
                        // byte, the same layout SendSingleDataUDS uses when it writes them.
                        Array.Reverse(tmp);
                    }
                    else
                    {
                        tmp = new byte[dataLengthToAddToMsgPosition];
                        Array.Copy(parameters, messagePosition + 2, tmp, 0, dataLengthToAddToMsgPosition);
                        // String payloads keep the order in which they were received; all other
                        // plain values are reversed.
                        if (actualGuiElement.GetValueType() != ValueEnum.String)
                        {
                            Array.Reverse(tmp);
                        }
                    }
                }
                catch
                {
                    status = Status.FAILED;
                    log.Fatal(TranslateXml.GetValue("UDS_IncorrectSensorValues"));    // ** LOG **
                    break;
                }

                if (needsOffset)
                {
                    needsOffset = false;                                                  // Set needsOffset back to its default value.
                    if (actualGuiElement.GetValueType() == ValueEnum.Bool) // Decode boolean received via bit offset
                    {
                        tmpData.Value = new byte[1];        // boolean is to be stored as byte.
                        byte maskedBits = 0;
                        // Same mask construction as in SendSingleDataUDS. Any set masked bit gives
                        // true. Example: a 2-byte packed value with BitOffset 9 tests bit 1 of
                        // tmp[1].
                        byte[] mask = BitConverter.GetBytes(1 << (int)bitOffset);
                        for (int i = 0; i < newDataLengthWithoutOffset; i++)
                        {
                            maskedBits = (byte)(maskedBits + (tmp[i] & mask[i]));
                        }
                        if (maskedBits == 0)
                        {
                            // set dataValue false
                            tmpData.Value[0] = 0;
                        }
                        else
                        {
                            // set dataValue true
                            tmpData.Value[0] = 1;
                        }
                    }
                    else
                    {
                        tmpData.Value = new byte[dataLengthToAddToMsgPosition];
                        // Takes the field out of the reversed packed value and restores its byte
                        // order. Example: wire bytes A B C D reverse to D C B A; ByteOffset 1 with
                        // length 1 yields C.
                        Array.Copy(tmp, byteOffset, tmpData.Value, 0, dataLengthToAddToMsgPosition);            // e.g. Language
                        Array.Reverse(tmpData.Value);
                    }
                    // The position then advances by the whole packed length, not by the field
                    // length.
                    dataLengthToAddToMsgPosition = newDataLengthWithoutOffset;
                }
                else
                {
                    tmpData.Value = tmp;
                }
                if ((actualGuiElement.SingleItem != null) && (actualGuiElement.SingleItem.ItemValue.LittleEndian))
                {
                    // Values flagged LittleEndian are reversed once more, which puts back the
                    // order in which they arrived.
                    Array.Reverse(tmpData.Value);
                }
                tmpData.Id = actualItemId;
                dataList.Add(tmpData);

                messagePosition = messagePosition + 2 + dataLengthToAddToMsgPosition;
            }
            // The gauge is updated only when all records decoded; a partial list is never applied.
            if ((status == Status.SUCCESS) && (gauge.SetGaugeInfo(dataList) != GaugeExtensions.Status.SUCCESS))
            {
                status = Status.FAILED;
            }
            return status;
        }

        /// <summary>
        /// Parses the identification reply as pairs of a two-byte identifier and a payload of fixed
        /// length per identifier, storing each result in the gauge view model. The software version
        /// string produced here is the one CheckFirmwareVersion compares.
        /// </summary>
        private void ExtractGaugeIdentification(byte[] message)
        {
            uint messagePosition = 0;
            uint dataLength = 0;
            while (messagePosition < message.Length)
            {
                byte[] actualDataId = new byte[2],
                   bytes;
                Array.Copy(message, messagePosition, actualDataId, 0, 2);
                Array.Reverse(actualDataId);
                ushort identifier = BitConverter.ToUInt16(actualDataId, 0);
                switch (identifier)
                {
                    case (ushort)TallatraIdentifier.SoftwareHardwareVersion:
                        // Six bytes: three software bytes, then three hardware bytes, each printed
                        // as dotted hex. Example: 01 0A 03 becomes "01.0A.03".
                        dataLength = 6;
                        byte[] softwareVersion = new byte[3],
                               hardwareVersion = new byte[3];
                        Array.Copy(message, messagePosition + 2, softwareVersion, 0, 3);
                        Array.Copy(message, messagePosition + 2 + 3, hardwareVersion, 0, 3);
                        myProjectHandler.MyGaugeViewModel.SoftwareHardwareVersion = BitConverter.ToString(softwareVersion).Replace("-", ".");
                        myProjectHandler.MyGaugeViewModel.HardwareVersion = BitConverter.ToString(hardwareVersion).Replace("-", ".");
                        break;
                    case (ushort)TallatraIdentifier.ProductManufacturingDate:
                        dataLength = 4;
                        bytes = new byte[dataLength];
                        Array.Copy(message, messagePosition + 2, bytes, 0, dataLength);
                        // Four bytes are printed as two-digit lowercase hex, with dots after only
                        // the first two. Example: 01 02 03 04 becomes "01.02.0304".
                        string date = String.Format("{0:x2}", bytes[0]) + "." + String.Format("{0:x2}", bytes[1]) + "." + String.Format("{0:x2}", bytes[2]) + String.Format("{0:x2}", bytes[3]);
                        myProjectHandler.MyGaugeViewModel.ManufacturingDate = date;
                        break;
                    case (ushort)TallatraIdentifier.BarCode:
                        dataLength = 18;
                        bytes = new byte[dataLength];
                        Array.Copy(message, messagePosition + 2, bytes, 0, dataLength);
                        // A bar-code record replaces the hardware version text with its 18 bytes
                        // in decimal, separated by spaces, for example "65 66 " for the first two
                        // bytes 0x41 0x42.
                        myProjectHandler.MyGaugeViewModel.HardwareVersion = "";
                        foreach (byte item in bytes)
                        {
                            myProjectHandler.MyGaugeViewModel.HardwareVersion += item.ToString() + " ";
                        }
                        break;
                }
                // The step uses the length set by the last matched case, so the parse stays
                // aligned only for the three identifiers handled above.
                messagePosition = messagePosition + 2 + dataLength;
            }
        }
        
        /// <summary>
        /// Downloads one segment: RequestDownload with the address and length sent most-significant
        /// byte first, then TransferData in chunks of at most 240 bytes, then RequestTransferExit.
        /// Example: 500 payload bytes go out as 240, 240 and 20 bytes with sequence counters 1, 2
        /// and 3. The counter is cast to a byte, so 256 is sent as 0. An empty payload goes
        /// straight to the exit request.
        /// </summary>
        private Status ProgramSingleBlock(UInt32 startAddress, UInt32 length, List<byte> payload)
        {
            int transferred = 0;
            int blockSeqCounter = 1;
            int toBeTransferred = 0;
            int actualSize = 0;
            bool isSuccessfull = true;

            if (myUdsServiceHandler.RequestDownload(BitConverter.GetBytes(startAddress).Reverse().ToArray(), BitConverter.GetBytes(length).Reverse().ToArray()) != UdsServiceHandler.RequestStatus.POSITIVE)
            {
                isSuccessfull = false;
            }

            while ((transferred != payload.Count) && isSuccessfull)
            {
                // Adds the progress count (bytes sent / total) to the busy text before each chunk.
                WaitHandler.Instance.ConcatMainWindowBusyText(" (" + transferred.ToString() + "/" + payload.Count.ToString() + ")");
                toBeTransferred = payload.Count - transferred;
                if (toBeTransferred <= 240)
                {
                    actualSize = toBeTransferred;
                }
                else
                {
                    actualSize = 240;
                }
                if (myUdsServiceHandler.TransferData((byte)blockSeqCounter, payload.GetRange(transferred, actualSize).ToArray()) != UdsServiceHandler.RequestStatus.POSITIVE)
                {
                    isSuccessfull = false;
                }
                // The byte count still advances after a failed chunk, but the loop condition then
                // ends the transfer.
                transferred = transferred + actualSize;
                blockSeqCounter++;
            }
            if (isSuccessfull)
            {
                // The transfer is closed only if every chunk was accepted.
                if (myUdsServiceHandler.RequestTransferExit() != UdsServiceHandler.RequestStatus.POSITIVE)
                {
                    isSuccessfull = false;
                }
            }
            if(!isSuccessfull)
            {
                return Status.FAILED;
            }
            return Status.SUCCESS;
        }

        /* HELPERS */
        private void ThrowExceptionIfFailed(UdsServiceHandler.RequestStatus status)
        {
            if (status != UdsServiceHandler.RequestStatus.POSITIVE)
            {
                throw new Exception();
            }
        }

        /// <summary>
        /// The same conversion for this class's own Status results.
        /// </summary>
        private void ThrowExceptionIfFailed(Status status)
        {
            if (status != Status.SUCCESS)
            {
                throw new Exception();
            }
        }

        /// <summary>
        /// Looks up the gauge's firmware version in the info file inside the firmware resources.
        /// The first entry that matches decides the result: an exact match is up to date and may
        /// offer an EEPROM update, while an entry listing the version as old starts the update
        /// path. An unreadable file or an unknown version gives a warning and FAILED. The firmware
        /// directory is found relative to the executable.
        /// </summary>
        private Status CheckFirmwareVersion(string productNumber, string firmwareVersion)
        {
            // Check version.
            FirmwareXmlReader firmware = new FirmwareXmlReader();
            List<NewFirmwareInfo> firmwareInfo = firmware.ExtractFirmwareInfoFromZip(defaultFirmwarePath, defaultFirmwareInfoFile);

            // Inform user about missing info file xml.
            if (firmwareInfo == null)
            {
                myProjectHandler.MyMainWindow.ShowMessageBox(TranslateXml.GetValue("FirmwareUpdate_ReadInfoFileFailed") + defaultFirmwarePath + defaultFirmwareInfoFile, TranslateXml.GetValue("GUI_Warning"), MessageBoxButton.OK, MessageBoxImage.Warning);
                log.Warn(TranslateXml.GetValue("FirmwareUpdate_ReadInfoFileFailed") + defaultFirmwarePath);
                return Status.FAILED;
            }

            // Check firmware version.
            foreach (NewFirmwareInfo info in firmwareInfo)
            {
                // Exact comparison against the dotted hex string from ExtractGaugeIdentification,
                // such as "01.0A.03".
                if (info.NewVersion == firmwareVersion)
                {
                    // Up-to-date.
                    if (info.ContainsEEPROMValues(productNumber))
                    {
                        // Up to date, but this entry has EEPROM values for the product; the user
                        // may choose to have them written.
                        return OpenWriteEepromValuesWindow(ExtractDataFromNewFirmware(info, productNumber));
                    }
                    return Status.SUCCESS;
                }
                else if (firmware.ContainsOldSoftwareVersion(info, firmwareVersion))
                {
                    // Check matching product number and subsequently retrieve firmware file.
                    return HandleOldVersionInInfoFile(info, productNumber);
                }
            }
            
            // Desired firmware not found.
            myProjectHandler.MyMainWindow.ShowMessageBox(TranslateXml.GetValue("FirmwareUpdate_FirmwareVersionUnknown") + firmwareVersion + ", Info: " + defaultFirmwarePath + defaultFirmwareInfoFile, TranslateXml.GetValue("GUI_Warning"), MessageBoxButton.OK, MessageBoxImage.Warning);
            log.Warn(TranslateXml.GetValue("FirmwareUpdate_FirmwareVersionUnknown") + defaultFirmwarePath);
            return Status.FAILED;
        }

        /// <summary>
        /// Saves the product's read/write identifiers before flashing, asks for and runs the
        /// update, then writes EEPROM blocks, restores the saved values and sends the new EEPROM
        /// values. The steps after flashing run only when the flash succeeded. A failed read or
        /// write in these helpers throws to the caller.
        /// </summary>
        private Status HandleOldVersionInInfoFile(NewFirmwareInfo newFirmwareInfo, string productNumber)
        {
            Status status = Status.FAILED;
            List<ValueInfo> readWriteValues = null;
            
            if (newFirmwareInfo.ContainsReadWrite(productNumber))
            {
                // Needed for writing back after successfull flashing.
                List<ushort> identifiers = newFirmwareInfo.GetReadWrite(productNumber);

                // Retrieve values from gauge.
                readWriteValues = ReadIdentifierValuesFromGauge(identifiers);
            }

            Console.WriteLine("**DEBUG** _before OpenFirmwareUpdateWindow");
            status = OpenFirmwareUpdateWindow(newFirmwareInfo);
            Console.WriteLine("**DEBUG** _after OpenFirmwareUpdateWindow");

            if (status == Status.SUCCESS)
            {
                // Write EEPROM blocks, if contained in info file.
                if (newFirmwareInfo.ContainsWriteBlocks(productNumber))
                {
                    log.Info("EEPROM Blocks are to be written");
                    List<byte[]> eepromBlocks = newFirmwareInfo.GetWriteBlocksFromXml(productNumber);
                    // EEPROM blocks are written before the saved identifiers are restored.
                    WriteEepromBlocks(eepromBlocks);
                }

                /* Only restore read/write blocks, if the restore data was read successfully. */
                if (readWriteValues?.Count > 0)
                {
                    // Restore read/write identifiers.
                    WriteIdentifierValuesToGauge(readWriteValues);
                }

                // Open EEPROM update, if changed in info file.
                if (newFirmwareInfo.ContainsEEPROMValues(productNumber))
                {
                    try
                    {
                        WaitHandler.Instance.SetMainWindowBusy(true, TranslateXml.GetValue("WaitWindow_sending") + ", " + TranslateXml.GetValue("WaitWindow_please_wait"));
                        // Sent in silent mode, so only failures show a message; this result
                        // becomes the return value.
                        status = SendDataUDS(ExtractDataFromNewFirmware(newFirmwareInfo, productNumber), true);
                    }
                    finally
                    {
                        WaitHandler.Instance.SetMainWindowBusy(false, null);
                    }
                }
                // The success message follows any successful flash, whether or not the EEPROM send
                // above succeeded.
                myProjectHandler.MyMainWindow.ShowMessageBox(TranslateXml.GetValue("UDS_FirmwareUpdate_Success"), TranslateXml.GetValue("GUI_mode_online"), MessageBoxButton.OK, MessageBoxImage.Information);
            }
            return status;
        }

        /// <summary>
        /// Asks the user to confirm. On OK it reads the .mhx file named in the info entry, splits
        /// it into segments and flashes them. Cancel throws UpdateDeniedException, which
        /// ScanForGaugesOverCan handles by switching the connection status.
        /// </summary>
        private Status OpenFirmwareUpdateWindow(NewFirmwareInfo newFirmwareInfo)
        {
            Status status = Status.FAILED;
            if (myProjectHandler.MyMainWindow.ShowMessageBox(TranslateXml.GetValue("FirmwareUpdate_IsFirmwareUpdateDesired"), TranslateXml.GetValue("GUI_ConfirmFirmwareUpdate"), MessageBoxButton.OKCancel, MessageBoxImage.Information) == MessageBoxResult.OK)
            {
                // Prepare mhx path.
                MhxToByte mhxHandler = new MhxToByte();
                string fileToFlash = newFirmwareInfo.FlashFileName;
                List<SRecordModel> records = mhxHandler.MHXBinaryReader(defaultFirmwarePath + fileToFlash);

                // Inform user about failed reading of .mhx file.
                if (records == null)
                {
                    myProjectHandler.MyMainWindow.ShowMessageBox(TranslateXml.GetValue("FirmwareUpdate_ReadMhxFileFailed") + defaultFirmwarePath + fileToFlash, TranslateXml.GetValue("GUI_Warning"), MessageBoxButton.OK, MessageBoxImage.Warning);
                    log.Warn(TranslateXml.GetValue("FirmwareUpdate_ReadMhxFileFailed") + defaultFirmwarePath + fileToFlash);
                    return Status.FAILED;
                }

                List<MhxToByte.MhxSegment> mhxSegments = mhxHandler.ExtractSegmentsFromRecords(records);
                // Erase address and length are stored as hex text without a prefix; for example
                // "1A000" parses to 106496. Text that is not valid hex throws FormatException,
                // which ScanForGaugesOverCan reports as a format error.
                status = SendFirmwareUpdate(mhxSegments, int.Parse(newFirmwareInfo.EraseStartAddress, System.Globalization.NumberStyles.HexNumber), int.Parse(newFirmwareInfo.EraseLength, System.Globalization.NumberStyles.HexNumber));
            }
            else
            {
                // Clears the suppression flag before leaving, so the scan's no-gauge notice can
                // still appear.
                isDisableNoSensorFoundWindow = false;
                throw new UpdateDeniedException();
            }
            return status;
        }

        /// <summary>
        /// Offers to write the EEPROM values of an up-to-date firmware. Answering No returns
        /// SUCCESS, so declining does not fail the scan.
        /// </summary>
        private Status OpenWriteEepromValuesWindow(List<Data> firmwareData)
        {
            Status status = Status.SUCCESS;
            if (myProjectHandler.MyMainWindow.ShowMessageBox(TranslateXml.GetValue("FirmwareUpdate_IsEepromUpdateDesired"), TranslateXml.GetValue("GUI_ConfirmEepromUpdate"), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                status = SendDataUDS(firmwareData, false);
            }
            return status;
        }

        /// <summary>
        /// Collects the EEPROM writes for every entry whose number list contains a number ending
        /// with the product number. For example, "X12345678" matches "12345678". Each value string
        /// is decoded into an identifier and bytes, and a result with identifier 0 is skipped. If
        /// several numbers in one entry match, that entry's values are added once for each match.
        /// </summary>
        private List<Data> ExtractDataFromNewFirmware(NewFirmwareInfo newFirmwareInfo, string productNumber)
        {
            FirmwareXmlReader firmware = new FirmwareXmlReader();
            List<Data> firmwareData = new List<Data>();
            ushort identifier = 0;
            byte[] value = null;

            // Collect the EEPROM values of all entries matching the product number.
            foreach (NewEEPROMValues eepromValues in newFirmwareInfo.NewEEPROMValuesList)
            {
                foreach (string a2cNumber in eepromValues.A2CNumbers)
                {
                    if (a2cNumber.EndsWith(productNumber))
                    {
                        foreach (string eepromValue in eepromValues.EEPROMValues)
                        {
                            firmware.InterpretEeprom(eepromValue, out identifier, out value);
                            if (identifier != 0)
                            {
                                Data dataToAdd = new Data();
                                dataToAdd.Index = identifier;
                                dataToAdd.Value = value;
                                // Not_Used makes SendSingleDataUDS write these bytes as given,
                                // without reading the current value first.
                                dataToAdd.SuperValueType = ValueEnum.Not_Used;
                                firmwareData.Add(dataToAdd);
                            }
                        }
                    }
                }
            }
            return firmwareData;
        }

        /// <summary>
        /// Reads each identifier and keeps the payload without the two identifier bytes; for
        /// example, a 5-byte reply keeps 3 bytes. The first failed read throws and abandons the
        /// whole list.
        /// </summary>
        private List<ValueInfo> ReadIdentifierValuesFromGauge(List<ushort> identifiers)
        {
            ValueInfo valueInfo;
            List<ValueInfo> valueList = new List<ValueInfo>();
            byte[] message = new byte[0];

            Console.WriteLine("**DEBUG** Data saving");

            // Save data to be written back after flashing.
            WaitHandler.Instance.SetMainWindowBusy(true,TranslateXml.GetValue("WaitWindow_request_info")+", " + TranslateXml.GetValue("WaitWindow_please_wait"));
            foreach (ushort identifier in identifiers)
            {
                if (myUdsServiceHandler.ReadDataByIdentifier(identifier, ref message) != UdsServiceHandler.RequestStatus.POSITIVE)
                {
                    log.Error(TranslateXml.GetValue("UDS_TransferData_Failed"));
                    throw new Exception();
                }

                // Decode received parameter.
                valueInfo = new ValueInfo();
                valueInfo.Identifier = identifier;
                valueInfo.Value = new byte[message.Length - 2];
                Array.Copy(message, 2, valueInfo.Value, 0, valueInfo.Value.Length);
                valueList.Add(valueInfo);
            }
            WaitHandler.Instance.SetMainWindowBusy(false,null);

            Console.WriteLine("**DEBUG** Data saved");

            return valueList;
        }

        private void WriteIdentifierValuesToGauge(List<ValueInfo> values)
        {
            Console.WriteLine("**DEBUG** Data restoring");

            // Restore the saved data after flashing.
            WaitHandler.Instance.SetMainWindowBusy(true,TranslateXml.GetValue("WaitWindow_sending")+", " + TranslateXml.GetValue("WaitWindow_please_wait"));

            // Flashing ended with a reset, so a new extended session is needed before the saved
            // values can be written back.
            if (myUdsServiceHandler.StartDiagnosticSession(SessionType.ExtendedDiagnosticSession, true) != UdsServiceHandler.RequestStatus.POSITIVE)
            {
                log.Error(TranslateXml.GetValue("UDS_TransferData_Failed"));
                throw new Exception();
            }

            // Writes the saved values back in the order they were read; the first rejected write
            // throws.
            foreach (ValueInfo value in values)
            {
                if (myUdsServiceHandler.WriteDataByIdentifier(value.Identifier, value.Value) != UdsServiceHandler.RequestStatus.POSITIVE)
                {
                    log.Error(TranslateXml.GetValue("UDS_TransferData_Failed"));
                    throw new Exception();
                }
            }
            WaitHandler.Instance.SetMainWindowBusy(false,null);

            Console.WriteLine("**DEBUG** Data restored");
        }

        /// <summary>
        /// Writes each EEPROM block through the block-write routine inside a fresh extended
        /// session, numbering the blocks from 1 with a byte counter that would wrap after 255. The
        /// first rejected block throws.
        /// </summary>
        private void WriteEepromBlocks(List<byte[]> eepromBlocks)
        {
            byte blockNumber = 0;

            Console.WriteLine("**DEBUG** EEPROM writing");

            // Write blocks.
            WaitHandler.Instance.SetMainWindowBusy(true,TranslateXml.GetValue("WaitWindow_sending")+", " + TranslateXml.GetValue("WaitWindow_please_wait"));

            ThrowExceptionIfFailed(myUdsServiceHandler.StartDiagnosticSession(SessionType.ExtendedDiagnosticSession, true));

            foreach (byte[] block in eepromBlocks)
            {
                if (myUdsServiceHandler.WriteEepromBlockRoutine(++blockNumber, block) != UdsServiceHandler.RequestStatus.POSITIVE)
                {
                    log.Error(TranslateXml.GetValue("UDS_TransferData_Failed"));
                    throw new Exception();
                }
            }
            WaitHandler.Instance.SetMainWindowBusy(false,null);

            Console.WriteLine("**DEBUG** EEPROM written");
        }
    }
}
