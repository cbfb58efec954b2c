/*
 * Shows an exception to the user as a modal WPF error box. The two-argument overload passes an
 * empty info string to the three-argument one. That overload builds a CRLF-separated report of the
 * info, exception type, source, sender, message, any inner exception and the stack trace.
 */
using System;
using System.Windows;

namespace com.peldeno.util.logging
{
    public static class ErrorReporter
    {
        public static void ShowErrorMessage(Exception ex, object sender)
        {
            ShowErrorMessage(ex, sender, string.Empty);
        }

        public static void ShowErrorMessage(Exception ex, object sender, string additionalInfo)
        {
            string title = "Fehler in " + sender;
            string message = string.Empty;
            message += "Es ist ein Fehler aufgetreten.\r\n";
            message += "Info: " + additionalInfo + "\r\n";
            message += "Typ: " + ex.GetType() + "\r\n";
            message += "Source: " + ex.Source + "\r\n";
            message += "Sender: " + sender + "\r\n";
            message += "Message: \r\n" + ex.Message + "\r\n\r\n";
            // The inner exception is appended whole, so its type, message and stack trace come
            // from its own ToString.
            if (ex.InnerException != null)
                message += "Inner Message: \r\n" + ex.InnerException + "\r\n\r\n";
            message += "Stack Trace: \r\n" + ex.StackTrace + "\r\n";
            MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Error);
        }

    }
}
