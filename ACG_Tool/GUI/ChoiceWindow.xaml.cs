/*
 * A modal dialog that lists the .acg files in the XML folder under the current working directory,
 * showing each by name without its extension. It returns the chosen file as a full path through
 * SelectedGaugePath. The caller reads that property after ShowDialog; it is empty when nothing was
 * chosen or the dialog was cancelled.
 */
namespace ACG_Tool.GUI
{
    using ACG_Tool;
    using System;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Reflection;
    using ACG_Tool.Model;
    using GarroNix.XML;
    using log4net;
    using Localization;

    /// <summary>
    /// Interaction logic for ChoiceWindow.xaml
    /// </summary>
    public partial class ChoiceWindow : Window
    {
        /// <summary>
        /// Instance of the logger
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// default gauge directory
        /// </summary>
        private static string defaultGaugeDirectory = Environment.CurrentDirectory + "\\XML\\";

        public ChoiceWindow()
        {
            InitializeComponent();
            MyChoiceWindow.Title = TranslateXml.GetValue("GUI_ChoiceWindowTitle");
            ButtonOk.Content = TranslateXml.GetValue("GUI_Ok");
            ButtonClose.Content = TranslateXml.GetValue("GUI_Close");
            this.SelectedGaugePath = string.Empty;

            // get all existing gauge files and save them in an array
            DirectoryInfo dirInfo = new DirectoryInfo(defaultGaugeDirectory);
            try
            {
                foreach (var file in dirInfo.GetFiles("*.acg"))
                {
                    // The last four characters ".acg" are cut off, so "Truck.acg" becomes "Truck".
                    // OkButton_Click rebuilds the full path by appending ".acg" again.
                    this.ListBox_Files.Items.Add(file.Name.Substring(0, file.Name.Length - 4));
                }
            }
            catch(Exception e) 
            {
                if (e is InvalidOperationException)
                {
                    MessageBox.Show(TranslateXml.GetValue("XML_wrong_format"), TranslateXml.GetValue("GUI_error"), MessageBoxButton.OK, MessageBoxImage.Error);
                    log.Fatal(TranslateXml.GetValue("XML_wrong_format"));
                }
                else if (e is FileNotFoundException || e is DirectoryNotFoundException)
                {
                    MessageBox.Show(TranslateXml.GetValue("XML_file_not_found") + "\n" + defaultGaugeDirectory, TranslateXml.GetValue("GUI_error"), MessageBoxButton.OK, MessageBoxImage.Error);
                    log.Fatal(TranslateXml.GetValue("XML_file_not_found"));
                }
                else
                {
                    MessageBox.Show(e.Message, TranslateXml.GetValue("GUI_error"), MessageBoxButton.OK, MessageBoxImage.Error);
                    log.Fatal(e.Message);
                }
            }

        }

        /// <summary>
        /// gets and sets the SelectedGaugePath
        /// </summary>
        public string SelectedGaugePath { get; set; }

        /// <summary>
        /// Also wired to the list's double-click, so double-clicking with no item selected still
        /// closes the dialog with an empty path.
        /// </summary>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.ListBox_Files.SelectedItem != null)
            {
                this.SelectedGaugePath = defaultGaugeDirectory + this.ListBox_Files.SelectedItem.ToString() + ".acg";
            }
            else
            {
                this.SelectedGaugePath = string.Empty;
            }

            // Setting DialogResult closes the dialog. OK returns true even when the path is empty,
            // so callers must check SelectedGaugePath as well.
            this.DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.SelectedGaugePath = string.Empty;
            // Cancel clears the path again, so an earlier selection never leaks out on false.
            this.DialogResult = false;
        }
    }
}
