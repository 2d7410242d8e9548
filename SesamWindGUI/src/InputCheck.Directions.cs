/*
 * Clamps direction angles into a closed range and returns the nearest bound for input outside it:
 * wave directions to 0..360 (-10 gives 0), wind directions to -360..360 (400 gives 360). NaN
 * passes through unchanged.
 */
namespace SesamWindGUI
{
    public static partial class InputCheck
    {
        public static double GetMainWaveDirectionBetween0and360(double waveDirection)
        {
            if (waveDirection < 0)
                return 0;
            if (waveDirection > 360)
                return 360;
            return waveDirection;
        }

        public static double GetWindDirectionBetweenMinus360and360(double windDirection)
        {
            if (windDirection < -360)
                return -360;
            if (windDirection > 360)
                return 360;
            return windDirection;
        }
    }
}
