/*
 * Flattens one hotspot of the result tree into a table row. The row carries the hotspot's
 * location, its summed damage, a copy of that sum truncated to four decimals, and the wind speed
 * and load case of its most damaging state. GenerateTableRow walks the hotspot's damage entries
 * once to build environment/damage pairs keyed by a DamageLocation. It picks the worst state
 * separately, through GetMostDangerousWindSpeed and a descending sort.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DamageDataTypes;
using Logger;
using log4net;
using SesamWindDamageResults;

namespace SesamWindModel
{
    public class DamageResultsTableRow
    {
        public static readonly ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public double WindSpeedData { get; set; }
        public string LoadCaseName { get; set; }
        public string ElementName { get; set; }
        public int PositionNr { get; set; }
        public string SideDescription { get; set; }
        public string JointName { get; set; }
        public int HotspotNr { get; set; }
        public double DamageData { get; set; }
        public double DamageDataNumber { get; set; }
        /// <summary>
        /// Key is the hotspot's location; value is the damage per environment state, in DamageData
        /// order. A row not built by GenerateTableRow has a default pair whose Value is null, which
        /// GetListPairOfEnvironmentAndDamage then returns.
        /// </summary>
        public KeyValuePair<DamageLocation, List<Pair<EnvironmentData, double>>> _damageData;

        /// <summary>
        /// Returns the wind speed of the first entry with the strictly largest damage, so ties keep
        /// the earlier entry. An empty sequence, or one where no damage exceeds -1, returns -1; a
        /// null sequence throws inside the try and returns 0 after logging. Example: damages 0.2,
        /// 0.5, 0.5 with wind speeds 8, 12, 14 give 12.
        /// </summary>
        public static double GetMostDangerousWindSpeed(IEnumerable<SesamWindDamageResultsBeamJointPositionHotspotDamageData> damageData)
        {
            try
            {
                double current = -1d;
                double mostDangerousWindSpeedData = -1d;

                foreach (SesamWindDamageResultsBeamJointPositionHotspotDamageData d in damageData)
                {
                    if (d.Damage > current)
                    {
                        current = d.Damage;
                        mostDangerousWindSpeedData = d.WindSpeed;
                    }
                }

                return mostDangerousWindSpeedData;
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("{0} Exception: {1}", MethodBase.GetCurrentMethod(), ex);
                return 0d;
            }
        }

        public IEnumerable<Pair<EnvironmentData, double>> GetListPairOfEnvironmentAndDamage()
        {
            return _damageData.Value;
        }
        
        /// <summary>
        /// Returns null after logging whenever any step throws, for example when hotspot.DamageData
        /// is null, so callers must check the result.
        /// </summary>
        public static DamageResultsTableRow GenerateTableRow(SesamWindDamageResultsBeamJoint joint,
                                                             SesamWindDamageResultsBeamJointPosition position,
                                                             SesamWindDamageResultsBeamJointPositionHotspot hotspot,
                                                             SesamWindDamageResultsBeam beam)
        {
            try
            {
                List<Pair<EnvironmentData, double>> environmentData = new List<Pair<EnvironmentData, double>>();
                foreach (SesamWindDamageResultsBeamJointPositionHotspotDamageData data in hotspot.DamageData)
                {
                    EnvironmentData environment = new EnvironmentData(data.WindSpeed, data.WindDirection, data.WaveDirection, data.WaveHeight, data.WavePeriod) { Name = data.LoadCaseName };

                    Pair<EnvironmentData, double> pair = new Pair<EnvironmentData, double>(environment, data.Damage);
                    environmentData.Add(pair);
                }

                var damageLocation = new DamageLocation(beam.ElementName, position.PositionNr, position.SideDescription, joint.JointName, hotspot.HotSpot);
                var damageDataPair = new KeyValuePair<DamageLocation, List<Pair<EnvironmentData, double>>>(damageLocation, environmentData);

                // OrderByDescending is a stable sort, so for tied damage the load case comes from
                // the earliest entry, the same tie rule as GetMostDangerousWindSpeed; an empty
                // DamageData gives null. DamageDataNumber truncates toward zero at four decimals:
                // 0.123456789 becomes 1234.56789, then 1234, then 0.1234.
                return new DamageResultsTableRow
                           {
                               WindSpeedData = GetMostDangerousWindSpeed(hotspot.DamageData),
                               // The load case of the state with the most damage, like the wind speed.
                               LoadCaseName = hotspot.DamageData.OrderByDescending(d => d.Damage).Select(d => d.LoadCaseName).FirstOrDefault(),
                               ElementName = beam.ElementName,
                               PositionNr = position.PositionNr,
                               SideDescription = position.SideDescription,
                               JointName = joint.JointName,
                               HotspotNr = hotspot.HotSpot,
                               DamageData = hotspot.DamageSum,
                               DamageDataNumber = Math.Truncate(hotspot.DamageSum * 10000) / 10000,
                               _damageData = damageDataPair
                           };
            }
            catch (Exception ex)
            {

                Log.ErrorFormat("{0} Exception: {1}", MethodBase.GetCurrentMethod(), ex);
                return null;
               
            }
        }
    }
}
