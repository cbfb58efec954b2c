/*
 * Coordinates one configuration session. It builds the communication, view-model and helper
 * objects, loads and saves configurations through XmlHandler, and switches between offline editing
 * and an online mode. Going online starts a background thread running ConnectionLoop, a state
 * machine that connects to the interface, scans for gauges and then polls the link. The UI thread
 * and that loop thread share isConnectionLoopActive, currentState and the view-model. InitProject
 * must run after the constructor and before any other method, because the rest dereference the
 * objects it creates.
 */
namespace ACG_Tool.Model
{
    using ACG_Tool;
    using ACG_Tool.GUI;
    using ACG_Tool.ViewModel;
    using GarroNix.XML;
    using ComStack;
    using Localization;
    using log4net;
    using System;
    using System.Reflection;
    using System.Threading;
    using System.Windows;
    using Localization = global::Localization;

    /// <summary>
    /// Class for handling the project.
    /// </summary>
    public class ProjectHandler
    {
        /// <summary>
        /// Possible connection status.
        /// </summary>
        public enum ConnectionStatus
        {
            /// <summary>
            /// Online mode.
            /// </summary>
            ONLINE,

            /// <summary>
            /// Offline mode.
            /// </summary>
            OFFLINE,
        }

        /// <summary>
        /// Used to specify the return type of all functions.
        /// </summary>
        public enum Status
        {
            /// <summary>
            /// Success.
            /// </summary>
            SUCCESS,

            /// <summary>
            /// Fail.
            /// </summary>
            FAILED,
        }

        /// <summary>
        /// Possible communication status.
        /// </summary>
        private enum CommStates
        {
            /// <summary>
            /// Not connected with gauge.
            /// </summary>
            COMM_NOT_CONNECTED,

            /// <summary>
            /// Connected with gauge.
            /// </summary>
            COMM_CONNECTED,

            /// <summary>
            /// Check connection.
            /// </summary>
            COMM_CHECK_CONNECTION,

            /// <summary>
            /// Connection failed.
            /// </summary>
            COMM_CONNECTION_FAILED,
        }

        /// <summary>
        /// Instance of the logger
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Current state of ConnectionLoop's state machine. Both the loop thread and
        /// SwitchConnectionStatus write it; going offline resets it to COMM_NOT_CONNECTED.
        /// </summary>
        private CommStates currentState;

        /// <summary>
        /// Marked volatile so the loop thread sees a change made on the UI thread straight away.
        /// Setting it false ends the loop after its current pass and skips that pass's 200 ms
        /// sleep.
        /// </summary>
        private volatile bool isConnectionLoopActive;

        /// <summary>
        /// Backing field for CurrentFile; null means no file is tied to what is displayed.
        /// </summary>
        private string currentFile;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectHandler" /> class.
        /// </summary>
        /// <param name="mainWindow">Reference of the mainwindow class</param>
        public ProjectHandler(MainWindow mainWindow)
        {
            // The constructor only stores the window and sets offline defaults. MyGaugeViewModel
            // is still null at this point, so the CurrentFile setter skips the title update.
            this.MyMainWindow = mainWindow;
            this.CurrentStatus = ConnectionStatus.OFFLINE;
            this.currentState = CommStates.COMM_NOT_CONNECTED;
            this.CurrentFile = null;
            this.isConnectionLoopActive = false;
        }

        /// <summary>
        /// Gets or sets the reference of the mainwindow.
        /// </summary>
        public MainWindow MyMainWindow { get; set; }

        /// <summary>
        /// Gets or sets a gauge from xml.
        /// </summary>
        public Gauge MyGauge { get; set; }

        /// <summary>
        /// Gets or sets a gauge over can interface.
        /// </summary>
        public Gauge MyConnectedGauge { get; set; }

        /// <summary>
        /// Gets or sets the class of the option service.
        /// </summary>
        public OptionHandler MyOptionHandler { get; set; }

        /// <summary>
        /// Gets or sets a New Communication handler
        /// </summary>
        public CommHandler MyCommHandler { get; set; }

        /// <summary>
        /// Gets or sets a reference of the uds service handler class
        /// </summary>
        public UdsServiceHandler MyUdsServiceHandler { get; set; }

        /// <summary>
        /// Gets or sets a reference of the dongle handler class
        /// </summary>
        public DongleHandler MyDongleHandler { get; set; }

        /// <summary>
        /// Gets or sets the communication thread.
        /// </summary>
        public Thread CommThread { get; set; }

        /// <summary>
        /// Gets or sets the reference of the gauge view model.
        /// </summary>
        public GaugeViewModel MyGaugeViewModel { get; set; }

        /// <summary>
        /// Gets or sets the reference of the gauge handler.
        /// </summary>
        public GaugeHandler MyGaugeHandler { get; set; }

        /// <summary>
        /// Gets or sets the current connection status.
        /// </summary>
        public ConnectionStatus CurrentStatus { get; set; }

        /// <summary>
        /// Gets or sets the current filename.
        /// </summary>
        public string CurrentFile
        {
            get
            {
                return this.currentFile;
            }

            set
            {
                this.currentFile = value;
                // This guard is needed because the constructor assigns CurrentFile before
                // InitProject creates the view-model.
                if (this.MyGaugeViewModel != null)
                {
                    string filenameTitle = System.IO.Path.GetFileNameWithoutExtension(value);
                    // For example, the value C:\cfg\Truck.acg gives the title "<program name> -
                    // Truck - C:\cfg\Truck.acg". With null, GetFileNameWithoutExtension returns
                    // null and the title becomes "<program name> -  - ".
                    this.MyGaugeViewModel.WindowTitle = Localization.TranslateXml.GetValue("GUI_ProgramName") + " - " + filenameTitle + " - " + value;
                }
            }
        }

        /// <summary>
        /// Inits the project handler.
        /// </summary>
        public void InitProject()
        {
            // CommHandler is created first because the last step reaches through it to MyIsoTp to
            // set the CAN id.
            this.MyCommHandler = new CommHandler(this);
            this.MyUdsServiceHandler = new UdsServiceHandler(this);
            // The thread is created here but not started. SwitchConnectionStatus starts a fresh
            // one when going online, because a finished Thread cannot be restarted. Copying both
            // cultures gives the loop thread the same culture settings as the UI thread.
            this.CommThread = new Thread(this.ConnectionLoop);
            CommThread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
            CommThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
            this.MyGauge = new Gauge();
            this.MyConnectedGauge = new Gauge();
            this.MyGaugeHandler = new GaugeHandler();
            this.MyGaugeViewModel = new GaugeViewModel(this);
            this.MyGaugeHandler.InitGaugeHandler(this);
            this.MyDongleHandler = new DongleHandler(this);
            this.MyOptionHandler = new OptionHandler(this);
            WaitHandler.Instance.SetMainWindow(MyMainWindow);
            // canid.txt is looked up in the current working directory, not the executable's
            // folder. ReadCanIdFromFile falls back to a built-in default on any failure.
            this.MyCommHandler.MyIsoTp.CanId = this.ReadCanIdFromFile(System.Environment.CurrentDirectory + "\\canid.txt");
        }

        /// <summary>
        /// Switch between online and offline mode.
        /// </summary>
        public void SwitchConnectionStatus()
        {
            // The button tag, not CurrentStatus, decides the direction. A tag of "online" means
            // the tool is online and the click goes offline, and "offline" means the reverse; any
            // other tag does nothing.
            switch (this.MyGaugeViewModel.OnlineOfflineButtonTag)
            {
                case "online":
                    /* Change to offline */
                    this.MyGaugeViewModel.IsCanGaugeLoaded = false;
                    this.MyGaugeViewModel.OnlineOfflineButtonTag = "offline";
                    this.MyGaugeViewModel.OnlineOfflineButtonContent = Localization.TranslateXml.GetValue("GUI_action_connect");
                    this.MyGaugeViewModel.ConnectionStatusTextBlockImage = "../Resources/Images/offline_bg.png";
                    this.MyGaugeViewModel.StatusBarTrafficLight = GaugeViewModel.TrafficLightRed;
                    this.MyGaugeViewModel.StatusBarText = Localization.TranslateXml.GetValue("GUI_offline");
                    this.CurrentStatus = ConnectionStatus.OFFLINE;
                    log.Info(Localization.TranslateXml.GetValue("GUI_mode_offline"));
                    // Only a running loop needs stopping. Clearing the flag ends it after its
                    // current pass. Disconnect is called directly on this thread, and the loop
                    // thread is not joined.
                    if (this.CommThread.IsAlive == true)
                    {
                        this.isConnectionLoopActive = false;
                        this.MyCommHandler.Disconnect();
                    }

                    // The list of gauges found online is replaced with a new, empty collection
                    // rather than cleared.
                    this.MyGaugeViewModel.OnlineAvailableSources = new System.Collections.ObjectModel.ObservableCollection<GaugeViewModel.GaugeListboxItem>();
                    this.currentState = CommStates.COMM_NOT_CONNECTED;
                    this.CurrentFile = null;
                    this.MyGaugeViewModel.IsScanEnabled = false;
                    this.MyGaugeViewModel.IsImageEnabled = false;
                    this.MyGaugeViewModel.IsInfoEnabled = false;
                    this.MyGaugeViewModel.IsNewEnabled = true;
                    // Closing replaces MyGauge with an empty Gauge, so anything shown while online
                    // is discarded when going offline.
                    this.CloseGaugeConfiguration();
                    break;

                case "offline":
                    /* Change to online */
                    this.MyGaugeViewModel.OnlineOfflineButtonTag = "online";
                    this.CurrentStatus = ConnectionStatus.ONLINE;
                    log.Info(Localization.TranslateXml.GetValue("GUI_mode_online"));

                    // A loop thread is started only when no earlier one is still alive; an earlier
                    // one that is still busy goes on looping. The flag must be true before Start so
                    // the loop's while condition holds on entry.
                    this.isConnectionLoopActive = true;
                    if (this.CommThread.IsAlive == false)
                    {
                        this.CommThread = new Thread(this.ConnectionLoop);
                        CommThread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
                        CommThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
                        // The button text, traffic light and status text are not set here;
                        // ConnectionLoop sets them once Connect succeeds or fails.
                        this.CommThread.Start();
                    }

                    this.MyGaugeViewModel.IsNewEnabled = false;
                    this.CurrentFile = null;
                    break;
            }
        }

        /// <summary>
        /// Load the given configuration file.
        /// </summary>
        /// <param name="xmlFile">The file to load</param>
        /// <returns> Return if it was succesfull or not</returns>
        public Status LoadGaugeConfiguration(string xmlFile)
        {
            Status mainStatus = Status.SUCCESS;
            GaugeViewModel.Status viewmodelStatus = GaugeViewModel.Status.SUCCESS;

            // Get gauge from xml file
            // GetGaugeFromXml returns null on any failure and has already shown its own message.
            Gauge xmlGauge = XmlHandler.GetGaugeFromXml(xmlFile);
            // The PPVM reference and logo settings are reset before the null check, so even a
            // failed load clears them.
            this.MyGaugeHandler.PPVM = null;
            this.MyGaugeHandler.LogoPfad = "...";
            this.MyGaugeHandler.LogoSenden = false;

            if (xmlGauge == null)
            {
                return Status.FAILED;
            }

              switch (this.CurrentStatus)
                {
                    // Online, a file is accepted only if its GaugeName matches MyGauge's. It is
                    // shown through GuiGauge; MyGauge stays the connected gauge's object, takes the
                    // shown values when they are saved or sent, and Close stays disabled.
                    case ConnectionStatus.ONLINE:
                        /* Online mode, check datefiles and if they are equal overwrite gui gauge */
                        if (xmlGauge.GeneralInfo.GaugeName == this.MyGauge.GeneralInfo.GaugeName)
                        {
                            this.CurrentFile = xmlFile;
                            this.MyGaugeViewModel.GuiGauge = xmlGauge;
                            viewmodelStatus = this.MyGaugeViewModel.WriteProjectDataToGui();
                            this.MyGaugeViewModel.IsImageEnabled = true;
                            this.MyGaugeViewModel.IsInfoEnabled = true;
                            this.MyGaugeViewModel.IsSaveEnabled = false;
                            this.MyGaugeViewModel.IsSaveAsEnabled = true;
                            this.MyGaugeViewModel.IsCloseEnabled = false;
                        }
                        else
                        {
                            // On a name mismatch nothing is displayed, and viewmodelStatus stays
                            // SUCCESS, so the method still returns SUCCESS.
                            log.Warn(TranslateXml.GetValue("GUI_openWrongSensorType") + ": " + xmlGauge.GeneralInfo.GaugeName);
                            this.MyMainWindow.ShowMessageBox(TranslateXml.GetValue("GUI_openWrongSensorType") + ": " + xmlGauge.GeneralInfo.GaugeName, TranslateXml.GetValue("GUI_Warning"), MessageBoxButton.OK, MessageBoxImage.Warning);
                        }

                        break;
                    // Offline, the file becomes MyGauge, and InitValueChangedStatus clears the
                    // changed flag.
                    case ConnectionStatus.OFFLINE:
                        /* Offline mode write gauge to gui */
                        this.MyGauge = xmlGauge;
                        this.CurrentFile = xmlFile;
                        this.MyGaugeViewModel.GuiGauge = this.MyGauge;
                        viewmodelStatus = this.MyGaugeViewModel.WriteProjectDataToGui();
                        this.MyGaugeViewModel.InitValueChangedStatus(this.MyGauge);
                        this.MyGaugeViewModel.IsImageEnabled = true;
                        this.MyGaugeViewModel.IsInfoEnabled = true;
                        this.MyGaugeViewModel.IsSaveEnabled = false;
                        this.MyGaugeViewModel.IsSaveAsEnabled = true;
                        this.MyGaugeViewModel.IsCloseEnabled = true;
                        break;
                }

                // The changed-values flag is cleared in both modes, including after a rejected
                // online file.
                this.MyGaugeViewModel.WereValuesChanged = false;

            // Once the file has parsed, only the view-model's write result decides the return
            // value.
            if (viewmodelStatus != GaugeViewModel.Status.SUCCESS)
            {
                mainStatus = Status.FAILED;
            }

            return mainStatus;
        }

        /// <summary>
        /// Save the shown values to an xml file.
        /// </summary>
        /// <param name="xmlFile">The file were the data is saved in</param>
        public void SaveGaugeConfiguration(string xmlFile)
        {
            Status fileStatus = Status.FAILED;
            // Because && short-circuits, ExportZIP runs only when WriteGuiDataToProject reports
            // SUCCESS. It archives MyGauge as it stands after that call.
            if ((this.MyGaugeViewModel.WriteGuiDataToProject() == GaugeViewModel.Status.SUCCESS) &&
                (XmlHandler.ExportZIP(this.MyGauge, xmlFile) == XmlHandler.Status.SUCCESS))
            {
                log.Info(TranslateXml.GetValue("GUI_save_success") + ": " + xmlFile);
                this.MyMainWindow.ShowMessageBox(TranslateXml.GetValue("GUI_save_success"), TranslateXml.GetValue("Toolbar_Save"), MessageBoxButton.OK, MessageBoxImage.Information);
                fileStatus = Status.SUCCESS;
                this.MyGaugeViewModel.InitValueChangedStatus(this.MyGauge);
                this.MyGaugeViewModel.IsSaveEnabled = false;
                this.CurrentFile = xmlFile;
            }

            // One failure message covers both a GUI write failure and an export failure. In the
            // export case, ExportZIP has already shown its own messages.
            if (fileStatus != Status.SUCCESS)
            {
                log.Error(TranslateXml.GetValue("GUI_WriteDataFailed"));
                this.MyMainWindow.ShowMessageBox(TranslateXml.GetValue("GUI_WriteDataFailed"), TranslateXml.GetValue("GUI_error"), MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Close the gauge configuration.
        /// </summary>
        internal void CloseGaugeConfiguration()
        {
            // An empty Gauge is pushed into the view-model and written to the GUI, so every field
            // shows its default.
            this.MyGauge = new Gauge();
            this.MyGaugeViewModel.GuiGauge = this.MyGauge;
            this.MyGaugeViewModel.WriteProjectDataToGui();
            this.MyGaugeViewModel.GaugeInfoViewModel.Show = true;
            this.MyGaugeViewModel.SourceInfoViewModel.Show = true;
            this.MyGaugeViewModel.DisplayInfoViewModel.Show = true;
            this.MyGaugeViewModel.GaugeType = null;
            this.MyGaugeViewModel.SoftwareHardwareVersion = null;
            this.MyGaugeViewModel.HardwareVersion = null;
            this.MyGaugeViewModel.ProductNumber = null;
            this.MyGaugeViewModel.EEPROMVersion = null;
            this.MyGaugeViewModel.ManufacturingDate = null;
            this.MyGaugeViewModel.VIN = null;
            this.MyGaugeViewModel.HardwareVersion = null;
            this.CurrentFile = null;
            this.MyGaugeViewModel.IsSaveEnabled = false;
            this.MyGaugeViewModel.IsSaveAsEnabled = false;
            this.MyGaugeViewModel.IsCloseEnabled = false;

            // BeginInvoke queues the refresh on the UI dispatcher. This lets the method be reached
            // from the loop thread (through SwitchConnectionStatus after a failed connect), and
            // the refresh runs after the work currently on the UI thread.
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                this.MyMainWindow.RefreshDataBinding();
            }));
        }

        /// <summary>
        /// Communication handler loop.
        /// </summary>
        private void ConnectionLoop()
        {
            // Every loop run starts from not-connected, whatever state an earlier run left behind.
            this.currentState = CommStates.COMM_NOT_CONNECTED;
            while (this.isConnectionLoopActive == true)
            {
                // NOT_CONNECTED tries Connect and moves to CONNECTED (after a gauge scan) or to
                // CONNECTION_FAILED. CONNECTED enables scanning and moves to CHECK_CONNECTION.
                // CHECK_CONNECTION returns to CONNECTED while CheckConnection succeeds; otherwise
                // it disconnects and retries from NOT_CONNECTED. Each pass sleeps 200 ms, so the
                // link is checked about every 400 ms plus call time.
                switch (this.currentState)
                {
                    case CommStates.COMM_NOT_CONNECTED:
                        /* Try to connect with the interface; a switch to offline meanwhile counts as failed */
                        if (this.MyCommHandler.Connect() == CommHandler.Status.SUCCESS && this.isConnectionLoopActive)
                        {
                            /* Interface connection established, switch gui to online */
                            this.MyGaugeViewModel.OnlineOfflineButtonContent = Localization.TranslateXml.GetValue("GUI_action_disconnect");
                            this.MyGaugeViewModel.ConnectionStatusTextBlockImage = "../Resources/Images/online_bg.png";
                            this.MyGaugeViewModel.StatusBarTrafficLight = GaugeViewModel.TrafficLightGreen;
                            this.MyGaugeViewModel.StatusBarText = Localization.TranslateXml.GetValue("GUI_online");
                            // Scan, image and info stay disabled while the scan below runs; the
                            // next CONNECTED pass enables scanning.
                            this.MyGaugeViewModel.IsScanEnabled = false;
                            this.MyGaugeViewModel.IsImageEnabled = false;
                            this.MyGaugeViewModel.IsInfoEnabled = false;
                            this.currentState = CommStates.COMM_CONNECTED;
                            // The scan runs synchronously on this thread, so the first connection
                            // check waits until it returns.
                            this.MyGaugeHandler.ScanForGaugesOverCan();
                        }
                        else
                        {
                            this.MyGaugeViewModel.OnlineOfflineButtonContent = Localization.TranslateXml.GetValue("GUI_action_connect");
                            this.MyGaugeViewModel.ConnectionStatusTextBlockImage = "../Resources/Images/offline_bg.png";
                            this.MyGaugeViewModel.StatusBarTrafficLight = GaugeViewModel.TrafficLightRed;
                            this.MyGaugeViewModel.StatusBarText = Localization.TranslateXml.GetValue("GUI_offline");
                            // After a failed Connect the interface is disconnected here and, while the
                            // loop is still active, again in the CONNECTION_FAILED pass.
                            this.MyCommHandler.Disconnect();
                            this.currentState = CommStates.COMM_CONNECTION_FAILED;
                        }

                        break;

                    case CommStates.COMM_CONNECTED:
                        this.MyGaugeViewModel.IsScanEnabled = true;
                        this.currentState = CommStates.COMM_CHECK_CONNECTION;
                        break;

                    case CommStates.COMM_CHECK_CONNECTION:
                        if (this.MyCommHandler.CheckConnection() == CommHandler.Status.SUCCESS)
                        {
                            this.currentState = CommStates.COMM_CONNECTED;
                        }
                        else
                        {
                            this.currentState = CommStates.COMM_NOT_CONNECTED;
                            this.MyCommHandler.Disconnect();
                        }

                        break;

                    // Only a failed first Connect leads here. A link lost later goes back to
                    // NOT_CONNECTED and keeps retrying.
                    case CommStates.COMM_CONNECTION_FAILED:
                        log.Error(Localization.TranslateXml.GetValue("GUI_connection_failed"));
                        this.MyCommHandler.Disconnect();
                        // This runs on the loop thread. The tag is still "online", so the offline
                        // branch runs: it clears isConnectionLoopActive, and the while condition
                        // then ends this thread.
                        this.SwitchConnectionStatus();
                        break;
                }

                // Skipping the sleep once the flag is cleared lets the thread end without a final
                // 200 ms delay.
                if (this.isConnectionLoopActive == true)
                {
                    Thread.Sleep(200);
                }
            }
        }

        /// <summary>
        /// Reads the whole file, trims surrounding whitespace and parses the text as hexadecimal;
        /// for example, "7E0\r\n" gives 0x7E0 = 2016. Convert.ToUInt32 with base 16 also accepts a
        /// "0x" prefix. A missing file, non-hex text or a value above 0xFFFFFFFF throws. The
        /// exception message is then shown and the built-in default is returned.
        /// </summary>
        private uint ReadCanIdFromFile(string filepath)
        {
            // read CanId(physRequest) from canid.txt
            uint canId = 0x18DA17F8;
            try
            {
                canId = Convert.ToUInt32(System.IO.File.ReadAllText(filepath, System.Text.Encoding.UTF8).Trim(), 16);
            }
            catch (Exception e)
            {
                canId = 0x18DA17F8;
                // The message box goes through MyMainWindow, which the constructor sets before
                // InitProject calls this method.
                this.MyMainWindow.ShowMessageBox(e.Message + "\n\nDefault ID 0x18DA17F8 is used", Localization.TranslateXml.GetValue("GUI_error"), MessageBoxButton.OK, MessageBoxImage.Error);
            }

            return canId;
        }
    }
}
