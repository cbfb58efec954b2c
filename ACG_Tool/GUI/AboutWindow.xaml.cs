/*
 * Fills the about dialog once its XAML elements exist: translated title, button and version text,
 * plus a logo from the application's packaged resources, while closing reports a false dialog
 * result.
 */
using System;
using System.Windows;


namespace ACG_Tool.GUI
{
    /// <summary>
    /// Interaction logic for AboutWindow.xaml
    /// </summary>
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            // Must run first, because it creates the named elements set below.
            InitializeComponent();

            // Input translations
            MyAboutWindow.Title = Localization.TranslateXml.GetValue("GUI_AboutWindowTitle");
            ButtonClose.Content = Localization.TranslateXml.GetValue("GUI_Close");
            var version = Localization.TranslateXml.GetValue("GUI_Version");
            // Only the "Version: " prefix stays untranslated.
            LabelVersion.Text = "Version: " + version;

            this.ImageTallatraLogo.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(@"pack://application:,,,/Resources/Images/Tallatra_Logo.jpg", UriKind.Absolute));
        }
        
        // Opens default web browser when pressing the website text
        private void Hyperlink_SingleViuWebsite_Navigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            System.Diagnostics.Process.Start("http://www.product-website.example");
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Closes a window opened with ShowDialog, which then returns false.
            DialogResult = false;
        }
    }
}
