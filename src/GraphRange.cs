/*
 * Describes one band of a graph's value axis and tests values against it. SetRange stores the
 * bounds and a label style. IsWithinRange then decides whether a reading falls in the band, and
 * GetPointLabel turns the bounds into axis text in inches or raw units. The struct keeps no other
 * state, so a default instance has both bounds at zero.
 */
using System;
using System.Windows.Forms;


namespace Dual_Input_Virtual_DRO
{
    internal struct GraphRange
    {
        /// <summary>
        /// GetPointLabel compares its Units argument to this string; any other string shows the raw
        /// values.
        /// </summary>
        const string InchRegistryValue = "Inches";

        const int LOWER_LIMIT = 0;
        const int ZERO_LIMIT = 1;
        const int UPPER_LIMIT = 2;
        const int LOWER_RANGE = 3;
        const int UPPER_RANGE = 4;

        double Lower;
        double Upper;
        /// <summary>
        /// Holds one of the limit constants above and picks the label format.
        /// </summary>
        int LimitType;

        public bool IsWithinRange(double Value)
        {
            // The closed edge is the one farther from zero, so bands that share an edge never both
            // claim a value. For example, with -2 to -1, -2 is inside and -1 is not; with 1 to 2,
            // 1 is outside and 2 is inside. Math.Sign of zero is 0, so a zero bound falls to the
            // last branch.
            if ((Math.Sign(Lower) == -1) && (Math.Sign(Upper) == -1))
            {
                if ((Value >= Lower) && (Value < Upper))
                {
                    return (true);
                }
                return (false);
            }
            else if ((Math.Sign(Lower) == -1) && (Math.Sign(Upper) == 1))
            {
                if ((Value >= Lower) && (Value <= Upper))
                {
                    return (true);
                }
                return (false);
            }
            else
            {
                if ((Value > Lower) && (Value <= Upper))
                {
                    return (true);
                }
                return (false);
            }
        }

        /// <summary>
        /// The upper bound comes first in the argument list.
        /// </summary>
        public void SetRange(double Up, double Lo, int Type)
        {
            Upper = Up;
            Lower = Lo;
            LimitType = Type;
        }

        public string GetPointLabel(string Units)
        {
            double DisplayLower;
            double DisplayUpper;

            if (Units == InchRegistryValue)
            {
                // Dividing by 25.4 converts millimetres to inches, so 25.4 shows as 1.000.
                DisplayLower = Lower / 25.4;
                DisplayUpper = Upper / 25.4;
            }
            else
            {
                DisplayLower = Lower;
                DisplayUpper = Upper;
            }

            if (Units == InchRegistryValue)
            {
                if (LimitType == ZERO_LIMIT)
                {
                    // Puts the upper bound on a line above the lower bound.
                    return string.Format("{0:F3}\n{1:F3}", DisplayUpper, DisplayLower);
                }
                else if (LimitType == UPPER_LIMIT)
                {
                    return string.Format(">{0:F3}", DisplayLower);
                }
                else if (LimitType == LOWER_LIMIT)
                {
                    return string.Format("<{0:F3}", DisplayUpper);
                }
                else if (LimitType == UPPER_RANGE)
                {
                    return string.Format(">{0:F3}", DisplayLower);
                }
                else
                {
                    // Used for LOWER_RANGE and any unrecognised type.
                    return string.Format("<{0:F3}", DisplayUpper);
                }
            }
            else
            {
                if (LimitType == ZERO_LIMIT)
                {
                    // Raw values use two decimals where inches use three.
                    return string.Format("{0:F2}\n{1:F2}", DisplayUpper, DisplayLower);
                }
                else if (LimitType == UPPER_LIMIT)
                {
                    return string.Format(">{0:F2}", DisplayLower);
                }
                else if (LimitType == LOWER_LIMIT)
                {
                    return string.Format("<{0:F2}", DisplayUpper);
                }
                else if (LimitType == UPPER_RANGE)
                {
                    return string.Format(">{0:F2}", DisplayLower);
                }
                else
                {
                    return string.Format("<{0:F2}", DisplayUpper);
                }
            }
        }
    }
}
