using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Dual_Input_Virtual_DRO
{
    /// <summary>
    /// One axis of the readout. Positions are held in millimetres, and settings persist under this
    /// axis's key in the current user's registry.
    /// </summary>
    class VirtualAxis
    {
        private const string OffsetRegistryName = "Offset";
        private const string DatumPresetRegistryName = "Datum Preset";
        private const string EncoderDirRegistryName = "Encoder Direction";
        private const string ScalingFactorRegistryName =  "Scaling Factor";

        private double RawPosition = 0;
        private double Offset = 0;
        private double DatumPreset = 0;
        private int EncoderDirection = 0;

        /// <summary>
        /// Shared by all instances, so axes are numbered 0, 1, … in construction order, and that
        /// order decides which "Axis n" key each one reads.
        /// </summary>
        private static int AxisCount = 0;
        private Microsoft.Win32.RegistryKey regKey;
        private int AxisID;
        private double AdjustedPosition = 0;

        //A flag which gets set after the first position data has
        //been received
        private bool FirstData;

        //A variable and property for the scaling factor
        private double ScalingFactor = 1;
        public String ScaleFactor
        {
            get { return String.Format("{0:F5}",ScalingFactor); }
            set
            {
                if (value.Length > 0)
                {
                    try
                    {
                        double tempVal = Convert.ToDouble(value);
                        // Stored unsigned and rounded to five places, so "-1.234567" becomes
                        // 1.23457. Reversing an axis is left to the encoder direction.
                        ScalingFactor = Math.Abs(Math.Round(tempVal, 5));
                        regKey.SetValue(ScalingFactorRegistryName, ScalingFactor);
                    }
                    catch (FormatException ex)
                    {
                        MessageBox.Show(ex.Message, "Floating Point Failure");
                    }
                }
            }
        }

        //The constructor takes a base key such as "SOFTWARE\\COMPANYNAME\\PROGRAMNAME"
        //and constructs a subkey based on that base key.
        public VirtualAxis(  String BaseKey)
        {
            //Assign an axis ID number
            this.AxisID = AxisCount++;
            
            //Create a key for the axis
            Microsoft.Win32.RegistryKey axisRegistryKey;
            String registryName = BaseKey + "\\Axis " + AxisID.ToString();
            
            //Init the references to null
            regKey = null;
            // SetValue writes a double as a string value, which is why these reads cast to String.
            // The direction is written as an int and read back as one.
            String RetreivedData;

            //Start from the current user's section of the registry
            axisRegistryKey = Microsoft.Win32.Registry.CurrentUser;

            //open or create the axis key and set up access to it
            regKey = axisRegistryKey.CreateSubKey(registryName);

            //Look at the axis offset key.
            RetreivedData = (String)regKey.GetValue(OffsetRegistryName);

            //If it's empty, initialize it
            if (RetreivedData == null)
            {
                regKey.SetValue(OffsetRegistryName, Offset = 0);
            }
            else    //otherwise, convert it from the registy's string and
            {       //assign it to a member variable
                Offset = Convert.ToDouble(RetreivedData);
            }

            //Look at the datum key
            RetreivedData = (String)regKey.GetValue(DatumPresetRegistryName);

            //If it's empty, initialize it
            if (RetreivedData == null)
                regKey.SetValue(DatumPresetRegistryName, DatumPreset = 0);
            else //otherwise, convert it from the registy's string and
                //assign it to a member variable
                DatumPreset = Convert.ToDouble(RetreivedData);

            //Look at the scaling factor key
            RetreivedData = (String)regKey.GetValue(ScalingFactorRegistryName);

            //If it's empty, initialize it
            if (RetreivedData == null)
                regKey.SetValue(ScalingFactorRegistryName, ScalingFactor = 1);
            else //otherwise, convert it from the registy's string and
                //assign it to a member variable
                ScalingFactor = Convert.ToDouble(RetreivedData);


            //Look at the encoder direction key
            Object RetData = regKey.GetValue(EncoderDirRegistryName);

            //If it's empty, initialize it
            if (RetData == null)
                regKey.SetValue(EncoderDirRegistryName, EncoderDirection = 0);
            else //otherwise read the stored value and
                //assign it to a member variable
                EncoderDirection = (int)regKey.GetValue(EncoderDirRegistryName);

            //Start the raw position with a 0
            RawPosition = 0;

            //Clear the flag to indicate there's no valid data yet.
            FirstData = false;
        }

        /// <summary>
        /// Any units other than "MM" are taken as inches, so 1.5 becomes 38.1 mm before use.
        /// </summary>
        public void SetRawPosition(double Value, bool UseRawData, String UnitsStr)
        {
            if ("MM" != UnitsStr)
                Value = Value * 25.4;
            SetRawPosition(Value, UseRawData);
        }
        
        //Stores a position and computes the adjusted position from it.
        public void SetRawPosition(double Value, bool UseRawData)
        {
            // Raw mode bypasses direction, scaling and offset but still marks the position as
            // valid.
            if (UseRawData)
            {
                RawPosition = Value;
                AdjustedPosition = RawPosition;
            }
            else
            {
                // Any nonzero direction reverses the sign of the reading.
                if (0 != EncoderDirection)
                    RawPosition = -Value;
                    else
                        RawPosition = Value;

                AdjustedPosition = RawPosition * ScalingFactor + Offset;
            }

            FirstData = true;
        }

        public void ApplyDatumPreset()
        {
            // This chooses the offset so the adjusted position equals the preset now. With raw 10,
            // scale 2 and preset 5, the offset is -15 and the display reads 5. It is saved so the
            // datum survives a restart.
            Offset = (-1)*RawPosition*ScalingFactor;
            Offset += DatumPreset;

            regKey.SetValue(OffsetRegistryName, Offset);
            AdjustedPosition = RawPosition * ScalingFactor + Offset;

        }

        //Gets the position with scaling and offset.
        public double GetNativePosition()
        {
            return AdjustedPosition;
        }

        /// <summary>
        /// This is empty until the first reading arrives, so the display stays blank rather than
        /// showing 0.
        /// </summary>
        public String GetPositionString(String Units, int Precision)
        {
            if (FirstData)
            {
                String Results;
                double Position = GetNativePosition();

                if ("Inches" == Units)
                {
                    // Inches use 4, 3 or 2 decimals, and any other precision falls back to one.
                    if (Precision == 4)
                        Results = String.Format("{0:F4}", Position / 25.4);
                    else if (Precision == 3)
                        Results = String.Format("{0:F3}", Position / 25.4);
                    else if (Precision == 2)
                        Results = String.Format("{0:F2}", Position / 25.4);
                    else
                        Results = String.Format("{0:F1}", Position / 25.4);
                }
                else if ("MM" == Units)
                {
                    // Millimetres show at most two decimals, so precision 3 or 4 still gives two.
                    if (Precision >= 2)
                        Results = String.Format("{0:F2}", Position);
                    else
                        Results = String.Format("{0:F1}", Position);
                }
                else
                    return "Invalid Units";
                return Results;
            }
            return "";
        }

        public String GetDatumPresetStr(String Units, int Precision)
        {
            String Results;

            // Units other than "Inches" are treated as millimetres here, whereas GetPositionString
            // reports them as invalid.
            if("Inches" == Units)
            {
                if (Precision == 4)
                    Results = String.Format("{0:F4} IN", DatumPreset / 25.4);
                else if (Precision == 3)
                    Results = String.Format("{0:F3} IN", DatumPreset / 25.4);
                else if (Precision == 2)
                    Results = String.Format("{0:F2} IN", DatumPreset / 25.4);
                else
                    Results = String.Format("{0:F1} IN", DatumPreset / 25.4);
            }
            else
            {
                if (Precision >= 2)
                    Results = String.Format("{0:F2} MM", DatumPreset);
                else
                    Results = String.Format("{0:F1} MM", DatumPreset);
            }
            
            return Results;
        }

        public void SetDatumPreset(String Str, String Units)
        {
            
            if(Str != "")
            {
                try
                {
                    // The preset is entered in display units but always stored in millimetres, so
                    // 2 inches is saved as 50.8.
                    double DatumPresetRegVal = Convert.ToDouble(Str);

                    if ("Inches" == Units)
                        DatumPreset = DatumPresetRegVal*25.4; //Convert to metric
                    else
                        DatumPreset = DatumPresetRegVal;

                    regKey.SetValue(DatumPresetRegistryName, DatumPreset);
                }
                catch(FormatException ex)
                {
                    MessageBox.Show(ex.Message, "Floating Point Failure");
                }
            }
        }

        public String GetEncoderDirStr()
        {
            return EncoderDirection.ToString();
        }

        public void SetEncoderDir(String Str)
        {
            if(Str != "")
            {
                try
                {
                    Int32 EncoderDirRegVal = Convert.ToInt32(Str);

                    // The value is clamped to 0 or 1, so "5" saves as 1 and "-3" as 0. Non-numeric
                    // or out-of-range text leaves the setting unchanged.
                    if (EncoderDirRegVal > 1)
                        EncoderDirRegVal = 1;
                    else if (EncoderDirRegVal < 0)
                        EncoderDirRegVal = 0;
                    
                    regKey.SetValue(EncoderDirRegistryName, EncoderDirRegVal);
                    EncoderDirection = EncoderDirRegVal;
                }
                catch(Exception ex) when (ex is FormatException || ex is OverflowException)
                {
                    MessageBox.Show(ex.Message, "Data Conversion Failure");
                }
            }
        }

        public bool IsPositionValid()
        {
            return FirstData;
        }
    }
}
