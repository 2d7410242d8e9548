using System.Text.RegularExpressions;

namespace SesamWindGUI
{
    /// <summary>
    /// Static validation helpers for text-box input; the regex checks accept only plain digits with
    /// an optional dot, so no thousands separators or exponents.
    /// </summary>
    public static class InputCheck
    {
        private static double _mTolerance = 0.00001;

        /// <summary>
        /// Clamps rather than wraps: -10 becomes 0 and 370 becomes 360, so 360 is a valid result.
        /// </summary>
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
        
        public static bool IsInteger(string inputString)
        {
            // Rejects "0" and leading zeros such as "007", because the first digit must be 1-9.
            return Regex.IsMatch(inputString, @"^-?[1-9]\d*$");
        }

        public static bool IsPositiveInt(string inputString)
        {
            return Regex.IsMatch(inputString, @"^[1-9]\d*$");
        }

        public static bool IsDouble(string inputString)
        {
            // Accepts "5.", ".5" and "+3" but not "-.5", since the sign is only allowed before
            // leading digits.
            return Regex.IsMatch(inputString,@"^([-\+]?\d+(\.\d*)?|\.\d+)$");
        }
        
        public static bool IsPositiveDouble(string inputString)
        {
            // Requires a dot, so "5" fails here; "0.0" and "0." fail because a nonzero digit is
            // needed.
            return Regex.IsMatch(inputString, @"^([1-9]\d*\.\d*|0\.\d*[1-9]\d*)$");
        }

        public static void SetTolerance(double tolerance)
        {
            _mTolerance = tolerance;
        }

        public static bool IsDegree(string inputString)
        {
            // Only positive numbers pass, so "0" is rejected even though the range check below
            // allows 0.
            bool isValid = IsPositiveNumber(inputString);
            if (isValid)
            {
                // Parses with the current culture, so a dot-decimal string may convert differently
                // under a comma-decimal locale.
                double converted = System.Convert.ToDouble(inputString);
                return converted >= 0 && converted < 360;
            }
            else
                return false;
        }

        public static bool IsZero(double inputDouble)
        {
            // Uses the shared tolerance; SetTolerance changes it for every caller in the process.
            return System.Math.Abs(inputDouble) < _mTolerance;
        }

        public static bool IsPositiveNumber(string inputString)
        {
            return InputCheck.IsPositiveDouble(inputString) || InputCheck.IsPositiveInt(inputString);
        }

        public static bool OnlyEnglishLetters(string inputString)
        {
            return Regex.IsMatch(inputString, @"^[A-Za-z]+$");
        }

        public static bool IsEmail(string inputString)
        {
            // Not anchored, so any string containing an address-shaped part matches.
            return Regex.IsMatch(inputString, @"\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*"); 
        }
    }
}
