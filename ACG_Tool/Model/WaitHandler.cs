/*
 * Keeps one shared instance that, once given the main window, queues busy-indicator changes to the
 * application dispatcher at background priority, so callers on any thread can lock or unlock the
 * window and change its message. The last message that was set is remembered so that later text
 * can be appended to it.
 */
using ACG_Tool.GUI;
using System;
using System.Windows;
using System.Windows.Threading;

namespace ACG_Tool.Model
{
    public class WaitHandler
    {
        /// <summary>
        /// Created on the first read of Instance and reused after that.
        /// </summary>
        private static WaitHandler instance = null;
        private MainWindow myMainWindow;
        private string currentText;

        public static WaitHandler Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new WaitHandler();
                }

                return instance;
            }
        }

        /// <summary>
        /// Call this before any other method, because every queued action dereferences myMainWindow
        /// when it runs.
        /// </summary>
        public void SetMainWindow(MainWindow mainWindow)
        {
            this.myMainWindow = mainWindow;
        }

        /// <summary>
        /// Set the MainWindow busy to be able to lock the GUI until a critical process is done
        /// </summary>
        /// <param name="isBusy">Is main window busy?</param>
        /// <param name="text">What should the busy indicator show during processing?</param>
        public void SetMainWindowBusy(bool isBusy, string text = null)
        {
            // Null or empty text leaves the previous message showing.
            if (!string.IsNullOrEmpty(text))
            {
                SetMainWindowBusyText(text);
            }

            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                new Action(() =>
                {
                    myMainWindow.WindowBusyIndicator.IsBusy = isBusy;
                }));
        }

        /// <summary>
        /// Change the text the busy Indicator should show
        /// </summary>
        /// <param name="text">The text to show during processing</param>
        public void SetMainWindowBusyText(string text)
        {
            // Stored immediately rather than on dispatch, so a concat call made right afterwards
            // appends to this text.
            currentText = text;
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                new Action(() =>
                {
                    myMainWindow.WindowBusyIndicator.BusyContent = text;
                }));
        }

        public void ConcatMainWindowBusyText(string text)
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                new Action(() =>
                {
                    // Appends to the last set text, not to earlier concatenations. For example,
                    // after setting "Loading", concatenating "." and then ".." ends with
                    // "Loading..". currentText is read when the action runs.
                    myMainWindow.WindowBusyIndicator.BusyContent = currentText + text;
                }));
        }
    }
}
