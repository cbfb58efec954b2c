/*
 * A check box row: the display name, stored value and id are fixed by the constructor, while
 * IsEnabled, Text and IsChecked can change and each announces a real change by its property name.
 * Rows sort alphabetically by display name through CompareTo.
 */
using System;
using System.ComponentModel;

namespace ACG_Tool.Wrapper
{
    /// <summary>
    /// Check box for id based configuration
    /// </summary>
    public class CheckBoxViewModel : AbstractBoxViewModel, INotifyPropertyChanged, IComparable<CheckBoxViewModel>
    {
        private readonly string _displayName;

        private string _Text;

        private readonly object _value;

        private bool _IsChecked = false;

        private readonly string _id;

        private bool _IsEnabled = true;

        /// <summary>
        /// Constructor for check box
        /// </summary>
        /// <param name="displayName">Name to display</param>
        /// <param name="value">Name of constant to store in configuration</param>
        /// <param name="id">Id of check box</param>
        public CheckBoxViewModel(string displayName, object value, string id)
        {
            _displayName = displayName;
            _value = value;
            _id = id;
        }

        /// <summary>
        /// Gets name of check box
        /// </summary>
        public override string DisplayName => _displayName;

        /// <summary>
        /// Id of check box to find it later
        /// </summary>
        public override string Id => _id;

        /// <summary>
        /// Gets or sets if element is enabled
        /// </summary>
        public override bool IsEnabled
        {
            get => _IsEnabled;
            set
            {
                // Writing the value it already has returns early, so a binding that writes back an
                // unchanged value raises no event.
                if (value == _IsEnabled)
                    return;
                _IsEnabled = value;
                // The name string must match the property exactly, because WPF bindings use it to
                // pick which property to refresh.
                OnPropertyChanged("IsEnabled");
            }
        }

        public string Text
        {
            get => _Text;
            set
            {
                if (value == _Text)
                    return;
                _Text = value;
                OnPropertyChanged("Text");
            }
        }

        /// <summary>
        /// Get and set if check box is checked in UI
        /// </summary>
        public bool IsChecked
        {
            get => _IsChecked;
            set
            {
                if (value == _IsChecked)
                    return;
                _IsChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// return value from constructor
        /// </summary>
        /// <returns>Return value in _value</returns>
        internal override object GetValue()
        {
            // Returns the object passed to the constructor; the row itself never alters it.
            return _value;
        }

        /// <summary>
        /// Compare function to sort elements be name
        /// </summary>
        /// <param name="other">Object to compare with</param>
        /// <returns>Return 0 if equals, else negative or positive value</returns>
        public int CompareTo(CheckBoxViewModel other)
        {
            // A null other gives -1, so non-null rows sort before null entries.
            if (other == null)
                return -1;
            // Culture-sensitive string comparison, so "alarm" sorts before "Beep" even though
            // ordinal codes would put "B" first; this row's DisplayName must not be null.
            return DisplayName.CompareTo(other.DisplayName);
        }

        /// <summary>
        /// Property changed event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            // Subscribers are checked first, so with no listener attached a change notifies nobody
            // and throws nothing.
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
            base.OnPropertyChanged(propertyName);
        }
    }
}
