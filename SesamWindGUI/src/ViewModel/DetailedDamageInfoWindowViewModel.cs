/*
 * Builds the rows for a detailed damage window from one DamageResultsTableRow. The constructor
 * passes the row to GenerateResultsTable, which turns each environment-and-damage pair into a flat
 * ResultsTableRow. The resulting collection is exposed through ResultsTable.
 */
#region Using Directives

using System.Collections.ObjectModel;
using System.Reflection;
using Logger;
using SesamWindModel;

#endregion

namespace SesamWindGUI.ViewModel
{
    public class DetailedDamageInfoWindowViewModel
    {
        /// <summary>
        /// One static logger for the class, named after the declaring type that reflection finds.
        /// </summary>
        private static readonly log4net.ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private readonly ObservableCollection<ResultsTableRow> _resultsTable = new ObservableCollection<ResultsTableRow>();

        public DetailedDamageInfoWindowViewModel(DamageResultsTableRow row)
        {
            _resultsTable = GenerateResultsTable(row);
        }

         public static ObservableCollection<ResultsTableRow> GenerateResultsTable(DamageResultsTableRow row)
        {
            Log.InfoFormat("{0}", MethodBase.GetCurrentMethod());
            // Any failure, including a null row, is logged with the method name. The bare throw
            // then rethrows it, so the original stack trace is kept.
            try
            {
                var table = new ObservableCollection<ResultsTableRow>();
                // Rows follow the order in which the pairs are enumerated, and an empty list gives
                // an empty table. First supplies the load case name and sea-state values, and
                // Second supplies the damage value.
                foreach (var pair in row.GetListPairOfEnvironmentAndDamage())
                {
                    table.Add(new ResultsTableRow()
                    {
                        LoadCaseName = pair.First.Name,
                        WindSpeed = pair.First.WindSpeed,
                        WindDirection = pair.First.WindDirection,
                        WaveDirection = pair.First.WaveDirection,
                        WaveHeight = pair.First.WaveHeight,
                        WavePeriod = pair.First.WavePeriod,
                        DamageData = pair.Second
                    });
                }
                return table;
            }
            catch (System.Exception exception)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", System.Reflection.MethodBase.GetCurrentMethod(), exception);
                throw;
            }
        }

        public ObservableCollection<ResultsTableRow> ResultsTable
        {
            get
            {
                return _resultsTable;
            }
        }
    }

    public class ResultsTableRow
    {
        public double WindSpeed { get; set; }
        public double WindDirection { get; set; }
        public double WaveDirection { get; set; }
        public double WaveHeight { get; set; }
        public double WavePeriod { get; set; }
        public double DamageData { get; set; }
        public string LoadCaseName { get; set; }
    }
}
