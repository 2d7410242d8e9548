/*
 * Holds the inputs for one wave-load run: the load case number, spectrum type, simulation length,
 * smallest wave period, time step, Depth, BelowMud, wave height, zero-crossing period, SigmaA,
 * SigmaB and Gamma. Every member is a plain settable property with no checks or defaults.
 */
namespace GALDALOR.Sesam.ExecutionModel
{
    public class WajacExecutionContext : SesamWindExecutableContext
    {
        public int WaveLoadCaseNumber { get; set; }

        /// <summary>
        /// The spectrum type is stored as a double, not an enum, so any numeric value is accepted.
        /// </summary>
        public double WaveSpectrumType { get; set; }

        public double SeastateSimlength { get; set; }

        public double SmallestWavePeriod { get; set; }

        public double TimeStep { get; set; }

        public double Depth { get; set; }

        public double BelowMud { get; set; }

        public double WaveHeight { get; set; }

        public double ZeroCrossingPeriod { get; set; }

        public double SigmaA { get; set; }

        public double SigmaB { get; set; }

        public double Gamma { get; set; }
    }
}
