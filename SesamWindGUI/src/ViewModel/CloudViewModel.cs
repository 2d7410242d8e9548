/*
 * Models one project file as seen from a workspace and from the cloud, and formats a byte count
 * for display. ProjectFile keeps two FileStatus values, and its Boolean flags, date strings and
 * tooltips are all computed from them on each read. SizeConverter is a WPF value converter that
 * turns a numeric size into a string with a unit.
 */
using System;
using System.Globalization;
using System.Runtime.Remoting.Messaging;
using System.Windows.Data;
using GALDALOR.Sesam.Wind.CloudClient;

namespace SesamWindGUI.ViewModel
{
    public class ProjectFile
    {
        public string WorkspaceName { get; set; }
        public string FileName { get; set; }
        public string FilePathInWorkspace { get; set; }
        public string FilePathInCloud { get; set; }

        /// <summary>
        /// True only when CloudStatus is exactly InCloud. Setting false stores NotInCloud.
        /// </summary>
        public Boolean IsInCloud
        {
            get
            {
                return CloudStatus == FileStatus.InCloud;
            }
            set
            {
                CloudStatus = (value ? FileStatus.InCloud : FileStatus.NotInCloud);
            }
        }

        /// <summary>
        /// The getter is true only when WorkspaceStatus equals InWorkspace, while the setter stores
        /// AddedToWorkspace or RemovedFromWokrspace.
        /// </summary>
        public Boolean IsInWorkspace
        {
            get
            {
                return WorkspaceStatus == FileStatus.InWorkspace;
            }
            set
            {
                WorkspaceStatus = (value ? FileStatus.AddedToWorkspace: FileStatus.RemovedFromWokrspace);
            }
        }


        public FileStatus WorkspaceStatus { get; set; }
        public FileStatus CloudStatus { get; set; }

        public Double Size { get; set; }

        public DateTime LastModificationInWorkspace { get; set; }

        public string LastModificationInWorkspaceString
        {
            get
            {
                // When the file is not flagged as in the workspace, a placeholder replaces the
                // date, so an unset DateTime is not shown.
                if (!IsInWorkspace)
                    return "<Not in Workspace>";
                // Invariant culture keeps the date format the same whatever the user's regional
                // settings.
                return
                    LastModificationInWorkspace.ToString(CultureInfo.InvariantCulture);
            }
        }
        public DateTime  LastModificationInCloud { get; set; }

        public string LastModificationInCloudString
        {
            get
            {
                if (!IsInCloud)
                    return "<Not in Cloud>";
                return
                    LastModificationInCloud.ToString(CultureInfo.InvariantCulture);
            }
        }

        public string ModifiedInCloudAndWorkspace
        {
            get
            {
                // Produces two lines of tab-separated label and value, and each half already
                // carries its own placeholder when the file is absent from that side.
                return
                    String.Format(
                        "Last Modified in Cloud [UTC]: \t{0}\nLast Modified in Workspace [UTC]:\t{1}", LastModificationInCloudString, LastModificationInWorkspaceString);
            }
        }

        public string CloudCheckBoxToolTip
        {
            get
            {
                // The two checks are complementary, so one message is always chosen and the empty
                // start value is never returned.
                var toolTip = "";
                            
                if (IsInCloud)
                    toolTip = "Uncheck will remove file from Cloud.";
                if (!IsInCloud)
                    toolTip = "Check will upload file to Cloud.";

                return toolTip;
            }
        }

        public string WorkspaceCheckBoxToolTip
        {
            get
            {
                var toolTip = "";

                if (IsInWorkspace)
                    toolTip = "Uncheck will remove file from Workspace.";
                if (!IsInWorkspace)
                    toolTip = "Check will download file to Workspace.";

                return toolTip;
            }
        }
    }

    [ValueConversion(typeof(double), typeof(string))]
    public class SizeConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            // A null binding value yields an empty string.
            if (value == null)
                return string.Empty;

            double size = System.Convert.ToDouble(value);

            double sizeInKB = size / 1024;
            double sizeInMB = sizeInKB / 1024;
            double sizeInGB = sizeInMB / 1024;

            // Each threshold is a strict greater-than, so exactly 1024 bytes gives a KB value of 1
            // and falls through to "1024 bytes". GB and MB keep two decimals, but KB is rounded to
            // a whole number with Math.Round's round-to-even default: 2560 bytes is 2.5 KB and
            // prints as "2 KB".
            if (sizeInGB > 1)
                return System.Math.Round(sizeInGB, 2) + " GB";
            if (sizeInMB > 1)
                return System.Math.Round(sizeInMB, 2) + " MB";
            if (sizeInKB > 1)
                return System.Math.Round(sizeInKB) + " KB";

            return size + " bytes";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return 0d;
        }

        #endregion
    }
}
