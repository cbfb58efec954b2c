/*
 * The view model of the main window. GuiGauge is the gauge shown: WriteProjectDataToGui turns its
 * elements into the rows of the three sections (gauge info, display info, source info), and
 * WriteGuiDataToProject writes the edited rows back into it and into ProjectHandler.MyGauge, the
 * gauge that is saved and sent. ChangedElementsIdList lists the ids whose row differs from what
 * the connected gauge holds (ProjectHandler.MyConnectedGauge). The remaining properties are the
 * state of the window's controls, set by ProjectHandler and GaugeHandler from the UI thread and
 * from the connection thread.
 */
namespace ACG_Tool.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Windows.Media;
    using ACG_Tool.Model;
    using ACG_Tool.Wrapper;
    using GarroNix.Helper;
    using GarroNix.Tools;
    using GarroNix.XML;
    using Localization;
    using log4net;

    /// <summary>
    /// View model of the gauge configuration.
    /// </summary>
    public class GaugeViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Traffic light of the status bar while offline.
        /// </summary>
        public static readonly Brush TrafficLightRed = Brushes.Red;

        /// <summary>
        /// Traffic light of the status bar while online.
        /// </summary>
        public static readonly Brush TrafficLightGreen = Brushes.LimeGreen;

        /// <summary>
        /// Instance of the logger
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly ProjectHandler myProjectHandler;
        private string windowTitle;
        private string onlineOfflineButtonTag;
        private string onlineOfflineButtonContent;
        private bool onlineOfflineButtonIsEnabled;
        private string connectionStatusTextBlockImage;
        private Brush statusBarTrafficLight;
        private string statusBarText;
        private bool isCanGaugeLoaded;
        private bool isNewEnabled;
        private bool isSaveEnabled;
        private bool isSaveAsEnabled;
        private bool isCloseEnabled;
        private bool isScanEnabled;
        private bool isImageEnabled;
        private bool isInfoEnabled;
        private bool wereValuesChanged;
        private string gaugeType;
        private string productNumber;
        private string softwareHardwareVersion;
        private string hardwareVersion;
        private string eepromVersion;
        private string manufacturingDate;
        private string vin;
        private string workshopNumber;
        private ObservableCollection<GaugeListboxItem> onlineAvailableSources;
        private GaugeListboxItem selectedOnlineGauge;

        /// <summary>
        /// Initializes a new instance of the <see cref="GaugeViewModel" /> class in the offline state.
        /// </summary>
        /// <param name="projectHandler">Reference of the project handler</param>
        public GaugeViewModel(ProjectHandler projectHandler)
        {
            this.myProjectHandler = projectHandler;
            this.GuiGauge = new Gauge();
            this.GaugeInfoViewModel = new SectionViewModel();
            this.DisplayInfoViewModel = new SectionViewModel();
            this.SourceInfoViewModel = new SectionViewModel();
            this.OnlineAvailableSources = new ObservableCollection<GaugeListboxItem>();
            this.WindowTitle = TranslateXml.GetValue("GUI_ProgramName");
            this.OnlineOfflineButtonTag = "offline";
            this.OnlineOfflineButtonContent = TranslateXml.GetValue("GUI_action_connect");
            this.OnlineOfflineButtonIsEnabled = true;
            this.ConnectionStatusTextBlockImage = "../Resources/Images/offline_bg.png";
            this.StatusBarTrafficLight = TrafficLightRed;
            this.StatusBarText = TranslateXml.GetValue("GUI_offline");
            this.IsNewEnabled = true;
        }

        /// <summary>
        /// Result of the view model functions.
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
        /// Property changed event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public string WindowTitle { get => this.windowTitle; set => this.Set(ref this.windowTitle, value); }

        /// <summary>
        /// Gets or sets the tag of the connect button: "offline" while offline, "online" while online.
        /// </summary>
        public string OnlineOfflineButtonTag { get => this.onlineOfflineButtonTag; set => this.Set(ref this.onlineOfflineButtonTag, value); }

        public string OnlineOfflineButtonContent { get => this.onlineOfflineButtonContent; set => this.Set(ref this.onlineOfflineButtonContent, value); }

        public bool OnlineOfflineButtonIsEnabled { get => this.onlineOfflineButtonIsEnabled; set => this.Set(ref this.onlineOfflineButtonIsEnabled, value); }

        public string ConnectionStatusTextBlockImage { get => this.connectionStatusTextBlockImage; set => this.Set(ref this.connectionStatusTextBlockImage, value); }

        public Brush StatusBarTrafficLight { get => this.statusBarTrafficLight; set => this.Set(ref this.statusBarTrafficLight, value); }

        public string StatusBarText { get => this.statusBarText; set => this.Set(ref this.statusBarText, value); }

        /// <summary>
        /// Gets or sets a value indicating whether the values of the connected gauge are shown, so they can be sent.
        /// </summary>
        public bool IsCanGaugeLoaded { get => this.isCanGaugeLoaded; set => this.Set(ref this.isCanGaugeLoaded, value); }

        public bool IsNewEnabled { get => this.isNewEnabled; set => this.Set(ref this.isNewEnabled, value); }

        public bool IsSaveEnabled { get => this.isSaveEnabled; set => this.Set(ref this.isSaveEnabled, value); }

        public bool IsSaveAsEnabled { get => this.isSaveAsEnabled; set => this.Set(ref this.isSaveAsEnabled, value); }

        public bool IsCloseEnabled { get => this.isCloseEnabled; set => this.Set(ref this.isCloseEnabled, value); }

        public bool IsScanEnabled { get => this.isScanEnabled; set => this.Set(ref this.isScanEnabled, value); }

        /// <summary>
        /// Gets or sets a value indicating whether a welcome logo can be chosen.
        /// </summary>
        public bool IsImageEnabled { get => this.isImageEnabled; set => this.Set(ref this.isImageEnabled, value); }

        /// <summary>
        /// Gets or sets a value indicating whether the gauge info is shown.
        /// </summary>
        public bool IsInfoEnabled { get => this.isInfoEnabled; set => this.Set(ref this.isInfoEnabled, value); }

        public bool WereValuesChanged { get => this.wereValuesChanged; set => this.Set(ref this.wereValuesChanged, value); }

        public string GaugeType { get => this.gaugeType; set => this.Set(ref this.gaugeType, value); }

        public string ProductNumber { get => this.productNumber; set => this.Set(ref this.productNumber, value); }

        public string SoftwareHardwareVersion { get => this.softwareHardwareVersion; set => this.Set(ref this.softwareHardwareVersion, value); }

        public string HardwareVersion { get => this.hardwareVersion; set => this.Set(ref this.hardwareVersion, value); }

        public string EEPROMVersion { get => this.eepromVersion; set => this.Set(ref this.eepromVersion, value); }

        public string ManufacturingDate { get => this.manufacturingDate; set => this.Set(ref this.manufacturingDate, value); }

        public string VIN { get => this.vin; set => this.Set(ref this.vin, value); }

        public string WorkshopNumber { get => this.workshopNumber; set => this.Set(ref this.workshopNumber, value); }

        /// <summary>
        /// Gets or sets the gauges found on the CAN bus.
        /// </summary>
        public ObservableCollection<GaugeListboxItem> OnlineAvailableSources { get => this.onlineAvailableSources; set => this.Set(ref this.onlineAvailableSources, value); }

        public GaugeListboxItem SelectedOnlineGauge { get => this.selectedOnlineGauge; set => this.Set(ref this.selectedOnlineGauge, value); }

        /// <summary>
        /// Gets or sets the gauge shown in the window.
        /// </summary>
        public Gauge GuiGauge { get; set; }

        public SectionViewModel GaugeInfoViewModel { get; private set; }

        public SectionViewModel DisplayInfoViewModel { get; private set; }

        public SectionViewModel SourceInfoViewModel { get; private set; }

        /// <summary>
        /// Gets the ids of the elements whose row differs from what the connected gauge holds.
        /// </summary>
        public List<int> ChangedElementsIdList
        {
            get
            {
                List<int> changedIds = new List<int>();
                foreach (AbstractBoxViewModel row in this.AllRows())
                {
                    bool changed = false;
                    int id = int.Parse(row.Id);
                    if (this.myProjectHandler.MyConnectedGauge.HasItemValueBeenChanged(id, RowText(row), ref changed) == GaugeExtensions.Status.SUCCESS && changed)
                    {
                        changedIds.Add(id);
                    }
                }

                return changedIds;
            }
        }

        /// <summary>
        /// Builds the rows of the three sections from GuiGauge.
        /// </summary>
        /// <returns>FAILED when an element cannot be shown</returns>
        public Status WriteProjectDataToGui()
        {
            try
            {
                this.GaugeInfoViewModel.Rows = this.BuildRows(this.GuiGauge.GaugeInfo?.Subgroupbox);
                this.DisplayInfoViewModel.Rows = this.BuildRows(this.GuiGauge.DisplayInfo?.Subgroupbox);
                this.SourceInfoViewModel.Rows = this.BuildRows(this.GuiGauge.SourceInfo?.Subgroupbox);
                this.GaugeType = this.GuiGauge.GaugeInfo == null ? null : this.GuiGauge.GetGaugeType();
                return Status.SUCCESS;
            }
            catch (Exception e)
            {
                log.Error(TranslateXml.GetValue("XML_wrong_format") + ": " + e.Message);
                return Status.FAILED;
            }
        }

        /// <summary>
        /// Writes the values of the rows into GuiGauge and, when it is another object, into MyGauge.
        /// </summary>
        /// <returns>FAILED when a value is not valid for its element</returns>
        public Status WriteGuiDataToProject()
        {
            Gauge myGauge = this.myProjectHandler.MyGauge;
            foreach (AbstractBoxViewModel row in this.AllRows())
            {
                GuiElement shown = (GuiElement)row.GetValue();

                // After an Open while online the file is shown, but MyGauge is what is saved and sent.
                GuiElement[] elements = myGauge == this.GuiGauge ? new[] { shown } : new[] { shown, myGauge.GetGuiElementFromId(int.Parse(row.Id)) };
                foreach (GuiElement element in elements)
                {
                    if (row is CheckBoxViewModel checkBox)
                    {
                        element.SingleItem.ItemValue.BoolValue = checkBox.IsChecked;
                    }
                    else if (row is TextBoxViewModel textBox)
                    {
                        Value value = element.SingleItem.ItemValue;
                        string text = textBox.Text;
                        if (IsNumber(value))
                        {
                            bool unused = false;
                            if (this.GuiGauge.IsDoubleUpDownValueValid(element.SingleItem.ItemId, text, ref unused) != GaugeExtensions.Status.SUCCESS)
                            {
                                log.Warn(TranslateXml.GetValue("XML_GuiTextBoxValueInvalid") + text + ". ID: " + row.Id);
                                return Status.FAILED;
                            }

                            if (!string.IsNullOrEmpty(value.OperationGUIGauge))
                            {
                                text = Calculator.Calculate(value.OperationGUIGauge, Convert.ToDouble(text)).ToString();
                            }
                        }

                        ValueProperty(value).SetValue(value, text);
                    }
                    else if (row is ComboBoxViewModel comboBox && comboBox.SelectedData != null)
                    {
                        element.ComboList.SelectedValue = comboBox.SelectedData.Id;
                    }
                    else if (row is PicturePathViewModel picturePath)
                    {
                        element.PicturePath.ItemValue.StringValue = picturePath.Text;
                    }
                }
            }

            return Status.SUCCESS;
        }

        /// <summary>
        /// Marks the values as unchanged since they were loaded or saved.
        /// </summary>
        /// <param name="gauge">The gauge as loaded or saved</param>
        public void InitValueChangedStatus(Gauge gauge)
        {
            this.WereValuesChanged = false;
        }

        /// <summary>
        /// Takes the chosen bitmap as the welcome logo to send with the next values.
        /// </summary>
        /// <param name="row">The picture path row</param>
        /// <param name="bitmapFile">The chosen bitmap</param>
        public void ChooseLogo(PicturePathViewModel row, string bitmapFile)
        {
            row.Text = bitmapFile;
            row.BackgroundColor = Brushes.LightGreen;
            GaugeHandler gaugeHandler = this.myProjectHandler.MyGaugeHandler;
            gaugeHandler.PPVM = row;
            gaugeHandler.LogoPfad = bitmapFile;
            gaugeHandler.LogoSenden = true;
        }

        /// <summary>
        /// The value property that holds a value of the value's type, e.g. UInt16Value for UInt16.
        /// </summary>
        private static PropertyInfo ValueProperty(Value value)
        {
            return typeof(Value).GetProperty(value.Type + "Value");
        }

        private static bool IsNumber(Value value)
        {
            return value.Type != ValueEnum.String && value.Type != ValueEnum.ByteArray;
        }

        /// <summary>
        /// The text of a number as the window shows it, converted by OperationGaugeGUI.
        /// </summary>
        private static string GuiText(Value value)
        {
            string text = (string)ValueProperty(value).GetValue(value);
            if (IsNumber(value) && !string.IsNullOrEmpty(value.OperationGaugeGUI))
            {
                text = Calculator.Calculate(value.OperationGaugeGUI, Convert.ToDouble(text)).ToString();
            }

            return text;
        }

        /// <summary>
        /// The value of a row in the form HasItemValueBeenChanged compares.
        /// </summary>
        private static string RowText(AbstractBoxViewModel row)
        {
            switch (row)
            {
                case CheckBoxViewModel checkBox:
                    return checkBox.IsChecked.ToString();
                case TextBoxViewModel textBox:
                    return textBox.Text;
                case ComboBoxViewModel comboBox:
                    return comboBox.SelectedData?.Id;
                default:
                    return ((PicturePathViewModel)row).Text;
            }
        }

        private static string Translate(MultiLangString text)
        {
            switch (Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName)
            {
                case "de":
                    return text.DE;
                case "fr":
                    return text.FR;
                case "hu":
                    return text.HU;
                default:
                    return text.EN;
            }
        }

        private IEnumerable<AbstractBoxViewModel> AllRows()
        {
            return this.GaugeInfoViewModel.Rows.Concat(this.DisplayInfoViewModel.Rows).Concat(this.SourceInfoViewModel.Rows);
        }

        /// <summary>
        /// One row for each element: a check box for a Bool, a text box for any other single item,
        /// a combo box for a combo list and a picture path row for a picture path.
        /// </summary>
        private ObservableCollection<AbstractBoxViewModel> BuildRows(Subgroupbox[] subgroupboxes)
        {
            ObservableCollection<AbstractBoxViewModel> rows = new ObservableCollection<AbstractBoxViewModel>();
            IEnumerable<GuiElement> elements = (subgroupboxes ?? new Subgroupbox[0]).Where(box => box.GuiElement != null).SelectMany(box => box.GuiElement);
            foreach (GuiElement element in elements)
            {
                AbstractBoxViewModel row;
                if (element.SingleItem != null && element.SingleItem.ItemValue.Type == ValueEnum.Bool)
                {
                    row = new CheckBoxViewModel(element.GetName(), element, element.SingleItem.ItemId.ToString()) { IsChecked = element.SingleItem.ItemValue.BoolValue, IsEnabled = element.SingleItem.ItemActive };
                }
                else if (element.SingleItem != null)
                {
                    row = new TextBoxViewModel(element.GetName(), element, element.SingleItem.ItemId.ToString()) { Text = GuiText(element.SingleItem.ItemValue), IsEnabled = element.SingleItem.ItemActive };
                }
                else if (element.ComboList != null)
                {
                    List<ComboBoxViewModel.ComboData> choices = element.ComboList.AvailableValues.Select(choice => new ComboBoxViewModel.ComboData(Translate(choice.Name), choice.Key)).ToList();
                    row = new ComboBoxViewModel(element.GetName(), element, choices, element.ComboList.ComboId.ToString())
                    {
                        SelectedData = choices.FirstOrDefault(choice => choice.Id == element.ComboList.SelectedValue),
                        IsEnabled = element.ComboList.ComboActive,
                    };
                }
                else if (element.PicturePath != null)
                {
                    row = new PicturePathViewModel(element.GetName(), element, element.PicturePath.ItemId.ToString()) { Text = element.PicturePath.ItemValue.StringValue };
                }
                else
                {
                    continue;
                }

                ((INotifyPropertyChanged)row).PropertyChanged += this.RowChanged;
                rows.Add(row);
            }

            return rows;
        }

        private void RowChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Text" || e.PropertyName == "IsChecked" || e.PropertyName == "SelectedData")
            {
                this.WereValuesChanged = true;
                this.IsSaveEnabled = true;
            }
        }

        private void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            field = value;
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// A gauge found on the CAN bus, shown by its product number.
        /// </summary>
        public class GaugeListboxItem
        {
            public GaugeListboxItem(string text)
            {
                this.Text = text;
            }

            public string Text { get; private set; }
        }

        /// <summary>
        /// The rows of one section of the window.
        /// </summary>
        public class SectionViewModel : INotifyPropertyChanged
        {
            private bool show;
            private ObservableCollection<AbstractBoxViewModel> rows = new ObservableCollection<AbstractBoxViewModel>();

            public event PropertyChangedEventHandler PropertyChanged;

            public bool Show
            {
                get => this.show;
                set
                {
                    this.show = value;
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.Show)));
                }
            }

            public ObservableCollection<AbstractBoxViewModel> Rows
            {
                get => this.rows;
                set
                {
                    this.rows = value;
                    this.Show = value.Count > 0;
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.Rows)));
                }
            }
        }
    }
}
