/*
 * Builds a read-only table that splits one damage result row into its separate environment cases.
 * The constructor passes the row to GenerateResultsTable, which makes one flat ResultsTableRow
 * from each (environment, damage) pair. ResultsTable exposes that collection for binding.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using log4net;
using Logger;
using SesamWindModel;

namespace SesamWindGUI.ViewModel
{
    public class DetailedDamageInfoWindowViewModel
    {
        private static readonly ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);


        public DetailedDamageInfoWindowViewModel(DamageResultsTableRow row)
        {
            _resultsTable = GenerateResultsTable(row);
        }


        /// <summary>
        /// The initializer's empty collection is replaced in the constructor, which readonly fields
        /// allow.
        /// </summary>
        private readonly ObservableCollection<ResultsTableRow> _resultsTable = new ObservableCollection<ResultsTableRow>();

        /// <summary>
        /// Makes one output row for each pair, in the order returned. An empty pair list gives an
        /// empty table. Any exception, including one from a null row, is logged and rethrown, so
        /// the constructor fails as well.
        /// </summary>
        public static ObservableCollection<ResultsTableRow> GenerateResultsTable(DamageResultsTableRow row)
        {
            Log.InfoFormat("{0}", MethodBase.GetCurrentMethod());
            try
            {
                var returnValue = new ObservableCollection<ResultsTableRow>();

                List<DamageDataTypes.Pair<DamageDataTypes.EnvironmentData, double>> pairs =
                    row.GetListPairOfEnvironmentAndDamage();
                foreach (var pair in pairs)
                {
                    returnValue.Add(new ResultsTableRow()
                    {
                        WindSpeed = pair.First.WindSpeed,
                        WindDirection = pair.First.WindDirection,
                        WaveDirection = pair.First.WaveDirection,
                        WaveHeight = pair.First.WaveHeight,
                        WavePeriod = pair.First.WavePeriod,
                        DamageData = pair.Second
                    });
                }
                return returnValue;
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), e);
                throw;
            }

        }

        public ObservableCollection<ResultsTableRow> ResultsTable
        {
            get { return _resultsTable; }
        }
    }

    /// <summary>
    /// Flat display row: the five environment values copied from the pair's first item, plus
    /// DamageData taken from its second value.
    /// </summary>
    public class ResultsTableRow
    {
        public double WindSpeed { get; set; }
        public double WindDirection { get; set; }
        public double WaveDirection { get; set; }
        public double WaveHeight { get; set; }
        public double WavePeriod { get; set; }
        public double DamageData { get; set; }
    }
}
