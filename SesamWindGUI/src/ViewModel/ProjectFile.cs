/*
 * ProjectFile holds one file's names, paths, size, timestamps and two status values, and derives
 * checkbox states, display strings and tooltips from those statuses. SizeConverter turns a byte
 * count into short text with a unit for display.
 */
using System;
using System.Globalization;
using System.Windows.Data;
namespace SesamWindGUI.ViewModel
{
    public class ProjectFile
    {
        public string WorkspaceName { get; set; }
        public string FileName { get; set; }

		public string FilePathInWorkspace { get; set; }
        public string FilePathInCloud { get; set; }
        public bool IsInCloud
        {
            get
            {
                // True only for InCloud; pending states such as AddToCloud or RemoveFromCloud read
                // as false.
                return CloudStatus == FileStatus.InCloud;
            }
            set
            {
                // Writing either value overwrites any pending status.
                CloudStatus = value ? FileStatus.InCloud : FileStatus.NotInCloud;
            }
        }
        public bool IsInWorkspace
        {
            get
            {
                // Same rule as IsInCloud: only InWorkspace reads as true.
                return WorkspaceStatus == FileStatus.InWorkspace;
            }
            set
            {
                WorkspaceStatus = value ? FileStatus.InWorkspace : FileStatus.NotInWorkspace;
            }
        }
        public FileStatus WorkspaceStatus { get; set; }
        public FileStatus CloudStatus { get; set; }
        public double Size { get; set; }
        public DateTime LastModificationInWorkspace { get; set; }
        public string LastModificationInWorkspaceString
        {
            get
            {
                // Any status other than InWorkspace, including a pending change, shows the
                // placeholder instead of a date.
                if (!IsInWorkspace)
                {
                    return "<Not in Workspace>";
                }

                // Invariant culture gives the same date format on every machine.
                return LastModificationInWorkspace.ToString(CultureInfo.InvariantCulture);
            }
        }
        public DateTime LastModificationInCloud { get; set; }
        public string LastModificationInCloudString
        {
            get
            {
                if (!IsInCloud)
                {
                    return "<Not in Cloud>";
                }
                return LastModificationInCloud.ToString(CultureInfo.InvariantCulture); //UTC time
            }
        }

        public string ModifiedInCloudAndWorkspace
        {
            get
            {
                // Both timestamps come through the display properties above, so a missing copy
                // shows its placeholder text; the tabs keep the two values roughly aligned.
                return String.Format("Last Modified in Cloud [UTC]: \t" + LastModificationInCloudString + "\n" +
                                     "Last Modified in Workspace [UTC]:\t" + LastModificationInWorkspaceString);
            }
        }

        public string CloudCheckBoxToolTip
        {
            get
            {
                var tip = "";
                // The two checks are complementary, so exactly one message is chosen.
                if (IsInCloud)
                {
                    tip = "Uncheck will remove file from Cloud.";
                }
                if (!IsInCloud)
                {
                    tip = "Check will upload file to Cloud.";
                }

                return tip;
            }
        }

        public string WorkspaceCheckBoxToolTip
        {
            get
            {
                var tip = "";
                if (IsInWorkspace)
                {
                    tip = "Uncheck will remove file from Workspace.";
                }
                if (!IsInWorkspace)
                {
                    tip = "Check will download file to Workspace.";
                }

                return tip;
            }
        }
    }

    [ValueConversion(typeof(double), typeof(String))]
    public class SizeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }
            // Each step divides by 1024; for example, 1536 bytes gives 1.5 KB and 5242880 gives 5
            // MB.
            const double factor = 1024;

            var size = System.Convert.ToDouble(value);
            var sizeInKb = size / factor;
            var sizeInMb = sizeInKb / factor;
            var sizeInGb = sizeInMb / factor;

            // The comparisons are strict: exactly 1024 bytes gives a sizeInKb of 1, fails every
            // test and prints as 1024 bytes.
            if (sizeInGb > 1)
            {
                return Math.Round(sizeInGb, 2) + " GB";
            }
            if (sizeInMb > 1)
            {
                return Math.Round(sizeInMb, 2) + " MB";
            }
            if (sizeInKb > 1)
            {
                // Kilobytes keep two decimals, like MB and GB.
                return Math.Round(sizeInKb, 2) + " KB";
            }
            // Numbers become text with the current thread culture, not the culture argument.
            return size + " bytes";

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way display is supported; any edited text converts back to 0.
            return 0.0;
        }
    }
}
