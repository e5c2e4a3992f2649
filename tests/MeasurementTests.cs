/*
 * Checks unit conversion and the axis arithmetic directly, without a window. A raw reading is
 * turned into millimetres, scaled, given a direction and offset by the datum, then formatted for
 * the chosen units and precision. The VirtualAxis tests clear saved settings first, so an axis
 * built on Form1.BaseKey reads none left from earlier tests. The ConvertMeasurement tests call
 * static methods and need no setup.
 */
using System;
using Dual_Input_Virtual_DRO;
using Xunit;

namespace DualInputVirtualDRO.Tests
{
    public class VirtualAxisTests
    {
        public VirtualAxisTests()
        {
            // xUnit builds a new instance for every test, so the registry key and parts database
            // are wiped before each one.
            TestProgram.ClearSavedData();
        }

        [Fact]
        public void ReadingsOtherThanMMAreTakenAsInches()
        {
            VirtualAxis Axis = new VirtualAxis(Form1.BaseKey);
            Axis.SetRawPosition(1.5, false, "IN");
            // 1.5 in × 25.4 = 38.1 mm, compared to nine decimal places.
            Assert.Equal(38.1, Axis.GetNativePosition(), 9);
            Axis.SetRawPosition(1.5, false, "MM");
            Assert.Equal(1.5, Axis.GetNativePosition(), 9);
        }

        [Fact]
        public void ZeroChoosesTheOffsetThatMakesTheScaledReadingThePreset()
        {
            VirtualAxis Axis = new VirtualAxis(Form1.BaseKey);
            Axis.ScaleFactor = "2";
            Axis.SetDatumPreset("5", "MM");
            // These readings pass no units, and the expected figures are in millimetres.
            Axis.SetRawPosition(10, false);
            Axis.ApplyDatumPreset();
            // Zero picks the offset so that 10 × 2 + offset = 5, which makes the offset −15.
            Assert.Equal(5, Axis.GetNativePosition(), 9);
            Axis.SetRawPosition(12, false);
            // The offset stays fixed: 12 × 2 − 15 = 9.
            Assert.Equal(9, Axis.GetNativePosition(), 9);

            Axis.SetEncoderDir("1");
            Axis.SetRawPosition(12, false);
            // Direction 1 negates only the scaled reading, not the offset: −24 − 15 = −39.
            Assert.Equal(-39, Axis.GetNativePosition(), 9);
            Axis.SetRawPosition(12, true);
            // The raw flag bypasses scale, direction and offset.
            Assert.Equal(12, Axis.GetNativePosition(), 9);
        }

        [Fact]
        public void ScaleFactorIsUnsignedAndRoundedAndDirectionIsClamped()
        {
            VirtualAxis Axis = new VirtualAxis(Form1.BaseKey);
            Axis.ScaleFactor = "-1.234567";
            // The sign is dropped and the value is rounded to five decimals.
            Assert.Equal("1.23457", Axis.ScaleFactor);
            Axis.SetEncoderDir("5");
            // Direction is held to 0 or 1: 5 becomes 1 and −3 becomes 0.
            Assert.Equal("1", Axis.GetEncoderDirStr());
            Axis.SetEncoderDir("-3");
            Assert.Equal("0", Axis.GetEncoderDirStr());
        }

        [Fact]
        public void PositionIsBlankUntilTheFirstReadingThenFollowsUnitsAndPrecision()
        {
            VirtualAxis Axis = new VirtualAxis(Form1.BaseKey);
            Assert.False(Axis.IsPositionValid());
            // With no reading yet, the position is blank in any units.
            Assert.Equal("", Axis.GetPositionString("Inches", 4));

            Axis.SetRawPosition(25.4, false, "MM");
            Assert.True(Axis.IsPositionValid());
            Assert.Equal("1.000", Axis.GetPositionString("Inches", 3));
            // Inches at precision 0 still keep one decimal.
            Assert.Equal("1.0", Axis.GetPositionString("Inches", 0));
            // Millimetres show fewer decimals than the precision asked for: 4 gives two and 1
            // gives one.
            Assert.Equal("25.40", Axis.GetPositionString("MM", 4));
            Assert.Equal("25.4", Axis.GetPositionString("MM", 1));
            // Units are matched case-sensitively, so "in" is not "Inches".
            Assert.Equal("Invalid Units", Axis.GetPositionString("in", 4));

            Axis.SetDatumPreset("2", "Inches");
            Assert.Equal("2.00 IN", Axis.GetDatumPresetStr("Inches", 2));
            // For the datum string, unknown units fall back to millimetres (2 in = 50.80 MM)
            // rather than "Invalid Units".
            Assert.Equal("50.80 MM", Axis.GetDatumPresetStr("in", 3));
        }
    }

    public class ConvertMeasurementTests
    {
        [Fact]
        public void StoredMillimetresShowInTheChosenUnitsAndPrecision()
        {
            Assert.Equal("2.000", ConvertMeasurement.ConvertMeasurementValue("50.8", "Inches", 3));
            Assert.Equal("2.0", ConvertMeasurement.ConvertMeasurementValue("50.8", "Inches", 0));
            Assert.Equal("50.80", ConvertMeasurement.ConvertMeasurementValue("50.8", "MM", 4));
            Assert.Equal("50.8", ConvertMeasurement.ConvertMeasurementValue("50.8", "MM", 1));
            // Lowercase "mm" is not a recognised unit here either.
            Assert.Equal("Invalid Units", ConvertMeasurement.ConvertMeasurementValue("50.8", "mm", 2));
        }

        [Fact]
        public void EntriesAreStoredInMillimetres()
        {
            Assert.Equal("50.8", ConvertMeasurement.ConvertStingMeasurementToMillimeters("2", "Inches"));
            Assert.Equal("12.5", ConvertMeasurement.ConvertStingMeasurementToMillimeters("12.5", "MM"));
            // A non-numeric entry throws FormatException out of the call.
            Assert.Throws<FormatException>(() => ConvertMeasurement.ConvertStingMeasurementToMillimeters("abc", "MM"));
        }
    }
}
