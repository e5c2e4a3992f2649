/*
 * Checks the bar code printer's setup dialog, the label commands it writes and the main window's
 * Accept. The printer's port is a socat pty whose output is copied to a file and read back with
 * Printed. Each test clears saved settings and builds a BarCodePrinter on Form1.BaseKey. The
 * dialog loads that same object by reference, so OK's changes show on it and, once saved, on a new
 * printer read from the settings. Dispose closes the printer's port before the device process is
 * killed.
 */
using System;
using System.Windows.Forms;
using Dual_Input_Virtual_DRO;
using Xunit;
using static DualInputVirtualDRO.Tests.TestProgram;

namespace DualInputVirtualDRO.Tests
{
    /// <summary>
    /// The printer setup dialog, its Test Print, and Accept on the main window.
    /// </summary>
    public class PrinterTests : IDisposable
    {
        /// <summary>
        /// true makes a printer port: what the program writes is copied into Port + ".txt" for
        /// Printed to read.
        /// </summary>
        readonly DevicePort PrinterDevice = new DevicePort(true);
        BarCodePrinter Printer;

        public PrinterTests()
        {
            ClearSavedData();
            // Built after the settings are cleared, so it starts from no saved printer settings.
            Printer = new BarCodePrinter(Form1.BaseKey);
        }

        public void Dispose()
        {
            Exception Ex;
            // Closes the port before the pty goes away; any exception is discarded.
            Printer.PortOpenStatus(false, out Ex);
            PrinterDevice.Dispose();
        }

        /// <summary>
        /// Opens the setup dialog on the printer, enables it on the device's port, and presses a
        /// button.
        /// </summary>
        void SetUp(string Button, bool UseBarcode)
        {
            using (BarcodePrinterConfig Config = new BarcodePrinterConfig())
            {
                // Fields are filled from Printer first; the values set below override what was
                // loaded.
                Config.LoadFormData(ref Printer);
                Config.Show();
                Find<CheckBox>(Config, "PrinterEnableCheckbox").Checked = true;
                Find<CheckBox>(Config, "UseBarcodeCheckbox").Checked = UseBarcode;
                Type(Config, "SerialPortListField", PrinterDevice.Port);
                // This becomes the X of the width line, seen as A25 in the labels.
                Type(Config, "WidthXPosField", "25");
                Click(Config, Button);
            }
        }

        [Fact]
        public void SetupOkSavesTheSettingsAndOpensTheChosenPort()
        {
            SetUp("OKBut", false);
            Printer.PrintLabel("1.000", 1, "", -1, "", "now", "Inches", 1);
            // Printed(1) waits until one label has ended with its P1 line.
            Assert.Contains("A25,10,0,4,1,1,N,\"Width: 1.000 In [OK]\"", PrinterDevice.Printed(1));

            BarCodePrinter Saved = new BarCodePrinter(Form1.BaseKey);
            Assert.True(Saved.PrinterEnabled);
            Assert.Equal(PrinterDevice.Port, Saved.PortName);
            Assert.Equal(25, Saved.WidthXPos);
        }

        [Fact]
        public void TestPrintSendsTheSampleLabelWithItsBarcode()
        {
            // Test Print sends a label by itself, with no PrintLabel call from the test.
            SetUp("TestPrintBut", true);
            string[] Label = PrinterDevice.Printed(1);
            Assert.Equal(7, Label.Length);
            Assert.Equal("N", Label[0]);
            Assert.Equal("A25,10,0,4,1,1,N,\"Width: 3.00 In [FAIL]\"", Label[1]);
            Assert.Equal("A10,40,0,4,1,1,N,\"Height: 6.00 In (FAIL)\"", Label[2]);
            Assert.Equal("A10,70,0,4,1,1,N,\"ID: Test Print\"", Label[3]);
            // This line is checked only by its prefix.
            Assert.StartsWith("A10,100,0,4,1,1,N,\"", Label[4]);
            // With Use Barcode on and a non-empty ID, a B line carries the ID.
            Assert.Equal("B10,130,0,1,2,1,60,N,\"Test Print\"", Label[5]);
            Assert.Equal("P1", Label[6]);
        }

        [Fact]
        public void LabelLeavesOffTheBarcodeForAnEmptyIdAndHeightForOneAxis()
        {
            SetUp("OKBut", true);
            Printer.PrintLabel("12.70", 0, "6.35", 1, "", "now", "MM", 1);
            // With an empty ID there is no B line even though Use Barcode is on, the ID line is
            // still printed, the fifth argument fills the A10,100 line, and no height line
            // appears.
            Assert.Equal(new[] { "N", "A25,10,0,4,1,1,N,\"Width: 12.70 MM [FAIL]\"", "A10,70,0,4,1,1,N,\"ID: \"",
                                 "A10,100,0,4,1,1,N,\"now\"", "P1" }, PrinterDevice.Printed(1));
        }

        [Fact]
        public void AcceptPrintsTheMeasurementJudgedAgainstTheSelectedPart()
        {
            // Set before the window starts, rather than through the dialog.
            Printer.PrinterEnabled = true;
            Printer.PortName = PrinterDevice.Port;
            using (DevicePort WidthDevice = new DevicePort(false))
            using (DevicePort HeightDevice = new DevicePort(false))
            using (Form1 Form = Start())
            {
                Connect(Form, WidthDevice, HeightDevice);
                // Width nominal 2 with limits 1.99 to 2.01; height nominal 1 with limits 0.99 to
                // 1.01.
                SavePart(Form, "W1", "Widget", "2", "1", "2.01", "1.01", "1.99", "0.99", "", "");

                WidthDevice.Send("2.01 IN\n");
                Assert.True(PumpUntil(() => Text(Form, "WidthReadout") == "2.0100"));
                Click(Form, "AcceptBut");
                // 2.01 sits on the upper limit and still passes. The line starts at X 10 because
                // no width position was set in this test.
                Assert.Contains("A10,10,0,4,1,1,N,\"Width: 2.0100 In [OK]\"", PrinterDevice.Printed(1));
                // Without a height reading the label has no height line.
                Assert.DoesNotContain("Height", String.Join("\n", PrinterDevice.Printed(1)));

                HeightDevice.Send("1.02 IN\n");
                Assert.True(PumpUntil(() => Text(Form, "HeightReadout") == "1.0200"));
                Click(Form, "AcceptBut");
                string[] Labels = PrinterDevice.Printed(2);
                // 1.02 is above the 1.01 limit. Height results are in parentheses where width uses
                // brackets.
                Assert.Contains("A10,40,0,4,1,1,N,\"Height: 1.0200 In (FAIL)\"", Labels);
                Assert.Contains("A10,70,0,4,1,1,N,\"ID: W1\"", Labels);
            }
        }
    }
}
