using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace SesamWindGUI
{
    /// <summary>
    ///     Judge whether the input satisfies requirement.
    /// </summary>
    public static partial class InputCheck
    {
        /// <summary>
        ///     if the magnitude of a float/double is less than the tolerance (default 1e-5), it will be considered to be zero.
        /// </summary>
        private static double _mTolerance = 1e-5;

        /// <summary>
        ///     Gets the direction between0 and359. Theta along positive z-axis is positive
        /// </summary>
        /// <param name="direction">The direction.</param>
        /// <returns>the angle between [0,360)</returns>
        public static double GetDirectionBetween0And359(double direction)
        {
            // C# % keeps the sign of the dividend. For example, -370 % 360 is -10, which the next
            // step turns into 350.
            direction %= 360;
            if (direction < 0)
            {
                direction = 360 + direction;
            }
            // The result is rounded to one decimal after normalising. For example, 12.34 becomes
            // 12.3.
            return Math.Round(direction, 1);
        }

        /// <summary>
        ///     Gets the direction between-359 and359. Theta along positive z-axis is positive
        /// </summary>
        /// <param name="direction">The direction.</param>
        /// <returns>the angle (-360,360)</returns>
        public static double GetDirectionBetweenMinus359And359(double direction)
        {
            // Negative input is reduced by magnitude and keeps its sign. For example, -370 becomes
            // -10 and 725 becomes 5. Zero passes through as 0.
            if (direction < 0)
            {
                direction = -(Math.Abs(direction) % 360);
            }
            if (direction > 0)
            {
                direction %= 360;
            }
            return Math.Round(direction, 1);
        }

        /// <summary>
        ///     Determines whether the specified input string is integer.
        /// </summary>
        /// <param name="inputString">The input string.</param>
        /// <returns>
        ///     <c>true</c> if the specified input string is integer; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsInteger(string inputString)
        {
            // A leading minus is optional. A lone zero is accepted; otherwise the first digit must
            // be 1 to 9, so leading zeros do not match.
            return Regex.IsMatch(inputString, @"^(?:0|-?[1-9][\d]*)$");
        }

        /// <summary>
        ///     Determines whether the specified input string is positive integer.
        /// </summary>
        /// <param name="inputString">The input string.</param>
        /// <returns>
        ///     <c>true</c> if the specified input string is positive integer; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsPositiveInt(string inputString)
        {
            return Regex.IsMatch(inputString, @"^[1-9][\d]*$");
        }

        /// <summary>
        ///     Determines whether the specified input string is double.
        /// </summary>
        /// <param name="inputString">The input string.</param>
        /// <returns>
        ///     <c>true</c> if the specified input string is double; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsDouble(string inputString)
        {
            // This accepts an optional sign with digits and an optional fraction, as in "+3", "3."
            // and "3.5". A bare fraction such as ".5" is also accepted, but not when it carries a
            // sign.
            return Regex.IsMatch(inputString, @"^(?:[-\+]?\d+(\.\d*)?|\.\d+)$");
        }

        /// <summary>
        ///     Determines whether the specified input string is positive double.
        /// </summary>
        /// <param name="inputString">The input string.</param>
        /// <returns>
        ///     <c>true</c> if the specified input string is positive double; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsPositiveDouble(string inputString)
        {
            // Only strings with a decimal point match, for example "2." or "0.5". Integers are
            // matched separately by IsPositiveInt.
            return Regex.IsMatch(inputString, @"^(?:[1-9]\d*\.\d*|0\.\d*[1-9]\d*)$");
        }

        /// <summary>
        ///     Sets the tolerance.
        /// </summary>
        /// <param name="tolerance">The tolerance.</param>
        public static void SetTolerance(double tolerance)
        {
            // The tolerance is static, so changing it affects every later IsZero call in the
            // process.
            _mTolerance = tolerance;
        }


        /// <summary>
        ///     Determines whether the specified input string is a degree in [0, 360).
        /// </summary>
        /// <param name="inputString">The input string.</param>
        /// <returns>
        ///     <c>true</c> if the specified input string is a degree; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsDegree(string inputString)
        {
            if (IsPositiveNumber(inputString) || Regex.IsMatch(inputString, @"^0(?:\.0*)?$"))
            {
                // Conversion is reached only for strings that passed the regex checks above, so it
                // sees digits with at most one point.
                double inputDouble = Convert.ToDouble(inputString, CultureInfo.InvariantCulture);

                return inputDouble >= 0 && inputDouble < 360;
            }
            return false;
        }

        /// <summary>
        ///     Determines whether the specified input double is zero.
        /// </summary>
        /// <param name="inputDouble">The input double.</param>
        /// <returns>
        ///     <c>true</c> if the specified input double is zero; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsZero(double inputDouble)
        {
            // The comparison is strict. With the default tolerance of 1e-5, 0.000009 counts as
            // zero but 0.00001 does not.
            return Math.Abs(inputDouble) < _mTolerance;
        }

        /// <summary>
        ///     Determines whether the specified input string is positive number.
        /// </summary>
        /// <param name="inputString">The input string.</param>
        /// <returns>
        ///     <c>true</c> if the specified input string is positive number; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsPositiveNumber(string inputString)
        {
            // The positive double check requires a decimal point, so plain integers are matched by
            // the second check.
            return IsPositiveDouble(inputString) || IsPositiveInt(inputString);
        }

        /// <summary>
        ///     Determines whether the specified input string contains only English letters.
        /// </summary>
        /// <param name="inputString">The input string.</param>
        /// <returns>
        ///     <c>true</c> if the specified input string contains only English letters; otherwise, <c>false</c>.
        /// </returns>
        public static bool OnlyEnglishLetters(string inputString)
        {
            // Only ASCII letters match. Accented letters, digits, spaces and the empty string all
            // fail.
            return Regex.IsMatch(inputString, @"^[A-Za-z]+$");
        }

        /// <summary>
        ///     Determines whether [is email] [the specified input string].
        ///     Validater of string to be an email.
        /// </summary>
        /// <param name="inputString">The input string.</param>
        /// <returns>
        ///     <c>true</c> if [is email] [the specified input string]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsEmail(string inputString)
        {
            return Regex.IsMatch(inputString, @"\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*");
        }
    }
}
