/*
 * A drop-down row: the constructor fixes the display name, stored value, list of ComboData
 * choices, a sort value and the id, and the four-argument constructor chains to the five-argument
 * one with int.MinValue meaning no sort value. The current choice is held both as a
 * SelectedElement string and a SelectedData entry, each announced through PropertyChanged.
 * CompareTo puts rows with a sort value first in numeric order and the rest after them by display
 * name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
#pragma warning disable CS1591

namespace ACG_Tool.Wrapper
{
    /// <summary>
    /// Combobox wrapper
    /// </summary>
    public class ComboBoxViewModel : AbstractBoxViewModel, INotifyPropertyChanged, IComparable<ComboBoxViewModel>
    {
        /// <summary>
        /// Constant to mark sorting value as unset
        /// </summary>
        private const int UNSET_SORT_VALUE = int.MinValue;

        /// <summary>
        /// Saves display name
        /// </summary>
        private readonly string _displayName;

        /// <summary>
        /// Gets or sets selected element
        /// </summary>
        private string _SelectedElement;

        /// <summary>
        /// Gets sorting value of combo box
        /// </summary>
        private readonly int _sortValue;

        /// <summary>
        /// Saves value of actual constant to get value from
        /// </summary>
        private readonly object _value;

        /// <summary>
        /// List of elements to show in drop down (elements)
        /// </summary>
        private readonly List<ComboData> _Elements;

        /// <summary>
        /// Id of combobox
        /// </summary>
        private readonly string _id;

        /// <summary>
        /// Stores ID as well as value of combo data element
        /// </summary>
        private ComboData _SelectedData;

        /// <summary>
        /// Create new view model
        /// </summary>
        /// <param name="displayName">Text to show in table</param>
        /// <param name="Value">Value is constant to get value from</param>
        /// <param name="elements">Elements to show in drop down</param>
        /// <param name="id">ID of combobox</param>
        public ComboBoxViewModel(String displayName, Object Value, List<ComboData> elements, String id) : this(displayName, Value, elements, UNSET_SORT_VALUE, id)
        { }

        private bool _IsEnabled = true;

        /// <summary>
        /// Create new view model
        /// </summary>
        /// <param name="displayName">Text to show in table</param>
        /// <param name="Value">Value is constant to get value from</param>
        /// <param name="elements">Elements to show in drop down</param>
        /// <param name="sortValue">Sorting value of combo box</param>
        /// <param name="id">ID of combobox</param>
        public ComboBoxViewModel(string displayName, object Value, List<ComboData> elements, int sortValue, string id)
        {
            _displayName = displayName;
            _value = Value;
            // The caller's list is kept by reference, not copied, so items the caller adds or
            // removes later also appear in Elements.
            _Elements = elements;
            // int.MinValue here means unset, so a caller passing int.MinValue explicitly gets the
            // same ordering as a row built without a sort value.
            _sortValue = sortValue;
            _id = id;
        }

        /// <summary>
        /// Return display name
        /// </summary>
        public override string DisplayName => _displayName;

        /// <summary>
        /// Id of combobox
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
                // Unchanged values return early, so bindings see no extra notification.
                if (value == _IsEnabled) return;
                _IsEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// Selected element and Id from comboData
        /// </summary>
        public ComboData SelectedData
        {
            get => _SelectedData;

            set
            {
                // No equality check here, so every assignment raises SelectedData, even when the
                // same entry is set again.
                _SelectedData = value;
                OnPropertyChanged("SelectedData");
            }
        }

        /// <summary>
        /// Gets elements list
        /// </summary>
        public List<ComboData> Elements => _Elements;

        /// <summary>
        /// Gets or sets selected element
        /// </summary>
        public string SelectedElement
        {
            get => _SelectedElement;

            set
            {
                if (value == _SelectedElement) return;
                _SelectedElement = value;
                OnPropertyChanged("SelectedElement");
            }
        }

        /// <summary>
        /// Gets sorting value
        /// </summary>
        public int SortValue => _sortValue;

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
        public int CompareTo(ComboBoxViewModel other)
        {
            // A null other gives -1, placing non-null rows first.
            if (other == null)
                return -1;

            // Neither row has a sort value: order by display name, e.g. "Baud" before "Parity".
            if (SortValue == UNSET_SORT_VALUE && other.SortValue == UNSET_SORT_VALUE)
                return DisplayName.CompareTo(other.DisplayName);

            // Both rows have one: numeric order regardless of names, e.g. 2 before 10.
            if (SortValue != UNSET_SORT_VALUE && other.SortValue != UNSET_SORT_VALUE)
                return SortValue.CompareTo(other.SortValue);

            // Only this row has one, so it comes first; rows with a sort value always precede rows
            // without.
            if (SortValue != UNSET_SORT_VALUE && other.SortValue == UNSET_SORT_VALUE)
                return -1;

            // Reached only when this row is unset and the other is set. Example: rows with sort 5,
            // unset "Alpha" and sort 1 sort as 1, 5, then "Alpha".
            return 1;
        }

        /// <summary>
        /// Private, so only the setters of this class raise its PropertyChanged; the local copy
        /// guards against a handler being removed between check and call.
        /// </summary>
        private void OnPropertyChanged(String propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
            base.OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Pairs the text shown in the list (Value) with an id; both properties are freely settable
        /// and raise no change events.
        /// </summary>
        public class ComboData
        {
            private string _Value;

            private string _Id;

            public String Value
            {
                get => _Value;

                set => _Value = value;
            }

            public String Id
            {
                get => _Id;

                set => _Id = value;
            }

            public ComboData(string value, string id)
            {
                _Value = value;
                _Id = id;
            }
        }

        /// <summary>
        /// Property changed event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
