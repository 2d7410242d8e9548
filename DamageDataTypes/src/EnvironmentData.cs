/*
 * Serializable record of the wind and wave conditions of one load case.
 */
using System;

namespace DamageDataTypes {
    [Serializable]
    public class EnvironmentData {
        /// <summary>
        /// Name is not set here and stays null until a caller assigns it.
        /// </summary>
        public EnvironmentData(double windSpeed, double windDirection, double waveDirection, double waveHeight, double wavePeriod) {
            this.WindSpeed = windSpeed;
            this.WindDirection = windDirection;
            this.WaveDirection = waveDirection;
            this.WaveHeight = waveHeight;
            this.WavePeriod = wavePeriod;
        }
        public double WindSpeed { get; private set; }
        /// <summary>
        /// Unlike the other measured values, WindDirection has a public setter and can be changed
        /// after construction.
        /// </summary>
        public double WindDirection { get; set; }
        public double WaveDirection { get; private set; }
        public double WaveHeight { get; private set; }
        public double WavePeriod { get; private set; }
        /// <summary>
        /// The name of the load case the environment belongs to.
        /// </summary>
        public string Name { get; set; }
    }
}
