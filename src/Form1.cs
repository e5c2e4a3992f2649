using System;
using System.Drawing;
using System.IO.Ports;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Dual_Input_Virtual_DRO
{
    /// <summary>
    /// Main window: the width and height readouts with their input ports and axis settings.
    /// Units, precision and the input port names are kept in the current user's registry.
    /// </summary>
    public class Form1 : Form
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
                if (WidthPort != null)
                    WidthPort.Close();
                if (HeightPort != null)
                    HeightPort.Close();
            }
            base.Dispose(disposing);
        }

        public const string BaseKey = "SOFTWARE\\Dual Input Virtual DRO";

        const string UnitsRegistryName = "Units";
        const string PrecisionRegistryName = "Precision";
        const string WidthPortRegistryName = "Width Port";
        const string HeightPortRegistryName = "Height Port";

        VirtualAxis WidthAxis;
        VirtualAxis HeightAxis;

        SerialPort WidthPort;
        SerialPort HeightPort;

        /// <summary>
        /// Text received on each input port that does not yet end in a line feed.
        /// </summary>
        string WidthInput = "";
        string HeightInput = "";

        string Units = "Inches";
        int Precision = 4;

        Microsoft.Win32.RegistryKey regKey;

        private Timer PollTimer;
        private Label label1;
        private Label label2;
        private ComboBox UnitsBox;
        private ComboBox PrecisionBox;
        private CheckBox RawCheckbox;
        private GroupBox WidthGroup;
        private Label label3;
        private ComboBox WidthPortBox;
        private Button WidthConnectBut;
        private Label WidthReadout;
        private Label WidthDatumLabel;
        private Label label4;
        private TextBox WidthDatumPresetField;
        private Label label5;
        private TextBox WidthScaleFactorField;
        private Label label6;
        private TextBox WidthEncoderDirField;
        private Button WidthApplyBut;
        private Button WidthZeroBut;
        private GroupBox HeightGroup;
        private Label label7;
        private ComboBox HeightPortBox;
        private Button HeightConnectBut;
        private Label HeightReadout;
        private Label HeightDatumLabel;
        private Label label8;
        private TextBox HeightDatumPresetField;
        private Label label9;
        private TextBox HeightScaleFactorField;
        private Label label10;
        private TextBox HeightEncoderDirField;
        private Button HeightApplyBut;
        private Button HeightZeroBut;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.PollTimer = new System.Windows.Forms.Timer(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.UnitsBox = new System.Windows.Forms.ComboBox();
            this.PrecisionBox = new System.Windows.Forms.ComboBox();
            this.RawCheckbox = new System.Windows.Forms.CheckBox();
            this.WidthGroup = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.WidthPortBox = new System.Windows.Forms.ComboBox();
            this.WidthConnectBut = new System.Windows.Forms.Button();
            this.WidthReadout = new System.Windows.Forms.Label();
            this.WidthDatumLabel = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.WidthDatumPresetField = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.WidthScaleFactorField = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.WidthEncoderDirField = new System.Windows.Forms.TextBox();
            this.WidthApplyBut = new System.Windows.Forms.Button();
            this.WidthZeroBut = new System.Windows.Forms.Button();
            this.HeightGroup = new System.Windows.Forms.GroupBox();
            this.label7 = new System.Windows.Forms.Label();
            this.HeightPortBox = new System.Windows.Forms.ComboBox();
            this.HeightConnectBut = new System.Windows.Forms.Button();
            this.HeightReadout = new System.Windows.Forms.Label();
            this.HeightDatumLabel = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.HeightDatumPresetField = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.HeightScaleFactorField = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.HeightEncoderDirField = new System.Windows.Forms.TextBox();
            this.HeightApplyBut = new System.Windows.Forms.Button();
            this.HeightZeroBut = new System.Windows.Forms.Button();
            this.WidthGroup.SuspendLayout();
            this.HeightGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // PollTimer
            // 
            this.PollTimer.Interval = 100;
            this.PollTimer.Tick += new System.EventHandler(this.PollTimer_Tick);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(31, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Units";
            // 
            // UnitsBox
            // 
            this.UnitsBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.UnitsBox.Items.AddRange(new object[] {
            "Inches",
            "MM"});
            this.UnitsBox.Location = new System.Drawing.Point(55, 12);
            this.UnitsBox.Name = "UnitsBox";
            this.UnitsBox.Size = new System.Drawing.Size(80, 21);
            this.UnitsBox.TabIndex = 1;
            this.UnitsBox.SelectedIndexChanged += new System.EventHandler(this.UnitsBox_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(150, 15);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(50, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Precision";
            // 
            // PrecisionBox
            // 
            this.PrecisionBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.PrecisionBox.Items.AddRange(new object[] {
            "1",
            "2",
            "3",
            "4"});
            this.PrecisionBox.Location = new System.Drawing.Point(210, 12);
            this.PrecisionBox.Name = "PrecisionBox";
            this.PrecisionBox.Size = new System.Drawing.Size(50, 21);
            this.PrecisionBox.TabIndex = 3;
            this.PrecisionBox.SelectedIndexChanged += new System.EventHandler(this.PrecisionBox_SelectedIndexChanged);
            // 
            // RawCheckbox
            // 
            this.RawCheckbox.AutoSize = true;
            this.RawCheckbox.Location = new System.Drawing.Point(280, 14);
            this.RawCheckbox.Name = "RawCheckbox";
            this.RawCheckbox.Size = new System.Drawing.Size(48, 17);
            this.RawCheckbox.TabIndex = 4;
            this.RawCheckbox.Text = "Raw";
            this.RawCheckbox.UseVisualStyleBackColor = true;
            // 
            // WidthGroup
            // 
            this.WidthGroup.Controls.Add(this.label3);
            this.WidthGroup.Controls.Add(this.WidthPortBox);
            this.WidthGroup.Controls.Add(this.WidthConnectBut);
            this.WidthGroup.Controls.Add(this.WidthReadout);
            this.WidthGroup.Controls.Add(this.WidthDatumLabel);
            this.WidthGroup.Controls.Add(this.label4);
            this.WidthGroup.Controls.Add(this.WidthDatumPresetField);
            this.WidthGroup.Controls.Add(this.label5);
            this.WidthGroup.Controls.Add(this.WidthScaleFactorField);
            this.WidthGroup.Controls.Add(this.label6);
            this.WidthGroup.Controls.Add(this.WidthEncoderDirField);
            this.WidthGroup.Controls.Add(this.WidthApplyBut);
            this.WidthGroup.Controls.Add(this.WidthZeroBut);
            this.WidthGroup.Location = new System.Drawing.Point(12, 45);
            this.WidthGroup.Name = "WidthGroup";
            this.WidthGroup.Size = new System.Drawing.Size(470, 205);
            this.WidthGroup.TabIndex = 5;
            this.WidthGroup.TabStop = false;
            this.WidthGroup.Text = "Width";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(10, 25);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(53, 13);
            this.label3.TabIndex = 0;
            this.label3.Text = "Input Port";
            // 
            // WidthPortBox
            // 
            this.WidthPortBox.Location = new System.Drawing.Point(95, 22);
            this.WidthPortBox.Name = "WidthPortBox";
            this.WidthPortBox.Size = new System.Drawing.Size(200, 21);
            this.WidthPortBox.TabIndex = 1;
            // 
            // WidthConnectBut
            // 
            this.WidthConnectBut.Location = new System.Drawing.Point(305, 20);
            this.WidthConnectBut.Name = "WidthConnectBut";
            this.WidthConnectBut.Size = new System.Drawing.Size(80, 25);
            this.WidthConnectBut.TabIndex = 2;
            this.WidthConnectBut.Text = "Connect";
            this.WidthConnectBut.UseVisualStyleBackColor = true;
            this.WidthConnectBut.Click += new System.EventHandler(this.WidthConnectBut_Click);
            // 
            // WidthReadout
            // 
            this.WidthReadout.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.WidthReadout.Font = new System.Drawing.Font("Microsoft Sans Serif", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.WidthReadout.Location = new System.Drawing.Point(10, 52);
            this.WidthReadout.Name = "WidthReadout";
            this.WidthReadout.Size = new System.Drawing.Size(450, 50);
            this.WidthReadout.TabIndex = 3;
            this.WidthReadout.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // WidthDatumLabel
            // 
            this.WidthDatumLabel.AutoSize = true;
            this.WidthDatumLabel.Location = new System.Drawing.Point(10, 112);
            this.WidthDatumLabel.Name = "WidthDatumLabel";
            this.WidthDatumLabel.Size = new System.Drawing.Size(60, 13);
            this.WidthDatumLabel.TabIndex = 4;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(10, 140);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(70, 13);
            this.label4.TabIndex = 5;
            this.label4.Text = "Datum Preset";
            // 
            // WidthDatumPresetField
            // 
            this.WidthDatumPresetField.Location = new System.Drawing.Point(95, 137);
            this.WidthDatumPresetField.Name = "WidthDatumPresetField";
            this.WidthDatumPresetField.Size = new System.Drawing.Size(80, 20);
            this.WidthDatumPresetField.TabIndex = 6;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(200, 140);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(67, 13);
            this.label5.TabIndex = 7;
            this.label5.Text = "Scale Factor";
            // 
            // WidthScaleFactorField
            // 
            this.WidthScaleFactorField.Location = new System.Drawing.Point(290, 137);
            this.WidthScaleFactorField.Name = "WidthScaleFactorField";
            this.WidthScaleFactorField.Size = new System.Drawing.Size(80, 20);
            this.WidthScaleFactorField.TabIndex = 8;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(10, 172);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(62, 13);
            this.label6.TabIndex = 9;
            this.label6.Text = "Encoder Dir";
            // 
            // WidthEncoderDirField
            // 
            this.WidthEncoderDirField.Location = new System.Drawing.Point(95, 169);
            this.WidthEncoderDirField.Name = "WidthEncoderDirField";
            this.WidthEncoderDirField.Size = new System.Drawing.Size(80, 20);
            this.WidthEncoderDirField.TabIndex = 10;
            // 
            // WidthApplyBut
            // 
            this.WidthApplyBut.Location = new System.Drawing.Point(290, 166);
            this.WidthApplyBut.Name = "WidthApplyBut";
            this.WidthApplyBut.Size = new System.Drawing.Size(80, 25);
            this.WidthApplyBut.TabIndex = 11;
            this.WidthApplyBut.Text = "Apply";
            this.WidthApplyBut.UseVisualStyleBackColor = true;
            this.WidthApplyBut.Click += new System.EventHandler(this.WidthApplyBut_Click);
            // 
            // WidthZeroBut
            // 
            this.WidthZeroBut.Location = new System.Drawing.Point(380, 166);
            this.WidthZeroBut.Name = "WidthZeroBut";
            this.WidthZeroBut.Size = new System.Drawing.Size(80, 25);
            this.WidthZeroBut.TabIndex = 12;
            this.WidthZeroBut.Text = "Zero";
            this.WidthZeroBut.UseVisualStyleBackColor = true;
            this.WidthZeroBut.Click += new System.EventHandler(this.WidthZeroBut_Click);
            // 
            // HeightGroup
            // 
            this.HeightGroup.Controls.Add(this.label7);
            this.HeightGroup.Controls.Add(this.HeightPortBox);
            this.HeightGroup.Controls.Add(this.HeightConnectBut);
            this.HeightGroup.Controls.Add(this.HeightReadout);
            this.HeightGroup.Controls.Add(this.HeightDatumLabel);
            this.HeightGroup.Controls.Add(this.label8);
            this.HeightGroup.Controls.Add(this.HeightDatumPresetField);
            this.HeightGroup.Controls.Add(this.label9);
            this.HeightGroup.Controls.Add(this.HeightScaleFactorField);
            this.HeightGroup.Controls.Add(this.label10);
            this.HeightGroup.Controls.Add(this.HeightEncoderDirField);
            this.HeightGroup.Controls.Add(this.HeightApplyBut);
            this.HeightGroup.Controls.Add(this.HeightZeroBut);
            this.HeightGroup.Location = new System.Drawing.Point(494, 45);
            this.HeightGroup.Name = "HeightGroup";
            this.HeightGroup.Size = new System.Drawing.Size(470, 205);
            this.HeightGroup.TabIndex = 6;
            this.HeightGroup.TabStop = false;
            this.HeightGroup.Text = "Height";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(10, 25);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(53, 13);
            this.label7.TabIndex = 0;
            this.label7.Text = "Input Port";
            // 
            // HeightPortBox
            // 
            this.HeightPortBox.Location = new System.Drawing.Point(95, 22);
            this.HeightPortBox.Name = "HeightPortBox";
            this.HeightPortBox.Size = new System.Drawing.Size(200, 21);
            this.HeightPortBox.TabIndex = 1;
            // 
            // HeightConnectBut
            // 
            this.HeightConnectBut.Location = new System.Drawing.Point(305, 20);
            this.HeightConnectBut.Name = "HeightConnectBut";
            this.HeightConnectBut.Size = new System.Drawing.Size(80, 25);
            this.HeightConnectBut.TabIndex = 2;
            this.HeightConnectBut.Text = "Connect";
            this.HeightConnectBut.UseVisualStyleBackColor = true;
            this.HeightConnectBut.Click += new System.EventHandler(this.HeightConnectBut_Click);
            // 
            // HeightReadout
            // 
            this.HeightReadout.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.HeightReadout.Font = new System.Drawing.Font("Microsoft Sans Serif", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.HeightReadout.Location = new System.Drawing.Point(10, 52);
            this.HeightReadout.Name = "HeightReadout";
            this.HeightReadout.Size = new System.Drawing.Size(450, 50);
            this.HeightReadout.TabIndex = 3;
            this.HeightReadout.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // HeightDatumLabel
            // 
            this.HeightDatumLabel.AutoSize = true;
            this.HeightDatumLabel.Location = new System.Drawing.Point(10, 112);
            this.HeightDatumLabel.Name = "HeightDatumLabel";
            this.HeightDatumLabel.Size = new System.Drawing.Size(60, 13);
            this.HeightDatumLabel.TabIndex = 4;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(10, 140);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(70, 13);
            this.label8.TabIndex = 5;
            this.label8.Text = "Datum Preset";
            // 
            // HeightDatumPresetField
            // 
            this.HeightDatumPresetField.Location = new System.Drawing.Point(95, 137);
            this.HeightDatumPresetField.Name = "HeightDatumPresetField";
            this.HeightDatumPresetField.Size = new System.Drawing.Size(80, 20);
            this.HeightDatumPresetField.TabIndex = 6;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(200, 140);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(67, 13);
            this.label9.TabIndex = 7;
            this.label9.Text = "Scale Factor";
            // 
            // HeightScaleFactorField
            // 
            this.HeightScaleFactorField.Location = new System.Drawing.Point(290, 137);
            this.HeightScaleFactorField.Name = "HeightScaleFactorField";
            this.HeightScaleFactorField.Size = new System.Drawing.Size(80, 20);
            this.HeightScaleFactorField.TabIndex = 8;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(10, 172);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(62, 13);
            this.label10.TabIndex = 9;
            this.label10.Text = "Encoder Dir";
            // 
            // HeightEncoderDirField
            // 
            this.HeightEncoderDirField.Location = new System.Drawing.Point(95, 169);
            this.HeightEncoderDirField.Name = "HeightEncoderDirField";
            this.HeightEncoderDirField.Size = new System.Drawing.Size(80, 20);
            this.HeightEncoderDirField.TabIndex = 10;
            // 
            // HeightApplyBut
            // 
            this.HeightApplyBut.Location = new System.Drawing.Point(290, 166);
            this.HeightApplyBut.Name = "HeightApplyBut";
            this.HeightApplyBut.Size = new System.Drawing.Size(80, 25);
            this.HeightApplyBut.TabIndex = 11;
            this.HeightApplyBut.Text = "Apply";
            this.HeightApplyBut.UseVisualStyleBackColor = true;
            this.HeightApplyBut.Click += new System.EventHandler(this.HeightApplyBut_Click);
            // 
            // HeightZeroBut
            // 
            this.HeightZeroBut.Location = new System.Drawing.Point(380, 166);
            this.HeightZeroBut.Name = "HeightZeroBut";
            this.HeightZeroBut.Size = new System.Drawing.Size(80, 25);
            this.HeightZeroBut.TabIndex = 12;
            this.HeightZeroBut.Text = "Zero";
            this.HeightZeroBut.UseVisualStyleBackColor = true;
            this.HeightZeroBut.Click += new System.EventHandler(this.HeightZeroBut_Click);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(976, 262);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.UnitsBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.PrecisionBox);
            this.Controls.Add(this.RawCheckbox);
            this.Controls.Add(this.WidthGroup);
            this.Controls.Add(this.HeightGroup);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Dual Input Virtual DRO";
            this.WidthGroup.ResumeLayout(false);
            this.WidthGroup.PerformLayout();
            this.HeightGroup.ResumeLayout(false);
            this.HeightGroup.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        public Form1()
        {
            InitializeComponent();

            // The width axis is made first so that it is "Axis 0" and height "Axis 1".
            WidthAxis = new VirtualAxis(BaseKey);
            HeightAxis = new VirtualAxis(BaseKey);

            regKey = Registry.CurrentUser.CreateSubKey(BaseKey);

            // A missing value is seeded with the field default, otherwise it is loaded.
            if (regKey.GetValue(UnitsRegistryName) == null)
            {
                regKey.SetValue(UnitsRegistryName, Units);
            }
            else
            {
                Units = (string)regKey.GetValue(UnitsRegistryName);
            }

            if (regKey.GetValue(PrecisionRegistryName) == null)
            {
                regKey.SetValue(PrecisionRegistryName, Precision);
            }
            else
            {
                Precision = (int)regKey.GetValue(PrecisionRegistryName);
            }

            string WidthPortName = (string)regKey.GetValue(WidthPortRegistryName);
            if (WidthPortName == null)
            {
                regKey.SetValue(WidthPortRegistryName, WidthPortName = "");
            }

            string HeightPortName = (string)regKey.GetValue(HeightPortRegistryName);
            if (HeightPortName == null)
            {
                regKey.SetValue(HeightPortRegistryName, HeightPortName = "");
            }

            foreach (string s in SerialPort.GetPortNames())
            {
                WidthPortBox.Items.Add(s);
                HeightPortBox.Items.Add(s);
            }
            WidthPortBox.Text = WidthPortName;
            HeightPortBox.Text = HeightPortName;

            UnitsBox.SelectedItem = Units;
            PrecisionBox.SelectedItem = Precision.ToString();
            ShowAxisSettings();

            if (WidthPortName != "")
            {
                WidthPort = ConnectInputPort(WidthPort, WidthPortName, WidthPortRegistryName);
            }
            if (HeightPortName != "")
            {
                HeightPort = ConnectInputPort(HeightPort, HeightPortName, HeightPortRegistryName);
            }

            PollTimer.Start();
        }

        /// <summary>
        /// Closes the axis's earlier port and opens the named one at 9600 baud, 8 data bits and one
        /// stop bit. The name is saved once the port opens; a failure shows a message and leaves
        /// the axis with no port.
        /// </summary>
        private SerialPort ConnectInputPort(SerialPort Port, string PortName, string RegistryName)
        {
            if (Port != null)
            {
                Port.Close();
            }

            try
            {
                Port = new SerialPort(PortName, 9600, Parity.None, 8, StopBits.One);
                Port.Open();
                regKey.SetValue(RegistryName, PortName);
                return Port;
            }
            catch (Exception ex)
            {
                MessageBox.Show(String.Format("Unable to open port: {0}\n{1}", PortName, ex.Message), "Error opening input port",
                                                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
        }

        /// <summary>
        /// Reads what has arrived on an input port. Mono raises no DataReceived event, so the
        /// timer polls; text after the last line feed waits for the next poll.
        /// </summary>
        private string ReadInputPort(SerialPort Port, string Pending, VirtualAxis Axis)
        {
            if ((Port == null) || !Port.IsOpen || (Port.BytesToRead == 0))
            {
                return Pending;
            }

            Pending += Port.ReadExisting();
            int End;
            while ((End = Pending.IndexOf('\n')) >= 0)
            {
                // Each line is "<value> <units>", e.g. "1.2500 IN" or "31.750 MM".
                string[] Fields = Pending.Substring(0, End).Split(new char[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                double Value;
                if ((Fields.Length == 2) && Double.TryParse(Fields[0], out Value))
                {
                    Axis.SetRawPosition(Value, RawCheckbox.Checked, Fields[1]);
                }
                Pending = Pending.Substring(End + 1);
            }
            return Pending;
        }

        private void PollTimer_Tick(object sender, EventArgs e)
        {
            WidthInput = ReadInputPort(WidthPort, WidthInput, WidthAxis);
            HeightInput = ReadInputPort(HeightPort, HeightInput, HeightAxis);
            ShowPositions();
        }

        private void ShowPositions()
        {
            WidthReadout.Text = WidthAxis.GetPositionString(Units, Precision);
            HeightReadout.Text = HeightAxis.GetPositionString(Units, Precision);
        }

        private void ShowAxisSettings()
        {
            WidthDatumLabel.Text = WidthAxis.GetDatumPresetStr(Units, Precision);
            WidthScaleFactorField.Text = WidthAxis.ScaleFactor;
            WidthEncoderDirField.Text = WidthAxis.GetEncoderDirStr();

            HeightDatumLabel.Text = HeightAxis.GetDatumPresetStr(Units, Precision);
            HeightScaleFactorField.Text = HeightAxis.ScaleFactor;
            HeightEncoderDirField.Text = HeightAxis.GetEncoderDirStr();

            ShowPositions();
        }

        private void ApplyAxisSettings(VirtualAxis Axis, TextBox DatumPresetField, TextBox ScaleFactorField, TextBox EncoderDirField)
        {
            Axis.SetDatumPreset(DatumPresetField.Text, Units);
            Axis.ScaleFactor = ScaleFactorField.Text;
            Axis.SetEncoderDir(EncoderDirField.Text);
            ShowAxisSettings();
        }

        private void UnitsBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            Units = UnitsBox.Text;
            regKey.SetValue(UnitsRegistryName, Units);
            ShowAxisSettings();
        }

        private void PrecisionBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            Precision = Convert.ToInt32(PrecisionBox.Text);
            regKey.SetValue(PrecisionRegistryName, Precision);
            ShowAxisSettings();
        }

        private void WidthConnectBut_Click(object sender, EventArgs e)
        {
            WidthPort = ConnectInputPort(WidthPort, WidthPortBox.Text, WidthPortRegistryName);
        }

        private void HeightConnectBut_Click(object sender, EventArgs e)
        {
            HeightPort = ConnectInputPort(HeightPort, HeightPortBox.Text, HeightPortRegistryName);
        }

        private void WidthApplyBut_Click(object sender, EventArgs e)
        {
            ApplyAxisSettings(WidthAxis, WidthDatumPresetField, WidthScaleFactorField, WidthEncoderDirField);
        }

        private void HeightApplyBut_Click(object sender, EventArgs e)
        {
            ApplyAxisSettings(HeightAxis, HeightDatumPresetField, HeightScaleFactorField, HeightEncoderDirField);
        }

        private void WidthZeroBut_Click(object sender, EventArgs e)
        {
            WidthAxis.ApplyDatumPreset();
            ShowPositions();
        }

        private void HeightZeroBut_Click(object sender, EventArgs e)
        {
            HeightAxis.ApplyDatumPreset();
            ShowPositions();
        }
    }
}
