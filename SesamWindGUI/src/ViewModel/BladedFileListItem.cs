using System.ComponentModel;

namespace SesamWindGUI.ViewModel
{
    /// <summary>
    /// One Bladed load file in the conversion list: its selection, file name and conversion status.
    /// </summary>
    public class BladedFileListItem : INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Members

        # pragma warning disable 67
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        private void RaisePropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        private bool _isSelectedField = true;

        public bool IsSelected
        {
            get
            {
                return _isSelectedField; 

            }
            set
            {
                _isSelectedField = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        private string _fileNameField = "None";

        public string FileName
        {
            get
            {
                return _fileNameField; 

            }
            set
            {
                _fileNameField = value;
                RaisePropertyChanged("FileName");
            }
        }

        private string _fileStatusField = "";

        public string FileStatus
        {
            get
            {
                return _fileStatusField; 

            }
            set
            {
                _fileStatusField = value;
                RaisePropertyChanged("FileStatus");
            }
        }

        private string _fileStatusColor = "BLACK";

        public string FileStatusTextColor
        {
            get
            {
                return _fileStatusColor; 

            }
            set
            {
                _fileStatusColor = value;
                RaisePropertyChanged("FileStatusTextColor");
            }
        }
    }
}
