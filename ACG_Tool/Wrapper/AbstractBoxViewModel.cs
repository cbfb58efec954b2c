/*
 * Common base for the grid rows: each row exposes a display name, an id, a settable enabled state
 * and, through GetValue, the value it was built with, and announces changes through
 * PropertyChanged so bound WPF controls refresh. OnPropertyChanged raises the event only when a
 * handler is attached.
 */
using System.ComponentModel;

namespace ACG_Tool.Wrapper
{
    /// <summary>
    /// Abstract base for View models used by data grid
    /// </summary>
    public abstract class AbstractBoxViewModel : INotifyPropertyChanged
    {
        private readonly string _displayName;

        private readonly object _value;

        private readonly string _id;

        /// <summary>
        /// Gets name to display
        /// </summary>
        public abstract string DisplayName { get; }

        /// <summary>
        /// Is check boxen enabled or not
        /// </summary>
        public abstract bool IsEnabled { get; set; }

        /// <summary>
        /// Id to find check box later if update is needed
        /// </summary>
        public abstract string Id { get; }

        private bool _IsEnabled = true;

        internal abstract object GetValue();

        /// <summary>
        /// Property changed event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            // Copy to a local first so a handler removed between the null check and the call
            // cannot leave a null delegate to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
