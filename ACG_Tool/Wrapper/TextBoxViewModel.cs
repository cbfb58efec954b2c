/*
 * A free-text row: name, stored value and id are fixed at construction, while Text and IsEnabled
 * change through setters that raise PropertyChanged only when the new value differs. CompareTo
 * orders rows by display name and puts null entries last.
 */
using System;
using System.ComponentModel;
#pragma warning disable CS1591

namespace ACG_Tool.Wrapper
{
    /// <summary>
    /// Text box wrapper for id table
    /// </summary>
    public class TextBoxViewModel : AbstractBoxViewModel, INotifyPropertyChanged, IComparable<TextBoxViewModel>
    {
        /// <summary>
        /// Saves display name
        /// </summary>
        private readonly string _displayName;

        /// <summary>
        /// Saves text of text box
        /// </summary>
        private string _Text;

        /// <summary>
        /// Saves value of actual constant to get value from
        /// </summary>
        private readonly object _value;

        /// <summary>
        /// Id of textbox
        /// </summary>
        private readonly string _id;

        /// <summary>
        /// Constructor for text box view
        /// </summary>
        /// <param name="displayName">Title of ConfigEntryViewModel</param>
        /// <param name="value">For application config: XML constant for value, for ID: Full that to specific file (key!)</param>
        /// <param name="id">Own ID</param>
        public TextBoxViewModel(String displayName, Object value, String id)
        {
            _displayName = displayName;
            _value = value;
            // Text starts null, not empty, until a caller or binding sets it.
            _id = id;
        }

        /// <summary>
        /// Return display name
        /// </summary>
        public override string DisplayName => _displayName;

        /// <summary>
        /// Id of textbox
        /// </summary>
        public override string Id => _id;

        private bool _IsEnabled = true;
        /// <summary>
        /// Gets or sets if element is enabled
        /// </summary>
        public override bool IsEnabled
        {
            get => _IsEnabled;

            set
            {
                // Returning early on an equal value keeps a binding's write-back from raising a
                // second notification.
                if (value == _IsEnabled) return;
                _IsEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// Text to display in text box
        /// </summary>
        public string Text
        {
            get => _Text;

            set
            {
                // Value comparison of strings: setting null over null or equal text raises
                // nothing, while null to empty counts as a change.
                if (value == _Text) return;
                _Text = value;
                OnPropertyChanged("Text");
            }
        }

        /// <summary>
        /// return value from constructor
        /// </summary>
        /// <returns>Return value in _value</returns>
        internal override object GetValue()
        {
            // Returns the constructor's value untouched, typed as object.
            return _value;
        }

        /// <summary>
        /// Compare function to sort elements be name
        /// </summary>
        /// <param name="other">Object to compare with</param>
        /// <returns>Return 0 if equals, else negative or positive value</returns>
        public int CompareTo(TextBoxViewModel other)
        {
            // A null other gives -1, so non-null rows sort before it.
            if (other == null)
                return -1;
            // Culture-sensitive, so letters rank before case, e.g. "apple" before "Banana"; this
            // row's DisplayName must not be null.
            return DisplayName.CompareTo(other.DisplayName);
        }
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(String propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            // Handlers are checked first, so a change with no subscriber does nothing.
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
            base.OnPropertyChanged(propertyName);
        }
    }
}
