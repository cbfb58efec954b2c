/*
 * The start of the program: configures log4net from App.config, loads the translations,
 * configures the logging and opens the main window. Exceptions that nothing else handles are
 * shown through the ErrorReporter.
 */
namespace ACG_Tool.GUI
{
    using System;
    using System.Windows;
    using System.Windows.Threading;
    using com.peldeno.util.logging;
    using com.peldeno.util.logging.config;
    using Localization;

    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// The language of the shipped translations (XML\LocalizedStrings.res).
        /// </summary>
        private const string Language = "EN";

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            AppDomain.CurrentDomain.UnhandledException += (domain, args) => ErrorReporter.ShowErrorMessage((Exception)args.ExceptionObject, domain);
            log4net.Config.XmlConfigurator.Configure();
            try
            {
                TranslateXml.InitTranslatedDictionnary(Language);
                Log.ConfigLogger(LogConfig.getConfig());
            }
            catch (Exception ex)
            {
                ErrorReporter.ShowErrorMessage(ex, this);
                this.Shutdown();
                return;
            }

            new MainWindow().Show();
        }

        private void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            ErrorReporter.ShowErrorMessage(e.Exception, sender);
            e.Handled = true;
        }
    }
}
