/*
 * Holds file status values and part of the main window view model: an adorner that draws a sort
 * arrow on a header, a reset of project-bound fields, and a check that builds one warning string
 * for missing applications and an old framework. The check sets SesamApplicationsInstalled and its
 * visibility flag together, so the warning shows only when text exists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AVMHelper;
using GALDALOR.BRIX.Explorer;
using FileHelper;
using log4net;
using Logger;
using Change = StringHelper.Change;


namespace SesamWindGUI.ViewModel
{
    public enum FileStatus
    {
        InCloud,
        NotInCloud,
        InWorkspace,
        NotInWorkspace,
        AddToWorkspace,
        AddToCloud,
        RemoveFromWorkspace,
        RemoveFromCloud
    }

    public partial class MainWindowViewModel : NotifyPropertyChangedBase
    {
        #region Private variables

        /// <summary>
        /// One logger per declaring type, shared by all instances.
        /// </summary>
        private static readonly ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion Private variables

        #region Sorting

        public class SortAdorner : Adorner

        {
            /// <summary>
            /// Triangle 10 wide and 5 tall with its base on top; DescGeometry is the same shape
            /// flipped.
            /// </summary>
            private static readonly Geometry AscGeometry =
                Geometry.Parse("M 0,0 L 10,0 L 5,5 Z");

            private static readonly Geometry DescGeometry =
                Geometry.Parse("M 0,5 L 10,5 L 5,0 Z");

            public ListSortDirection Direction { get; }

            public SortAdorner(UIElement element, ListSortDirection dir)
                : base(element)
            {
                Direction = dir;
            }

            protected override void OnRender(DrawingContext drawingContext)
            {
                base.OnRender(drawingContext);
                // Headers narrower than 20 units get no arrow, since it sits 15 units in from the
                // right edge.
                if (AdornedElement.RenderSize.Width < 20)
                    return;
                // Moves the origin so the 5-unit-high arrow is vertically centred; a 100x25 header
                // gives offset (85, 10).
                drawingContext.PushTransform(
                    new TranslateTransform(AdornedElement.RenderSize.Width - 15, (AdornedElement.RenderSize.Height - 5) / 2));
                drawingContext.DrawGeometry(Brushes.Black, null,
                    Direction == ListSortDirection.Ascending ? AscGeometry : DescGeometry);
                drawingContext.Pop();
            }
        }

        #endregion Sorting

        #region Methods

        /// <summary>
        /// Resets project-bound fields to empty or zero and disables the main window fields;
        /// collections are cleared in place, and null ones are skipped.
        /// </summary>
        public void DisableAndEmptyMainWindow()
        {
            if (StructureFile != "" | StructureFile != null)
            {
                StructureFile = "";
            }

            WindForceNode = 0;
            WindForceNodeCoordinates = "";
            InternalNodeNr = 0;
            ShallDoStressStiffening = false;
            SeastateSimlength = 0;
            TimeStep = 0;
            TimeIncrement = 0;
            Depth = 0;
            BelowMud = 0;
            ShallRunSplice = false;
            if (WaveWindCombinations != null)
            {
                WaveWindCombinations.Clear();
            }

            if (ResultsTable != null)
            {
                ResultsTable.Clear();
            }
            ProjectFile = "";
            MainWindowFieldsEnabled = false;
        }

        public void GetSesamApplicationsInAvm(List<string> applicationsToCheck)
        {
            try
            {
                // Clearing first makes each call rebuild the warning rather than append to an
                // earlier one.
                SesamApplicationsInstalled = "";
                var listSeparatedByComma = "";
                var separator = "";
                ShowSesamApplicationsInstalled = Visibility.Collapsed;

                // Collects each application not listed in AVM into a comma-separated list, showing
                // the warning once one is found.
                foreach (var application in applicationsToCheck.Where(application =>
                !GetInstalledVersions.ApplicationIsListedInAvm(application)))
                {
                    ShowSesamApplicationsInstalled = Visibility.Visible;
                    listSeparatedByComma = listSeparatedByComma + separator + application;
                    separator = ", ";
                }

                if (listSeparatedByComma != "")
                {
                    // Turns the last comma into "and": missing A, B, C gives "A, B, C", then "A, B
                    // and C".
                    listSeparatedByComma = Change.ReplaceLastOccurrence(listSeparatedByComma, separator, " and ");
                    SesamApplicationsInstalled = "Warning: " + listSeparatedByComma + " not installed. ";
                }

                // The Version constructor throws on a malformed string; the catch logs it and
                // keeps any warning built so far.
                var frameworkVersion = new Version(GetInstalledVersions.FrameworkVersionNumber());
                var frameworkVersionLatest = new Version("3.6.6");

                // Skips the framework warning when the check passes or the text already mentions
                // Framework, so it is not reported twice.
                if (FrameworkVersionOkForPileSoil() || SesamApplicationsInstalled.Contains("Framework")) return;
                SesamApplicationsInstalled = SesamApplicationsInstalled +
                $@"        Warning: Framework-version too old. Must be {frameworkVersionLatest} or newer. Found {frameworkVersion}        ";
                
                ShowSesamApplicationsInstalled = Visibility.Visible;
            }
            catch (Exception exc)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), exc);
            }
        }

        /// <summary>
        /// Runs on the finalizer thread at an undetermined time after the instance becomes
        /// unreachable.
        /// </summary>
        ~MainWindowViewModel()
        {
            FileHelper.FileHelper.ReleaseProject(ProjectFolderPath);
        }

        /// <summary>
        /// Raises change notifications so bindings re-read both enablement properties.
        /// </summary>
        public void UpdateButtonsOnWaveWindCombinationTab()
        {
            OnPropertyChanged(() => ReadyToStartNewProcessEnabled);
            OnPropertyChanged(() => ReadyToStartNewBHawCProcessEnabled);
        }

        #endregion Methods
    }
}
