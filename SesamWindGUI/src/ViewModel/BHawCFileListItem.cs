/*
 * Bindable list entry for one file, holding whether it is selected, its name, a status message and
 * the status text colour. Each setter stores the value and then raises PropertyChanged with that
 * property's exact name, so any bound view refreshes; it raises even when the new value equals the
 * old one.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace SesamWindGUI.ViewModel
{
    public class BHawCFileListItem:INotifyPropertyChanged
    {
        #region Implementation of INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The event is copied to a local first so that a handler unsubscribing between the null
        /// check and the call cannot cause a null invocation.
        /// </summary>
        private void RaisePropertyChanged(String propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        /// <summary>
        /// New items start selected.
        /// </summary>
        bool _isSelectedField = true;
        public bool IsSelected {
            get {
                return _isSelectedField;
            }
            set { 
                _isSelectedField = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        string _fileNameField = "None";
        public String FileName {
            get {
                return _fileNameField;
            }
            set {
                _fileNameField = value;
                RaisePropertyChanged("FileName");
            }
        }
       
        /// <summary>
        /// Empty until a status is assigned.
        /// </summary>
        string _fileStatusField = String.Empty;
        public String FileStatus {
            get {
                return _fileStatusField;}
            set
            {
                _fileStatusField = value;
                RaisePropertyChanged("FileStatus");
            }
        }

        /// <summary>
        /// The colour is kept as plain text with "BLACK" as the default.
        /// </summary>
        string _fileStatusColor = "BLACK";
        public String FileStatusTextColor {
            get {
                return _fileStatusColor;
            }
            set {
                _fileStatusColor = value;
                // The string passed must match the property name exactly, or bound views miss the
                // update.
                RaisePropertyChanged("FileStatusTextColor");
            }
        }
    }
}
