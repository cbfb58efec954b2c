/*
 * An image path row: besides the fixed name, stored value and id it holds the path Text, a
 * SendAgain flag with its own caption, and a background brush, each raising PropertyChanged only
 * on a real change. The caption comes from TranslateXml.GetValue once in the constructor and is
 * stored read-only, so it stays fixed for the life of the row. Rows sort by display name.
 */
using System;
using System.ComponentModel;
using System.Windows.Media;
using Localization;

namespace ACG_Tool.Wrapper
{
    public class PicturePathViewModel : AbstractBoxViewModel, INotifyPropertyChanged, IComparable<PicturePathViewModel>
    {
        /// <summary>
        /// Saves display name
        /// </summary>
        private readonly string _displayName;

        private readonly string _displayCheckName;

        /// <summary>
        /// Saves text as picture path
        /// </summary>
        private string _Text;

        /// <summary>
        /// Saves value of actual constant to get value from
        /// </summary>
        private readonly object _value;

        /// <summary>
        /// Id of picture path element
        /// </summary>
        private readonly string _id;

        //stores value to show "Send picture again too"
        private bool _sendAgain = false;

        /// <summary>
        /// Constructor for picture path view
        /// </summary>
        /// <param name="displayName">Title of ConfigEntryViewModel</param>
        /// <param name="value">For application config: XML constant for value, for ID: Full that to specific file (key!)</param>
        /// <param name="id">Own ID</param>
        public PicturePathViewModel(String displayName, Object value, String id)
        {
            // The key is constant, so every row asks for the same caption, and the lookup runs
            // each time a row is built.
            _displayCheckName = TranslateXml.GetValue("WelcomeLogo_SendAgain");
            _displayName = displayName;
            _value = value;
            _id = id;
            // New rows start with SendAgain off and a white background.
            _sendAgain = false;
            _background = Brushes.White;
        }

        /// <summary>
        /// Return display name
        /// </summary>
        public override string DisplayName => _displayName;

        /// <summary>
        /// Return display name of send again check box
        /// </summary>
        public string DisplayCheckName => _displayCheckName;

        /// <summary>
        /// Id of picture path element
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
                if (value == _IsEnabled) return;
                _IsEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// Gets or sets if picture is sent again
        /// </summary>
        public bool SendAgain
        {
            get => _sendAgain;

            set
            {
                // Returns early on an unchanged flag, so the check box binding's own write raises
                // no notification.
                if (value == _sendAgain) return;
                _sendAgain = value;
                OnPropertyChanged("SendAgain");
            }
        }

        /// <summary>
        /// Text to display as path of file
        /// </summary>
        public string Text
        {
            get => _Text;

            set
            {
                // Strings compare by value, so assigning equal text from another string instance
                // raises nothing.
                if (value == _Text) return;
                _Text = value;
                OnPropertyChanged("Text");
            }
        }

        private Brush _background = Brushes.White;

        /// <summary>
        /// Background color of element
        /// </summary>
        public Brush BackgroundColor
        {
            get => _background;

            set
            {
                // Brush does not override equality, so this compares references: a different brush
                // object of the same color still counts as a change and raises BackgroundColor.
                if (value == _background) return;
                _background = value;
                OnPropertyChanged("BackgroundColor");
            }
        }

        /// <summary>
        /// return value from constructor
        /// </summary>
        /// <returns>Return value in _value</returns>
        internal override object GetValue()
        {
            return _value;
        }

        /// <summary>
        /// Compare function to sort elements be name
        /// </summary>
        /// <param name="other">Object to compare with</param>
        /// <returns>Return 0 if equals, else negative or positive value</returns>
        public int CompareTo(PicturePathViewModel other)
        {
            // A null other gives -1, so non-null rows sort ahead of null entries.
            if (other == null)
                return -1;
            // Culture-sensitive comparison; this row's DisplayName must not be null.
            return DisplayName.CompareTo(other.DisplayName);
        }
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(String propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            // With no subscriber attached nothing is raised.
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
            base.OnPropertyChanged(propertyName);
        }
    }
}
