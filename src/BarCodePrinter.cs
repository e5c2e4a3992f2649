/*
 * Keeps label layout and printer options for a serial label printer in the current user's
 * registry, and prints one measurement label per call as a series of text commands, each ended by
 * a line feed. The BaseKey constructor opens or creates the registry subkey. For each setting it
 * writes the field default if the value is missing and otherwise loads the stored one. Every
 * property setter then updates its field and writes it back at once. The caller opens the port
 * through PortOpenStatus and then calls PrintLabel, which sends a start command, text fields for
 * width, optional height, ID and time, an optional barcode and a final print command.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using System.IO.Ports;

namespace Dual_Input_Virtual_DRO
{
    public class BarCodePrinter
    {
        //Barcode printer voids and fields
        const string BarcodeType = "1";
        const int BarcodeNarrowWidth = 2;
        const int BarcodeWideWidth = 1;
        /// <summary>
        /// Configured port name; empty means no port has been chosen, which makes PortName read as
        /// empty and makes PortOpenStatus refuse to open.
        /// </summary>
        string PortNameStr = "";

        /// <summary>
        /// Name of the subkey created under the BaseKey passed to the constructor, so all settings
        /// live at CurrentUser\BaseKey\Bar Code Printer.
        /// </summary>
        const string PrinterSubkeyRegistryName = "Bar Code Printer";

        /// <summary>
        /// Registry value names, one per setting; the constructor reads each one and the matching
        /// property setter writes it.
        /// </summary>
        const string XDimXPosRegistryName = "X Dim X Pos";
        const string XDimYPosRegistryName = "X Dim Y Pos";

        const string YDimXPosRegistryName = "Y Dim X Pos";
        const string YDimYPosRegistryName = "Y Dim Y Pos";

        const string IDXPosRegistryName = "ID X Pos";
        const string IDYPosRegistryName = "ID Y Pos";

        const string TimeDateXPosRegistryName = "Time X Pos";
        const string TimeDateYPosRegistryName = "Time Y Pos";

        const string BarcodeXPosRegistryName = "Barcode X Pos";
        const string BarcodeYPosRegistryName = "Barcode Y Pos";
        const string BarcodeHeightRegistryName = "Barcode Height";
        
        const string PrintBarcodeRegistryName = "Print Barcode";
        const string HumanReadableRegistryName = "Human Readable Barcode";

        const string UseBarcodePrinterRegistryName = "Use Barcode Printer";

        /// <summary>
        /// Stored as a string; an empty string means no port has been chosen.
        /// </summary>
        const string BarCodePrinterPortRegistryName = "Barcode Printer Port";

        SerialPort PrinterPort;
        /// <summary>
        /// Defaults used until the constructor finds stored values: every label field starts at X
        /// 10 and sits 30 below the one before, from the width line at Y 10 down to the barcode at
        /// Y 130.
        /// </summary>
        int XDimXPos = 10;
        int XDimYPos = 10;

        int YDimXPos = 10;
        int YDimYPos = 40;

        int IDXPos = 10;
        int IDYPos = 70;

        int TimeStampXPos = 10;
        int TimeStampYPos = 100;

        int BarcodeXPos = 10;
        int BarcodeYPos = 130;


        string Readable = "N";   // N = not readable, B = readable

        /// <summary>
        /// Bar height passed to the barcode command; the setter keeps it in the range 10 to 80.
        /// </summary>
        int BarcodeHeight = 60;

        /// <summary>
        /// Enabled gates all of PrintLabel, while PrintBarCode only gates the barcode line; both
        /// are written to the registry as the text that bool.ToString produces.
        /// </summary>
        bool Enabled = false;
        bool PrintBarCode = false;

        /// <summary>
        /// Handle to the settings subkey, set only by the BaseKey constructor; every setter writes
        /// through it, so setters need an instance built with that constructor.
        /// </summary>
        Microsoft.Win32.RegistryKey regKey;
 
        /// <summary>
        /// Reading returns empty while no name is configured, otherwise the serial port's name.
        /// Setting a non-empty name changes both. Setting empty keeps the current port name in
        /// memory but stores empty in the registry, so the next construction starts with no port.
        /// </summary>
        public string PortName
        {
            get
            {
                if (PortNameStr == "") return "";
                
                return PrinterPort.PortName;
            }
            set
            {
                if (value != "")
                {
                    PrinterPort.PortName = value;
                    PortNameStr = value;
                }

                regKey.SetValue(BarCodePrinterPortRegistryName, value);
            }
        }

        /// <summary>
        /// Position of the width line; like the other position properties, its setter accepts any
        /// int with no range check and writes it straight to the registry as an integer value.
        /// </summary>
        public int WidthXPos
        {
            get
            {
                return XDimXPos;
            }
            set
            {
                    XDimXPos = value;
                    regKey.SetValue(XDimXPosRegistryName, XDimXPos);
            }
        }


        public int WidthYPos
        {
            get
            {
                return XDimYPos;
            }
            set
            {
                XDimYPos = value;
                regKey.SetValue(XDimYPosRegistryName, XDimYPos);
            }
        }
        
        public int HeightXPos
        {
            get
            {
                return YDimXPos;
            }
            set
            {
                YDimXPos = value;
                regKey.SetValue(YDimXPosRegistryName, YDimXPos);
            }
        }


        public int HeightYPos
        {
            get
            {
                return YDimYPos;
            }
            set
            {
                YDimYPos = value;
                regKey.SetValue(YDimYPosRegistryName, YDimYPos);
            }
        }

        public int PartIDXPos
        {
            get
            {
                return IDXPos;
            }
            set
            {
                    IDXPos = value;
                    regKey.SetValue(IDXPosRegistryName, IDXPos);
            }
        }

        public int PartIDYPos
        {
            get
            {
                return IDYPos;
            }
            set
            {
                IDYPos = value;
                regKey.SetValue(IDYPosRegistryName, IDYPos);
            }
        }

        public int TimeXPos
        {
            get
            {
                return TimeStampXPos;
            }
            set
            {
                TimeStampXPos = value;
                regKey.SetValue(TimeDateXPosRegistryName, TimeStampXPos);
            }
        }

        public int TimeYPos
        {
            get
            {
                return TimeStampYPos;
            }
            set
            {
                TimeStampYPos = value;
                regKey.SetValue(TimeDateYPosRegistryName, TimeStampYPos);
            }
        }


        public int BarCodeXPos
        {
            get
            {
                return BarcodeXPos;
            }
            set
            {
                BarcodeXPos = value;
                regKey.SetValue(BarcodeXPosRegistryName, BarcodeXPos);
            }
        }

        public int BarCodeYPos
        {
            get
            {
                return BarcodeYPos;
            }
            set
            {
                BarcodeYPos = value;
                regKey.SetValue(BarcodeYPosRegistryName, BarcodeYPos);
            }
        }

        /// <summary>
        /// Values from 10 to 80 are kept and anything else becomes 10, so 90 and 5 both store 10.
        /// The setter writes the checked value, while the constructor loads a stored height without
        /// this check.
        /// </summary>
        public int BarCodeHeight
        {
            get
            {
                return BarcodeHeight;
            }
            set
            {
                if (value >= 10 && value <= 80)
                {
                    BarcodeHeight = value;
                }
                else
                {
                    BarcodeHeight = 10;
                }
                regKey.SetValue(BarcodeHeightRegistryName, BarcodeHeight);

            }
        }

        /// <summary>
        /// Maps the one-letter flag used in the barcode command: B reads as true and anything else
        /// as false; the setter only ever writes B or N.
        /// </summary>
        public Boolean BarcodeHumanReadable
        {
            get
            {
                    if (Readable == "B") return true;
                    return false;
            }
            set
            {           
                if (value)
                    {
                        Readable = "B";
                    }
                    else
                    {                   
                        Readable = "N";
                    }

                regKey.SetValue(HumanReadableRegistryName,Readable);


            }
        }


        /// <summary>
        /// Master switch; while it is false PrintLabel sends nothing to the port.
        /// </summary>
        public Boolean PrinterEnabled
        {
            get
            {
                    return Enabled;
            }
            set
            {
                    Enabled = value;

                regKey.SetValue(UseBarcodePrinterRegistryName, Enabled);




            }
        }
        /// <summary>
        /// Controls only the barcode line of a label; the text fields print either way.
        /// </summary>
        public Boolean UseBarCode
        {
            get
            {
                    return PrintBarCode;
            }
            set
            {
                
                    PrintBarCode = value;


                 regKey.SetValue(PrintBarcodeRegistryName, PrintBarCode);
 
            }
        }

        /// <summary>
        /// Leaves the port and registry key unset; only the BaseKey constructor prepares them.
        /// </summary>
        public BarCodePrinter()
        {
        }

        /// <summary>
        /// Sets up a 9600 baud, 8 data bit, one stop bit serial port without opening it, then loads
        /// every setting from the registry or seeds the registry with the defaults.
        /// </summary>
        public BarCodePrinter(string BaseKey)
        {
           
            PrinterPort = new SerialPort();
            PrinterPort.BaudRate = 9600;
            PrinterPort.DataBits = 8;
            PrinterPort.StopBits = StopBits.One;
            

            string ProductRegistrySubkey;

            ProductRegistrySubkey = string.Format("{0}\\{1}", BaseKey, PrinterSubkeyRegistryName);

            regKey = Registry.CurrentUser;
            // CreateSubKey opens the subkey if it exists and creates it otherwise, so the first
            // run and later runs take the same path.
            regKey = regKey.CreateSubKey(ProductRegistrySubkey);

 
            // For each integer setting, a missing value is seeded with the field default so later
            // runs find it. A present value is cast to int, which expects it to have been stored
            // as an integer.
            if (regKey.GetValue(XDimXPosRegistryName) == null)
            {
                regKey.SetValue(XDimXPosRegistryName, XDimXPos);
            }
            else
            {
                XDimXPos = (int)regKey.GetValue(XDimXPosRegistryName);
            }

            if (regKey.GetValue(XDimYPosRegistryName) == null)
            {
                regKey.SetValue(XDimYPosRegistryName, XDimYPos);
            }
            else
            {
                XDimYPos = (int)regKey.GetValue(XDimYPosRegistryName);
            }



            if (regKey.GetValue(YDimXPosRegistryName) == null)
            {
                regKey.SetValue(YDimXPosRegistryName, YDimXPos);
            }
            else
            {
                YDimXPos = (int)regKey.GetValue(YDimXPosRegistryName);
            }

            if (regKey.GetValue(YDimYPosRegistryName) == null)
            {
                regKey.SetValue(YDimYPosRegistryName, YDimYPos);
            }
            else
            {
                YDimYPos = (int)regKey.GetValue(YDimYPosRegistryName);
            }

            if (regKey.GetValue(IDXPosRegistryName) == null)
            {
                regKey.SetValue(IDXPosRegistryName, IDXPos);
            }
            else
            {
                IDXPos = (int)regKey.GetValue(IDXPosRegistryName);
            }

            if (regKey.GetValue(IDYPosRegistryName) == null)
            {
                regKey.SetValue(IDYPosRegistryName, IDYPos);
            }
            else
            {
                IDYPos = (int)regKey.GetValue(IDYPosRegistryName);
            }

            if (regKey.GetValue(TimeDateXPosRegistryName) == null)
            {
                regKey.SetValue(TimeDateXPosRegistryName, TimeStampXPos);
            }
            else
            {
                TimeStampXPos = (int)regKey.GetValue(TimeDateXPosRegistryName);
            }


            if (regKey.GetValue(TimeDateYPosRegistryName) == null)
            {
                regKey.SetValue(TimeDateYPosRegistryName, TimeStampYPos);
            }
            else
            {
                TimeStampYPos = (int)regKey.GetValue(TimeDateYPosRegistryName);
            }



            if (regKey.GetValue(BarcodeXPosRegistryName) == null)
            {
                regKey.SetValue(BarcodeXPosRegistryName, BarcodeXPos);
            }
            else
            {
                BarcodeXPos = (int)regKey.GetValue(BarcodeXPosRegistryName);
            }


            if (regKey.GetValue(BarcodeYPosRegistryName) == null)
            {
                regKey.SetValue(BarcodeYPosRegistryName, BarcodeYPos);
            }
            else
            {
                BarcodeYPos = (int)regKey.GetValue(BarcodeYPosRegistryName);
            }

            if (regKey.GetValue(BarcodeHeightRegistryName) == null)
            {
                regKey.SetValue(BarcodeHeightRegistryName, BarcodeHeight);
            }
            else
            {
                BarcodeHeight = (int)regKey.GetValue(BarcodeHeightRegistryName);
            }

            // The port name and readability flag are strings, so they are read with a string cast,
            // and null means the value is missing.
            string PortPara;

            PortPara = (string)regKey.GetValue(BarCodePrinterPortRegistryName);
            if (PortPara == null)
            {
                regKey.SetValue(BarCodePrinterPortRegistryName,PortNameStr);
            }
            else
            {
                PortNameStr = PortPara;
                // Only a non-empty name is given to the serial port, because SerialPort rejects an
                // empty PortName. A stored empty name simply stays as no port.
                if (PortNameStr != "")
                {
                    PrinterPort.PortName = PortPara;
                }
                    
            }

            PortPara = (string)regKey.GetValue(HumanReadableRegistryName);
            if (PortPara == null)
            {
                regKey.SetValue(HumanReadableRegistryName, "N");
            }
            else
            {
                Readable = PortPara;
                // Any stored flag other than N or B falls back to N in memory; the registry keeps
                // the stored text until the setter rewrites it.
                if((Readable != "N") && (Readable != "B"))
                {
                    Readable = "N";
                }
            }

            if (regKey.GetValue(PrintBarcodeRegistryName) == null)
            {
                regKey.SetValue(PrintBarcodeRegistryName, PrintBarCode);
            }
            else
            {
                // The boolean settings were written as text, which Convert.ToBoolean parses back
                // from True or False.
                PrintBarCode = Convert.ToBoolean(regKey.GetValue(PrintBarcodeRegistryName));
            }



            if (regKey.GetValue(UseBarcodePrinterRegistryName) == null)
            {
                regKey.SetValue(UseBarcodePrinterRegistryName, Enabled);
            }
            else
            {
                Enabled = Convert.ToBoolean(regKey.GetValue(UseBarcodePrinterRegistryName));
            }

        }




        /// <summary>
        /// Lists the port names the system reports right now, for the caller to offer as choices;
        /// it does not touch the printer port.
        /// </summary>
        public void GetValidCommPorts(out string[] AvailablePortNames)
        {
             AvailablePortNames = SerialPort.GetPortNames();
        }

        /// <summary>
        /// Opens the port when Status is true and closes it when false. Returns 1 on success,
        /// including when the port is already open. Returns -1 without touching the port when asked
        /// to open with no port name set. Returns 0 when opening or closing throws, with the
        /// exception in Ex; Ex is null for the other two results.
        /// </summary>
        public int PortOpenStatus(Boolean Status, out Exception Ex)
        {
                try
                {
                    if (Status)
                    {
                        if (PortNameStr != "")
                        {
                            if (!PrinterPort.IsOpen)
                            {
                                PrinterPort.Open();
                            }
                        }
                        else
                        {
                            Ex = null;
                            return -1;
                        }
                    }
                    else
                    {
                        PrinterPort.Close();
                    }
                    Ex = null;
                    return 1;

                }
                catch (Exception ex)
                {
                    Ex = ex;

                    return 0;
                }
        }

        void Port_DataReceived(object sender,System.IO.Ports.SerialDataReceivedEventArgs e)
        {
                      
        } 
                



        /// <summary>
        /// Builds a text command with rotation 0 and both multipliers 1, putting caption and data
        /// into one quoted string. For example (10, 10, 4, "N", "Width: ", "1.250 In [OK]") gives
        /// A10,10,0,4,1,1,N,"Width: 1.250 In [OK]".
        /// </summary>
        private string FormatTextField(Int32 XPos, Int32 YPos, Int32 Font,string Reversed, string Caption, string Data)
        {
            //  "AXPos,YPos,Rotation,Font,(1=normal)(2=rotate90)HorizMultiplier,VertMultiplier,Reversed,"Caption + Data"
            return string.Format("A{0},{1},0,{2},1,1,{3},\"{4}{5}\"", XPos, YPos, Font, Reversed, Caption, Data);
        }

        /// <summary>
        /// Combines the given position with the fixed type and widths and the current height and
        /// readability fields. With the defaults and ID ABC at (10, 130) it gives
        /// B10,130,0,1,2,1,60,N,"ABC".
        /// </summary>
        private string FormatBarcode(Int32 XPos, Int32 YPos, string Data)
        {
//"BXPos,YPos,Rotation,Bar.Code Type,Narrow Width,Wide Width,Height,Human Readable (N – Not readable, B – Readable), “Data” "
            
         return string.Format("B{0},{1},0,{2},{3},{4},{5},{6},\"{7}\"", XPos, YPos, BarcodeType, BarcodeNarrowWidth,
                                                                                    BarcodeWideWidth, BarcodeHeight,Readable, Data);
        }

        /// <summary>
        /// Ends every command with a line feed. The port must already be open through
        /// PortOpenStatus, because SerialPort.Write throws on a closed port.
        /// </summary>
        private void TransmitMessage(string Msg)
        {
            PrinterPort.Write(Msg + Convert.ToString(Convert.ToChar(0x0A)));
        }


        /// <summary>
        /// Sends one label only when Enabled. Status codes map 0 to FAIL, 1 to OK and any other
        /// value to no mark, shown in square brackets on the width line and in parentheses on the
        /// height line.
        /// </summary>
        public void PrintLabel(string Width, int WidthStatus,string Height, int HeightStatus, string ID, string Time,string Units, int NumAxes)
        {
            if (Enabled)
            {
                // start label
                TransmitMessage("N");

                // width
                string WW;
                
                if (WidthStatus == 0)
                {
                    WW = "[FAIL]";
                }
                else
                {
                     if (WidthStatus == 1)
                    {
                        WW = "[OK]";
                    }
                    else
                    {
                        WW = "";
                    }
                }


                // Only the exact text Inches is shortened, and other units print as given. For
                // example Width 1.250, WidthStatus 1 and Units Inches give the data "1.250 In
                // [OK]"; with status 2 it is "1.250 In " with a trailing space.
                if (Units == "Inches") Units = "In";


                TransmitMessage(FormatTextField(XDimXPos, XDimYPos, 4, "N" ,
                                                            "Width: ", Width + " " + Units + " " + WW
                                                               ));


                // The height line is sent only when NumAxes is 2; any other value skips it and
                // leaves its layout position unused.
                if (NumAxes == 2)
                {

                    if (HeightStatus == 0)
                    {
                        WW = "(FAIL)";
                    }
                    else
                    {
                        if (HeightStatus == 1)
                        {
                            WW = "(OK)";
                        }
                        else
                        {
                            WW = "";
                        }
                    }




                    // height

                    TransmitMessage(FormatTextField(YDimXPos, YDimYPos, 4, "N" ,
                                                            "Height: ", Height + " " + Units + " " + WW
                                                               ));

                }

                // ID
                TransmitMessage(FormatTextField(IDXPos, IDYPos, 4, "N",
                                                             "ID: ", ID));
                // Time stamp
                TransmitMessage(FormatTextField(TimeStampXPos, TimeStampYPos, 4, "N",
                                                           "", Time));

                // bar code
                if (PrintBarCode)
                {
                    // An empty ID drops only the barcode command; the ID text line above has
                    // already been sent as the bare caption.
                    if (ID != "")
                    {
                        TransmitMessage(FormatBarcode(BarcodeXPos, BarcodeYPos,
                                                        ID));
                    }
                    
                }



                // print label

                TransmitMessage("P1");


            }

        }
    }
}
