/*
 * Drives the main window's width and height axes through socat pty pairs, sending readings as text
 * and waiting with PumpUntil because the readouts only change as the window's message loop runs.
 * Settings typed into an axis's fields take effect on its Apply button. Several tests close the
 * window and start another to check that settings came back from storage. The devices live for the
 * whole test, so a restarted window that is never connected by hand still receives readings
 * through the saved ports.
 */
using System;
using Dual_Input_Virtual_DRO;
using Microsoft.Win32;
using Xunit;
using static DualInputVirtualDRO.Tests.TestProgram;

namespace DualInputVirtualDRO.Tests
{
    /// <summary>
    /// The main window's two axes, their inputs and settings.
    /// </summary>
    public class ReadoutTests : IDisposable
    {
        /// <summary>
        /// Field initializers create the pty pairs before the constructor clears settings; xUnit
        /// disposes them after each test.
        /// </summary>
        readonly DevicePort WidthDevice = new DevicePort(false);
        readonly DevicePort HeightDevice = new DevicePort(false);

        public ReadoutTests()
        {
            ClearSavedData();
        }

        public void Dispose()
        {
            WidthDevice.Dispose();
            HeightDevice.Dispose();
        }

        Form1 StartConnected()
        {
            Form1 Form = Start();
            Connect(Form, WidthDevice, HeightDevice);
            return Form;
        }

        [Fact]
        public void StartCreatesWidthThenHeightAxisThePrinterAndSeededSettings()
        {
            // Seeded before the window starts. Axis 0 is width, so width shows 3 and height keeps
            // the default of 1.
            Registry.CurrentUser.CreateSubKey(Form1.BaseKey + "\\Axis 0").SetValue("Scaling Factor", "3");
            using (Form1 Form = Start())
            {
                RegistryKey Key = Registry.CurrentUser.OpenSubKey(Form1.BaseKey);
                Assert.Equal("Inches", Key.GetValue("Units"));
                // The window writes Inches and 4 as starting settings, with Precision stored as a
                // number.
                Assert.Equal(4, Key.GetValue("Precision"));
                Assert.Equal("3.00000", Text(Form, "WidthScaleFactorField"));
                Assert.Equal("1.00000", Text(Form, "HeightScaleFactorField"));
                Assert.NotNull(Key.OpenSubKey("Bar Code Printer"));
                Assert.Equal("", Text(Form, "WidthReadout"));
                // Before any reading the readout is blank while the datum label already shows 0.
                Assert.Equal("0.0000 IN", Text(Form, "WidthDatumLabel"));
            }
        }

        [Fact]
        public void ReadingsOnBothInputsShowAsPositionsAndRawShowsThemUnadjusted()
        {
            using (Form1 Form = StartConnected())
            {
                WidthDevice.Send("1.2500 IN\n");
                HeightDevice.Send("31.7");
                // The two writes join into "31.750 MM\r\n". The reading is 31.75 mm = 1.25 in, so
                // a line is taken only when its end arrives, and CR LF is accepted.
                HeightDevice.Send("50 MM\r\n");
                Assert.True(PumpUntil(() => Text(Form, "WidthReadout") == "1.2500" && Text(Form, "HeightReadout") == "1.2500"));

                Type(Form, "WidthScaleFactorField", "2");
                Click(Form, "WidthApplyBut");
                Find<System.Windows.Forms.CheckBox>(Form, "RawCheckbox").Checked = true;
                WidthDevice.Send("1 IN\n");
                // Scale 2 was applied but Raw is checked, so 1 in shows unadjusted.
                Assert.True(PumpUntil(() => Text(Form, "WidthReadout") == "1.0000"));
            }
        }

        [Fact]
        public void UnitsAndPrecisionChangeEveryFigureAndAreKept()
        {
            using (Form1 Form = StartConnected())
            {
                Type(Form, "WidthDatumPresetField", "1");
                Click(Form, "WidthApplyBut");
                WidthDevice.Send("2 IN\n");
                // Applying a preset of 1 does not shift the reading; only Zero does that.
                Assert.True(PumpUntil(() => Text(Form, "WidthReadout") == "2.0000"));

                Find<System.Windows.Forms.ComboBox>(Form, "UnitsBox").SelectedItem = "MM";
                Find<System.Windows.Forms.ComboBox>(Form, "PrecisionBox").SelectedItem = "1";
                Assert.Equal("50.8", Text(Form, "WidthReadout"));
                // 2 in = 50.8 mm at precision 1, and the 1 in datum becomes 25.4 MM.
                Assert.Equal("25.4 MM", Text(Form, "WidthDatumLabel"));
            }
            using (Form1 Form = Start())
            {
                Assert.Equal("MM", Find<System.Windows.Forms.ComboBox>(Form, "UnitsBox").SelectedItem);
                Assert.Equal("1", Find<System.Windows.Forms.ComboBox>(Form, "PrecisionBox").SelectedItem);
                // The port typed on connect is kept along with units and precision.
                Assert.Equal(WidthDevice.Port, Text(Form, "WidthPortBox"));
            }
        }

        [Fact]
        public void ZeroSetsTheAxisToItsDatumPresetAndTheDatumIsKept()
        {
            using (Form1 Form = StartConnected())
            {
                HeightDevice.Send("0.5 IN\n");
                Assert.True(PumpUntil(() => Text(Form, "HeightReadout") == "0.5000"));
                Type(Form, "HeightDatumPresetField", "2");
                Click(Form, "HeightApplyBut");
                Click(Form, "HeightZeroBut");
                // Zero sets the offset to 2 − 0.5 = 1.5 in.
                Assert.Equal("2.0000", Text(Form, "HeightReadout"));
                Assert.Equal("2.0000 IN", Text(Form, "HeightDatumLabel"));
            }
            using (Form1 Form = Start())
            {
                Assert.Equal("2.0000 IN", Text(Form, "HeightDatumLabel"));
                HeightDevice.Send("1.5 IN\n");
                // After the restart the kept offset gives 1.5 + 1.5 = 3.0000 for a 1.5 in reading.
                Assert.True(PumpUntil(() => Text(Form, "HeightReadout") == "3.0000"));
            }
        }

        [Fact]
        public void ScaleFactorAndEncoderDirectionApplyToReadingsAndAreKept()
        {
            using (Form1 Form = StartConnected())
            {
                Type(Form, "WidthScaleFactorField", "2");
                Type(Form, "WidthEncoderDirField", "1");
                Click(Form, "WidthApplyBut");
                WidthDevice.Send("1 IN\n");
                // Never zeroed, so there is no offset: 1 in × 2, reversed, gives −2.
                Assert.True(PumpUntil(() => Text(Form, "WidthReadout") == "-2.0000"));
            }
            using (Form1 Form = Start())
            {
                // The scale factor comes back shown with five decimals.
                Assert.Equal("2.00000", Text(Form, "WidthScaleFactorField"));
                Assert.Equal("1", Text(Form, "WidthEncoderDirField"));
                // Height's direction was never applied, so it stays 0.
                Assert.Equal("0", Text(Form, "HeightEncoderDirField"));
            }
        }
    }
}
