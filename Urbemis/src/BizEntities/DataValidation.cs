/*
 * Rounds and percent-scales float and double values by passing them through decimal, so the
 * rounding and the multiply or divide by 100 happen in decimal arithmetic before converting back.
 * The Check and myRound methods catch any conversion failure and return a fallback (previousAmt,
 * or the input itself). The Percent methods have no catch, so a NaN, infinite or
 * out-of-decimal-range input throws from Convert.ToDecimal.
 */
using System;

namespace Urbemis.BizEntities
{
    public static class DataValidation
    {
        /// <summary>
        /// Rounds through decimal to the given number of decimal places (banker's rounding by default). If
        /// the conversion fails, as with NaN, infinity or out-of-range values, previousAmt is
        /// returned.
        /// </summary>
        public static float CheckSingle(float amtToCheck, float previousAmt, int decimals)
        {
            float ret;

            // A decimals value outside 0 to 28 makes Math.Round throw, and that also ends in the
            // previousAmt fallback.
            try
            {
                ret = Convert.ToSingle(Math.Round(Convert.ToDecimal(amtToCheck), decimals));
            }
            catch
            {
                ret = previousAmt;
            }
            return ret;
        }

        /// <summary>
        /// Double twin of CheckSingle: the same decimal round trip and the same fallback to
        /// previousAmt on any exception.
        /// </summary>
        public static double CheckDouble(double amtToCheck, double previousAmt, int decimals)
        {
            double ret;

            try
            {
                ret = Convert.ToDouble(Math.Round(Convert.ToDecimal(amtToCheck), decimals));
            }
            catch
            {
                ret = previousAmt;
            }
            return ret;
        }
        /// <summary>
        /// Unlike CheckDouble, the fallback is the unrounded input, so a NaN or infinity comes back
        /// unchanged.
        /// </summary>
        public static double myRound(double amtToRound, int decimals)
        {
            double ret = amtToRound;

            try
            {
                ret = Convert.ToDouble(Math.Round(Convert.ToDecimal(amtToRound), decimals));
            }
            catch
            {
                ret = amtToRound;
            }
            return ret;
        }
        public static float myRound(float amtToRound, int decimals)
        {
            float ret = amtToRound;

            try
            {
                ret = Convert.ToSingle(Math.Round(Convert.ToDecimal(amtToRound), decimals));
            }
            catch
            {
                ret = amtToRound;
            }
            return ret;
        }

        /// <summary>
        /// Convert.ToDecimal rounds a double to 15 significant digits, so 0.15 becomes exactly 15
        /// rather than a value off in the last bits.
        /// </summary>
        public static double PercentDoubleDisplay(double value)
        {
            decimal decValue = Convert.ToDecimal(value) * 100;
            return Convert.ToDouble(decValue);
        }
        public static float PercentSingleDisplay(float value)
        {
            decimal decValue = Convert.ToDecimal(value) * 100;
            return Convert.ToSingle(decValue);
        }
        /// <summary>
        /// Inverse of PercentDoubleDisplay: 15 becomes 0.15.
        /// </summary>
        public static double PercentDoubleInternal(double value)
        {
            decimal decValue = Convert.ToDecimal(value) / 100;
            return Convert.ToDouble(decValue);
        }
        public static float PercentSingleInternal(float value)
        {
            decimal decValue = Convert.ToDecimal(value) / 100;
            return Convert.ToSingle(decValue);
        }
    }//end of DataValidation
}
