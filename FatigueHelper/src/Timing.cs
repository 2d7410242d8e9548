/*
 * Computes the fatigue window of a sea-state simulation: GetRealSimulationLength takes the end
 * time from GetFatigueEndValue and subtracts the start.
 */
using System;

namespace FatigueHelper
{
    public static class Timing
    {
        public static double GetFatigueEndValue(double seastateSimlength, double fatigueStartTime, double fatigueStopTime)
        {
            try
            {
                // A stop within 0.01 of zero, a start not before the stop, or a start at or past
                // the simulation end falls back to the full length; e.g. start 100, stop 50,
                // length 600 gives 600.
                if (Math.Abs(fatigueStopTime - 0) < 0.01 || fatigueStartTime >= fatigueStopTime ||
                    fatigueStartTime >= seastateSimlength)
                {
                    return seastateSimlength;
                }
                return fatigueStopTime;
            }
           
            catch (Exception)
            {
                return 0;
            }
        }

      
        public static double GetRealSimulationLength(double seastateSimulationLength, double fatigueStartTime, double fatigueStopTime)
        {
            // Here the end is the full length, returned without subtracting the start; e.g. length
            // 600, start 700 gives 600.
            if (fatigueStartTime >= seastateSimulationLength)
            {
                return GetFatigueEndValue(seastateSimulationLength, fatigueStartTime, fatigueStopTime);
            }
            return GetFatigueEndValue(seastateSimulationLength, fatigueStartTime, fatigueStopTime) - fatigueStartTime;

        }

    }
}
