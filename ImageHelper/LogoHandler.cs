/*
 * Builds the shared Logo from a picture file and reports SUCCESS or FAILED; exceptions never
 * escape, being logged in full and shown in a message box.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using log4net;
using Localization;

namespace ImageHelper {
    public static class LogoHandler {
        private static readonly ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        public enum Status {
            SUCCESS, FAILED
        }

        public static BMPImage Logo;

        public static Status LoadAndConvertBitmap(string filename) {
            Status status = Status.FAILED;

            try {
                // Logo is replaced only if the constructor returns, so a failed load keeps the
                // earlier Logo.
                Logo = new BMPImage(filename, 132, 43);
                status = Status.SUCCESS;
            } catch (Exception e) {
                log.Info(e.ToString());
                MessageBox.Show(e.Message, TranslateXml.GetValue("WelcomeLogo_WindowTitle"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            return status;
        }
    }
}
