/*
 * Converts measurements between stored millimeter values and formatted strings. The string
 * overload parses a millimeter value, divides it by 25.4 when Units is "Inches", then hands it to
 * the double overload, which picks a decimal count from Units and Precision.
 * ConvertStingMeasurementToMillimeters goes the other way and multiplies inch input by 25.4.
 */
using System;

namespace Dual_Input_Virtual_DRO
{
    class ConvertMeasurement
    {
        /// <summary>
        /// Each formatting path assigns this shared field before returning it.
        /// </summary>
        private static string MeasurementStr;
        private const string InchRegistryValue = "Inches";
        private const string MMRegistryValue = "MM";

        /// <summary>
        /// Inches keep 4, 3 or 2 decimals and use 1 for any other Precision, so 5 gives 1. MM keeps
        /// at most 2, so 1.23456 in MM at Precision 4 gives "1.23". Units that match neither
        /// constant return "Invalid Units".
        /// </summary>
        public static string ConvertMeasurementValue(double Measurement, string Units, int Precision)
        {
            if (Units == InchRegistryValue)
            {
                if (Precision == 4)
                {
                    MeasurementStr = String.Format("{0:F4}", Measurement);
                }
                else if (Precision == 3)
                {
                    MeasurementStr = String.Format("{0:F3}", Measurement);
                }
                else if (Precision == 2)
                {
                    MeasurementStr = String.Format("{0:F2}", Measurement);
                }
                else
                {
                    MeasurementStr = String.Format("{0:F1}", Measurement);
                }
                return MeasurementStr;
            }

            if (Units == MMRegistryValue)
            {
                if (Precision >=2)
                {
                    MeasurementStr = string.Format("{0:F2}", Measurement);
                }
                else
                {
                    MeasurementStr = String.Format("{0:F1}", Measurement);
                }
                return MeasurementStr;
            }

            return "Invalid Units";
        }

        public static string ConvertMeasurementValue(string Measurement, string Units, int Precision)
        {
            // Parsing follows the current culture and throws on text that is not a number.
            double MeasurementAsDouble = Convert.ToDouble(Measurement);
            if (Units == InchRegistryValue)
            {
                // Measurements are saved in MM
                MeasurementAsDouble = MeasurementAsDouble / 25.4;
            }
            // For example, "25.4" in Inches at Precision 3 becomes 1.0 and then "1.000".
            return ConvertMeasurementValue(MeasurementAsDouble, Units, Precision);
        }

        public static string ConvertStingMeasurementToMillimeters(string Measurement, string Units)
        {
            double MeasurementAsDouble = Convert.ToDouble(Measurement);
            if (Units == InchRegistryValue)
            {
                // Measurements are saved in MM
                MeasurementAsDouble = MeasurementAsDouble * 25.4;
            }
            // For example, "1" in Inches returns "25.4". Units other than Inches pass the number
            // through unchanged.
            return MeasurementAsDouble.ToString();
        }


    }
}
