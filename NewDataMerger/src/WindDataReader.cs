/*
 * Turns a wind data text file into lists of BNLoad objects. Each data line is split on
 * Constants.WindDateFileSeparator and parsed by GetBnLoad: the first number becomes the sample
 * time and the rest become the record values. Lines starting with # are comments. Read resamples
 * the data onto a fixed time step from 0 to stopTime using InterpolateLoads, while
 * ReadFirstAndLastTwoLines keeps only the first and last data lines. Each public method logs any
 * exception and rethrows it as an ApplicationException carrying the original text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using log4net;
using Logger;

namespace NewDataMerger
{
    public static class WindDataReader
    {
        private static readonly ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Slack for time comparisons, so grid times built by adding increment repeatedly still
        /// match sample times and stopTime despite rounding.
        /// </summary>
        private const double Tolerance = 0.00001;

        public static List<BNLoad> ReadFirstAndLastTwoLines(string windDataFile)
        {
            Log.DebugFormat("{0}(windDataFile: {1})", MethodBase.GetCurrentMethod(), windDataFile);

            List<BNLoad> loads = new List<BNLoad>();

            try
            {
                using (StreamReader reader = new StreamReader(windDataFile))
                {
                    // Both calls share one reader, so the first data line must be read before
                    // GetLastLine consumes the rest. Node id and type are fixed at 1 here.
                    loads.Add(GetBnLoad(1, 1, GetFirstLineThatContainsData(reader)));
                    loads.Add(GetBnLoad(1, 1, GetLastLine(reader)));
                }
            }
            catch (Exception e)
            {
                Log.ErrorFormat("{0} Exception: {1}.", MethodBase.GetCurrentMethod(), e);
                throw new ApplicationException(e.ToString());
            }
            return loads;
        }

        public static string GetLastLine(StreamReader reader)
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());
            try
            {
                string line = "";
                string nextLine = "";
                // Reads to the end and keeps only the latest line that is neither empty nor starts
                // with #. Returns an empty string if there is no such line.
                while ((nextLine = reader.ReadLine()) != null)
                {
                    if (nextLine != "" && !nextLine.StartsWith("#"))
                    {
                        line = nextLine;
                    }
                }
                return line;
            }
            catch (Exception e)
            {
                Log.ErrorFormat("{0} Exception: {1}.", MethodBase.GetCurrentMethod(), e);
                throw new ApplicationException(e.ToString());
            }
        }

        public static string GetFirstLineThatContainsData(StreamReader reader)
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());
            try
            {
                string line = "";
                // Skips only lines starting with #, so a blank line is returned as it is. Returns
                // null if the stream ends first.
                while (((line = reader.ReadLine()) != null) && line.StartsWith("#"))
                {
                }
                return line;
            }
            catch (Exception e)
            {
                Log.ErrorFormat("{0} Exception: {1}.", MethodBase.GetCurrentMethod(), e);
                throw new ApplicationException(e.ToString());
            }
        }

        public static List<BNLoad> Read(int nodeId, int type, string windDataFile, double increment, double stopTime)
        {
            Log.DebugFormat("{0}(nodeId: {1}, windDataFile: {2})", MethodBase.GetCurrentMethod(), nodeId, windDataFile);

            List<BNLoad> loads = new List<BNLoad>();

            try
            {
                using (StreamReader reader = new StreamReader(windDataFile))
                {
                    // time is the next grid time to emit. previousLoad starts as a six-value zero
                    // sample at time 0 and is replaced by the first data line.
                    double time = 0;
                    BNLoad previousLoad = new BNLoad(nodeId, type, new TimeRecord(0, new Record(new List<double>() { 0, 0, 0, 0, 0, 0 })));
                    while (time <= stopTime + Tolerance && !reader.EndOfStream)
                    {
                        string line = reader.ReadLine();
                        // Because && binds tighter than ||, data lines are those that are
                        // non-empty and do not start with #.
                        if (line == null || line != "" && !line.StartsWith("#"))
                        {
                            // After these two lines, currentLoad holds the earlier sample and
                            // previousLoad holds the one just parsed; these two bound the interval
                            // interpolated below.
                            BNLoad currentLoad = previousLoad;
                            previousLoad = GetBnLoad(nodeId, type, line);

                            // The first data line's values are emitted at time 0 whatever its own
                            // time stamp, and time advances one step so time 0 is not emitted
                            // again.
                            if (loads.Count == 0)
                            {
                                loads.Add(new BNLoad(nodeId, type, new TimeRecord(0, previousLoad.TimeRecord.Record)));
                                time += increment;
                                currentLoad = previousLoad;
                            }

                            // Emits every step time in [current sample time, next sample time] up
                            // to stopTime, within the tolerance. For samples at 0 and 1 with increment 0.25,
                            // this gives 0.25, 0.5, 0.75 and 1.0.
                            while (currentLoad.TimeRecord.Time - Tolerance <= time && time <= previousLoad.TimeRecord.Time + Tolerance && time <= stopTime + Tolerance)
                            {
                                loads.Add(new BNLoad(nodeId, type, InterpolateLoads(currentLoad, previousLoad, time)));
                                time += increment;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.ErrorFormat("{0} Exception: {1}.", MethodBase.GetCurrentMethod(), e);
                throw new ApplicationException(e.ToString());
            }

            return loads;
        }

        /// <summary>
        /// If time is within Tolerance of a sample's time, that sample's own TimeRecord object is
        /// returned, with the later sample checked first. Otherwise each value is interpolated
        /// linearly.
        /// </summary>
        public static TimeRecord InterpolateLoads(BNLoad previousBnLoad, BNLoad nextBnLoad, double time)
        {
            try
            {
                if (Math.Abs(nextBnLoad.TimeRecord.Time - time) < Tolerance)
                {
                    return nextBnLoad.TimeRecord;
                }
                else if (Math.Abs(previousBnLoad.TimeRecord.Time - time) < Tolerance)
                {
                    return previousBnLoad.TimeRecord;
                }
                else
                {
                    List<double> values = new List<double>();

                    // Loops over the earlier record's value count, so the later record needs at
                    // least as many values. Example: values 10 at time 0 and 20 at time 1, with
                    // time 0.25, give 10 + 10 × 0.25 = 12.5.
                    for (int i = 0; i < previousBnLoad.TimeRecord.Record.Count; i++)
                    {
                        double totalTime = nextBnLoad.TimeRecord.Time - previousBnLoad.TimeRecord.Time;
                        double localTime = time - previousBnLoad.TimeRecord.Time;
                        double delta = nextBnLoad.TimeRecord.Record[i] - previousBnLoad.TimeRecord.Record[i];
                        values.Add(previousBnLoad.TimeRecord.Record[i] + delta * (localTime / totalTime));
                    }
                    return new TimeRecord(time, new Record(values));
                }
            }
            catch (Exception e)
            {
                Log.ErrorFormat("{0} Exception: {1}.", MethodBase.GetCurrentMethod(), e);
                throw new ApplicationException(e.ToString());
            }
        }

        private static BNLoad GetBnLoad(int nodeId, int type, string line)
        {
            // The first converted number is the sample time, and the remaining numbers, in order,
            // form the Record.
            var values = SeriesReader.NumbersInLine(line.Split(Constants.WindDateFileSeparator, StringSplitOptions.RemoveEmptyEntries));
            return new BNLoad(nodeId, type, new TimeRecord(values[0], new Record(values.Skip(1))));
        }

    }
}
