/*
 * Values with magnitude below 1E-10, such as -5E-11, become exactly 0.0; others pass unchanged.
 */
using System;

using GALDALOR.Sesam.Commons.ElementModel;

namespace BladedProjectFile
{
    public static class Helper
    {
        public static double GetDoubleInBladedFormat(double d)
        {
            if (Math.Abs(d) < 1E-10)
            {
                return 0.0;
            }

            return d;
        }
    }
}
