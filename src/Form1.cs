/*
 * Reads position lines from two serial input ports every 100 ms, passes each value to the width or
 * height axis and shows both readouts in the chosen units and precision. A parts table supplies
 * nominals and limits. Picking a part fills the edit fields, sets five deviation bands per axis
 * and clears their counts. Accept prints a label that judges both readings against the selected
 * part's limits, then adds each deviation from nominal to a band count that the tolerance graphs
 * draw. Units, precision and port names live under one registry key, which the constructor opens
 * before it sets any control whose change handler writes back to it.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Dual_Input_Virtual_DRO
{
    /// <summary>
    /// Main window: the width and height readouts with their input ports and axis settings, the
    /// parts list, the label printer that Accept prints on, and a tolerance graph per axis that
    /// counts the accepted measurements. Units, precision and the input port names are kept in the current user's
    /// registry.
    /// </summary>
    public class Form1 : Form
    {
        /// <summary>
        /// Holds the poll timer, so disposing the container also disposes the timer.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
                // The ports are plain fields, not components, so they are closed here by hand. A
                // port left null by a failed connect is skipped.
                if (WidthPort != null)
                    WidthPort.Close();
                if (HeightPort != null)
                    HeightPort.Close();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The same path is handed to both axes and the printer, and this form opens it as regKey.
        /// </summary>
        public const string BaseKey = "SOFTWARE\\Dual Input Virtual DRO";

        const string UnitsRegistryName = "Units";
        const string PrecisionRegistryName = "Precision";
        const string WidthPortRegistryName = "Width Port";
        const string HeightPortRegistryName = "Height Port";

        /// <summary>
        /// Each axis takes raw values from ReadInputPort and gives back position strings, native
        /// positions and datum settings.
        /// </summary>
        VirtualAxis WidthAxis;
        VirtualAxis HeightAxis;
        BarCodePrinter Printer;
        QCPartDatabase PartDatabase;

        /// <summary>
        /// Entry i of each list belongs to row i of the parts table and to item i of PartList.
        /// </summary>
        ArrayList PartNames = new ArrayList();
        ArrayList PictureNames = new ArrayList();

        /// <summary>
        /// Null until a connect succeeds. ConnectInputPort returns null on failure, so every use
        /// checks for null.
        /// </summary>
        SerialPort WidthPort;
        SerialPort HeightPort;

        /// <summary>
        /// Text received on each input port that does not yet end in a line feed.
        /// </summary>
        string WidthInput = "";
        string HeightInput = "";

        /// <summary>
        /// Each axis's five bands of deviation from the selected part's nominal, in millimetres,
        /// lowest first, and how many accepted measurements fell in each.
        /// </summary>
        GraphRange[] WidthRanges = new GraphRange[5];
        GraphRange[] HeightRanges = new GraphRange[5];
        int[] WidthCounts = new int[5];
        int[] HeightCounts = new int[5];

        /// <summary>
        /// One of the UnitsBox items, "Inches" or "MM". Nearly every display and conversion call
        /// takes it. The value set here is written to the registry only when the registry has none.
        /// </summary>
        string Units = "Inches";
        /// <summary>
        /// Decimal places, 1 to 4, matching the PrecisionBox items.
        /// </summary>
        int Precision = 4;

        /// <summary>
        /// Opened once in the constructor and kept for the form's life. Each settings change and
        /// each successful port connect writes to it.
        /// </summary>
        Microsoft.Win32.RegistryKey regKey;

        private Timer PollTimer;
        private Label label1;
        private Label label2;
        private ComboBox UnitsBox;
        private ComboBox PrecisionBox;
        private CheckBox RawCheckbox;
        private Button PrinterSetupBut;
        private Button AcceptBut;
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
        private GroupBox PartsGroup;
        private ListBox PartList;
        private Label label11;
        private Label label12;
        private Label label13;
        private Label label14;
        private Label label15;
        private Label label16;
        private Label label17;
        private Label label18;
        private Label label19;
        private TextBox PartIDField;
        private TextBox PartDescField;
        private TextBox NominalXField;
        private TextBox NominalYField;
        private TextBox UpperLimitXField;
        private TextBox UpperLimitYField;
        private TextBox LowerLimitXField;
        private TextBox LowerLimitYField;
        private TextBox PictureNameField;
        private TextBox PDFFileNameField;
        private PictureBox PartPicture;
        private Button NewPartBut;
        private Button SavePartBut;
        private Button DeletePartBut;
        private GroupBox GraphGroup;
        private Label label20;
        private Panel WidthGraph;
        private Label label21;
        private Panel HeightGraph;

        /// <summary>
        /// Builds the controls and attaches their handlers. The poll timer gets its 100 ms interval
        /// here but is only started at the end of the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.PollTimer = new System.Windows.Forms.Timer(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.UnitsBox = new System.Windows.Forms.ComboBox();
            this.PrecisionBox = new System.Windows.Forms.ComboBox();
            this.RawCheckbox = new System.Windows.Forms.CheckBox();
            this.PrinterSetupBut = new System.Windows.Forms.Button();
            this.AcceptBut = new System.Windows.Forms.Button();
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
            this.PartsGroup = new System.Windows.Forms.GroupBox();
            this.PartList = new System.Windows.Forms.ListBox();
            this.label11 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.PartIDField = new System.Windows.Forms.TextBox();
            this.PartDescField = new System.Windows.Forms.TextBox();
            this.NominalXField = new System.Windows.Forms.TextBox();
            this.NominalYField = new System.Windows.Forms.TextBox();
            this.UpperLimitXField = new System.Windows.Forms.TextBox();
            this.UpperLimitYField = new System.Windows.Forms.TextBox();
            this.LowerLimitXField = new System.Windows.Forms.TextBox();
            this.LowerLimitYField = new System.Windows.Forms.TextBox();
            this.PictureNameField = new System.Windows.Forms.TextBox();
            this.PDFFileNameField = new System.Windows.Forms.TextBox();
            this.PartPicture = new System.Windows.Forms.PictureBox();
            this.NewPartBut = new System.Windows.Forms.Button();
            this.SavePartBut = new System.Windows.Forms.Button();
            this.DeletePartBut = new System.Windows.Forms.Button();
            this.GraphGroup = new System.Windows.Forms.GroupBox();
            this.label20 = new System.Windows.Forms.Label();
            this.WidthGraph = new System.Windows.Forms.Panel();
            this.label21 = new System.Windows.Forms.Label();
            this.HeightGraph = new System.Windows.Forms.Panel();
            this.WidthGroup.SuspendLayout();
            this.HeightGroup.SuspendLayout();
            this.PartsGroup.SuspendLayout();
            this.GraphGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PartPicture)).BeginInit();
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
            // PrinterSetupBut
            // 
            this.PrinterSetupBut.Location = new System.Drawing.Point(758, 10);
            this.PrinterSetupBut.Name = "PrinterSetupBut";
            this.PrinterSetupBut.Size = new System.Drawing.Size(100, 25);
            this.PrinterSetupBut.TabIndex = 8;
            this.PrinterSetupBut.Text = "Printer Setup";
            this.PrinterSetupBut.UseVisualStyleBackColor = true;
            this.PrinterSetupBut.Click += new System.EventHandler(this.PrinterSetupBut_Click);
            // 
            // AcceptBut
            // 
            this.AcceptBut.Location = new System.Drawing.Point(864, 10);
            this.AcceptBut.Name = "AcceptBut";
            this.AcceptBut.Size = new System.Drawing.Size(100, 25);
            this.AcceptBut.TabIndex = 9;
            this.AcceptBut.Text = "Accept";
            this.AcceptBut.UseVisualStyleBackColor = true;
            this.AcceptBut.Click += new System.EventHandler(this.AcceptBut_Click);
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
            // PartsGroup
            // 
            this.PartsGroup.Controls.Add(this.PartList);
            this.PartsGroup.Controls.Add(this.label11);
            this.PartsGroup.Controls.Add(this.label12);
            this.PartsGroup.Controls.Add(this.label13);
            this.PartsGroup.Controls.Add(this.label14);
            this.PartsGroup.Controls.Add(this.label15);
            this.PartsGroup.Controls.Add(this.label16);
            this.PartsGroup.Controls.Add(this.label17);
            this.PartsGroup.Controls.Add(this.label18);
            this.PartsGroup.Controls.Add(this.label19);
            this.PartsGroup.Controls.Add(this.PartIDField);
            this.PartsGroup.Controls.Add(this.PartDescField);
            this.PartsGroup.Controls.Add(this.NominalXField);
            this.PartsGroup.Controls.Add(this.NominalYField);
            this.PartsGroup.Controls.Add(this.UpperLimitXField);
            this.PartsGroup.Controls.Add(this.UpperLimitYField);
            this.PartsGroup.Controls.Add(this.LowerLimitXField);
            this.PartsGroup.Controls.Add(this.LowerLimitYField);
            this.PartsGroup.Controls.Add(this.PictureNameField);
            this.PartsGroup.Controls.Add(this.PDFFileNameField);
            this.PartsGroup.Controls.Add(this.PartPicture);
            this.PartsGroup.Controls.Add(this.NewPartBut);
            this.PartsGroup.Controls.Add(this.SavePartBut);
            this.PartsGroup.Controls.Add(this.DeletePartBut);
            this.PartsGroup.Location = new System.Drawing.Point(12, 260);
            this.PartsGroup.Name = "PartsGroup";
            this.PartsGroup.Size = new System.Drawing.Size(620, 290);
            this.PartsGroup.TabIndex = 7;
            this.PartsGroup.TabStop = false;
            this.PartsGroup.Text = "Parts";
            // 
            // PartList
            // 
            this.PartList.Location = new System.Drawing.Point(10, 20);
            this.PartList.Name = "PartList";
            this.PartList.Size = new System.Drawing.Size(150, 264);
            this.PartList.TabIndex = 0;
            this.PartList.SelectedIndexChanged += new System.EventHandler(this.PartList_SelectedIndexChanged);
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(175, 23);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(42, 13);
            this.label11.TabIndex = 1;
            this.label11.Text = "Part ID";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(175, 51);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(66, 13);
            this.label12.TabIndex = 2;
            this.label12.Text = "Description";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(260, 80);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(6, 13);
            this.label13.TabIndex = 3;
            this.label13.Text = "X";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(340, 80);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(6, 13);
            this.label14.TabIndex = 4;
            this.label14.Text = "Y";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(175, 99);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(42, 13);
            this.label15.TabIndex = 5;
            this.label15.Text = "Nominal";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(175, 127);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(66, 13);
            this.label16.TabIndex = 6;
            this.label16.Text = "Upper Limit";
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(175, 155);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(66, 13);
            this.label17.TabIndex = 7;
            this.label17.Text = "Lower Limit";
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(175, 187);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(42, 13);
            this.label18.TabIndex = 8;
            this.label18.Text = "Picture";
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(175, 215);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(48, 13);
            this.label19.TabIndex = 9;
            this.label19.Text = "PDF File";
            // 
            // PartIDField
            // 
            this.PartIDField.Location = new System.Drawing.Point(260, 20);
            this.PartIDField.Name = "PartIDField";
            this.PartIDField.Size = new System.Drawing.Size(150, 20);
            this.PartIDField.TabIndex = 10;
            // 
            // PartDescField
            // 
            this.PartDescField.Location = new System.Drawing.Point(260, 48);
            this.PartDescField.Name = "PartDescField";
            this.PartDescField.Size = new System.Drawing.Size(150, 20);
            this.PartDescField.TabIndex = 11;
            // 
            // NominalXField
            // 
            this.NominalXField.Location = new System.Drawing.Point(260, 96);
            this.NominalXField.Name = "NominalXField";
            this.NominalXField.Size = new System.Drawing.Size(70, 20);
            this.NominalXField.TabIndex = 12;
            // 
            // NominalYField
            // 
            this.NominalYField.Location = new System.Drawing.Point(340, 96);
            this.NominalYField.Name = "NominalYField";
            this.NominalYField.Size = new System.Drawing.Size(70, 20);
            this.NominalYField.TabIndex = 13;
            // 
            // UpperLimitXField
            // 
            this.UpperLimitXField.Location = new System.Drawing.Point(260, 124);
            this.UpperLimitXField.Name = "UpperLimitXField";
            this.UpperLimitXField.Size = new System.Drawing.Size(70, 20);
            this.UpperLimitXField.TabIndex = 14;
            // 
            // UpperLimitYField
            // 
            this.UpperLimitYField.Location = new System.Drawing.Point(340, 124);
            this.UpperLimitYField.Name = "UpperLimitYField";
            this.UpperLimitYField.Size = new System.Drawing.Size(70, 20);
            this.UpperLimitYField.TabIndex = 15;
            // 
            // LowerLimitXField
            // 
            this.LowerLimitXField.Location = new System.Drawing.Point(260, 152);
            this.LowerLimitXField.Name = "LowerLimitXField";
            this.LowerLimitXField.Size = new System.Drawing.Size(70, 20);
            this.LowerLimitXField.TabIndex = 16;
            // 
            // LowerLimitYField
            // 
            this.LowerLimitYField.Location = new System.Drawing.Point(340, 152);
            this.LowerLimitYField.Name = "LowerLimitYField";
            this.LowerLimitYField.Size = new System.Drawing.Size(70, 20);
            this.LowerLimitYField.TabIndex = 17;
            // 
            // PictureNameField
            // 
            this.PictureNameField.Location = new System.Drawing.Point(260, 184);
            this.PictureNameField.Name = "PictureNameField";
            this.PictureNameField.Size = new System.Drawing.Size(150, 20);
            this.PictureNameField.TabIndex = 18;
            // 
            // PDFFileNameField
            // 
            this.PDFFileNameField.Location = new System.Drawing.Point(260, 212);
            this.PDFFileNameField.Name = "PDFFileNameField";
            this.PDFFileNameField.Size = new System.Drawing.Size(150, 20);
            this.PDFFileNameField.TabIndex = 19;
            // 
            // PartPicture
            // 
            this.PartPicture.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.PartPicture.Location = new System.Drawing.Point(420, 20);
            this.PartPicture.Name = "PartPicture";
            this.PartPicture.Size = new System.Drawing.Size(190, 260);
            this.PartPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.PartPicture.TabIndex = 20;
            this.PartPicture.TabStop = false;
            // 
            // NewPartBut
            // 
            this.NewPartBut.Location = new System.Drawing.Point(175, 250);
            this.NewPartBut.Name = "NewPartBut";
            this.NewPartBut.Size = new System.Drawing.Size(75, 25);
            this.NewPartBut.TabIndex = 21;
            this.NewPartBut.Text = "New";
            this.NewPartBut.UseVisualStyleBackColor = true;
            this.NewPartBut.Click += new System.EventHandler(this.NewPartBut_Click);
            // 
            // SavePartBut
            // 
            this.SavePartBut.Location = new System.Drawing.Point(255, 250);
            this.SavePartBut.Name = "SavePartBut";
            this.SavePartBut.Size = new System.Drawing.Size(75, 25);
            this.SavePartBut.TabIndex = 22;
            this.SavePartBut.Text = "Save";
            this.SavePartBut.UseVisualStyleBackColor = true;
            this.SavePartBut.Click += new System.EventHandler(this.SavePartBut_Click);
            // 
            // DeletePartBut
            // 
            this.DeletePartBut.Location = new System.Drawing.Point(335, 250);
            this.DeletePartBut.Name = "DeletePartBut";
            this.DeletePartBut.Size = new System.Drawing.Size(75, 25);
            this.DeletePartBut.TabIndex = 23;
            this.DeletePartBut.Text = "Delete";
            this.DeletePartBut.UseVisualStyleBackColor = true;
            this.DeletePartBut.Click += new System.EventHandler(this.DeletePartBut_Click);
            // 
            // GraphGroup
            // 
            this.GraphGroup.Controls.Add(this.label20);
            this.GraphGroup.Controls.Add(this.WidthGraph);
            this.GraphGroup.Controls.Add(this.label21);
            this.GraphGroup.Controls.Add(this.HeightGraph);
            this.GraphGroup.Location = new System.Drawing.Point(644, 260);
            this.GraphGroup.Name = "GraphGroup";
            this.GraphGroup.Size = new System.Drawing.Size(320, 290);
            this.GraphGroup.TabIndex = 10;
            this.GraphGroup.TabStop = false;
            this.GraphGroup.Text = "Tolerance";
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(10, 18);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(35, 13);
            this.label20.TabIndex = 0;
            this.label20.Text = "Width";
            // 
            // WidthGraph
            // 
            this.WidthGraph.Location = new System.Drawing.Point(10, 32);
            this.WidthGraph.Name = "WidthGraph";
            this.WidthGraph.Size = new System.Drawing.Size(300, 110);
            this.WidthGraph.TabIndex = 1;
            this.WidthGraph.Paint += new System.Windows.Forms.PaintEventHandler(this.WidthGraph_Paint);
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(10, 152);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(38, 13);
            this.label21.TabIndex = 2;
            this.label21.Text = "Height";
            // 
            // HeightGraph
            // 
            this.HeightGraph.Location = new System.Drawing.Point(10, 166);
            this.HeightGraph.Name = "HeightGraph";
            this.HeightGraph.Size = new System.Drawing.Size(300, 110);
            this.HeightGraph.TabIndex = 3;
            this.HeightGraph.Paint += new System.Windows.Forms.PaintEventHandler(this.HeightGraph_Paint);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(976, 562);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.UnitsBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.PrecisionBox);
            this.Controls.Add(this.RawCheckbox);
            this.Controls.Add(this.PrinterSetupBut);
            this.Controls.Add(this.AcceptBut);
            this.Controls.Add(this.WidthGroup);
            this.Controls.Add(this.HeightGroup);
            this.Controls.Add(this.PartsGroup);
            this.Controls.Add(this.GraphGroup);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Dual Input Virtual DRO";
            this.WidthGroup.ResumeLayout(false);
            this.WidthGroup.PerformLayout();
            this.HeightGroup.ResumeLayout(false);
            this.HeightGroup.PerformLayout();
            this.PartsGroup.ResumeLayout(false);
            this.PartsGroup.PerformLayout();
            this.GraphGroup.ResumeLayout(false);
            this.GraphGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PartPicture)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        public Form1()
        {
            // Must run first, because every later step reads or sets controls.
            InitializeComponent();

            // The width axis is made first so that it is "Axis 0" and height "Axis 1".
            WidthAxis = new VirtualAxis(BaseKey);
            HeightAxis = new VirtualAxis(BaseKey);
            Printer = new BarCodePrinter(BaseKey);
            PartDatabase = new QCPartDatabase("");

            // CreateSubKey opens the key with write access, creating it on first run.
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
                // SetValue stored the int default as a DWORD, so the value reads back as an int.
                Precision = (int)regKey.GetValue(PrecisionRegistryName);
            }

            string WidthPortName = (string)regKey.GetValue(WidthPortRegistryName);
            if (WidthPortName == null)
            {
                // The assignment inside the call sets both the local and the registry value to
                // empty. An empty name means no port is opened at start.
                regKey.SetValue(WidthPortRegistryName, WidthPortName = "");
            }

            string HeightPortName = (string)regKey.GetValue(HeightPortRegistryName);
            if (HeightPortName == null)
            {
                regKey.SetValue(HeightPortRegistryName, HeightPortName = "");
            }

            // Both boxes list the ports present at start-up. Their default DropDown style lets a
            // saved name that is missing from the list still show as text.
            foreach (string s in SerialPort.GetPortNames())
            {
                WidthPortBox.Items.Add(s);
                HeightPortBox.Items.Add(s);
            }
            WidthPortBox.Text = WidthPortName;
            HeightPortBox.Text = HeightPortName;

            // Setting SelectedItem raises SelectedIndexChanged, whose handler writes the value
            // back and calls ShowAxisSettings; that is why regKey is opened above. A stored value
            // not in the list leaves nothing selected and fires no event.
            UnitsBox.SelectedItem = Units;
            // The int is turned into text so it matches one of the "1" to "4" items.
            PrecisionBox.SelectedItem = Precision.ToString();
            // The parts list must be filled before ShowAxisSettings, which calls ShowPart.
            LoadPartList();
            ShowAxisSettings();

            // A failure only shows a message and leaves the field null, so the form still opens.
            if (WidthPortName != "")
            {
                WidthPort = ConnectInputPort(WidthPort, WidthPortName, WidthPortRegistryName);
            }
            if (HeightPortName != "")
            {
                HeightPort = ConnectInputPort(HeightPort, HeightPortName, HeightPortRegistryName);
            }

            if (Printer.PrinterEnabled && (Printer.PortName != ""))
            {
                Exception LastException;
                // Any result other than 1 from PortOpenStatus is reported as a failure, along with
                // the exception message.
                if (Printer.PortOpenStatus(true, out LastException) != 1)
                {
                    MessageBox.Show(String.Format("Unable to open port: {0}.  It may be in use.\n{1}", Printer.PortName, LastException.Message), "Error opening printer port",
                                                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            // Started last, so the first tick finds the axes, the ports and the readouts ready.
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
                // Closing first frees the device, so reconnecting to the same port name can
                // succeed.
                Port.Close();
            }

            try
            {
                Port = new SerialPort(PortName, 9600, Parity.None, 8, StopBits.One);
                Port.Open();
                // Written only after Open succeeds, so a name that cannot be opened is never
                // saved.
                regKey.SetValue(RegistryName, PortName);
                return Port;
            }
            catch (Exception ex)
            {
                MessageBox.Show(String.Format("Unable to open port: {0}\n{1}", PortName, ex.Message), "Error opening input port",
                                                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                // The previous port is already closed, so after a failure the axis gets no input
                // until the next connect.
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

            // Example: Pending "1.25" plus new text "00 IN\n31." gives "1.2500 IN\n31.". The loop
            // handles "1.2500 IN" and returns "31." to wait for the rest.
            Pending += Port.ReadExisting();
            int End;
            while ((End = Pending.IndexOf('\n')) >= 0)
            {
                // Each line is "<value> <units>", e.g. "1.2500 IN" or "31.750 MM".
                string[] Fields = Pending.Substring(0, End).Split(new char[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                double Value;
                // A line without exactly two fields, or whose first field fails TryParse under the
                // current culture, is dropped; it is still consumed below.
                if ((Fields.Length == 2) && Double.TryParse(Fields[0], out Value))
                {
                    // Each line passes its value, the current Raw check box state and its unit
                    // word.
                    Axis.SetRawPosition(Value, RawCheckbox.Checked, Fields[1]);
                }
                // Removes the handled line and its line feed so the loop moves on to the next one.
                Pending = Pending.Substring(End + 1);
            }
            return Pending;
        }

        private void PollTimer_Tick(object sender, EventArgs e)
        {
            // The returned tail is stored back, so a partial line carries over to the next tick.
            WidthInput = ReadInputPort(WidthPort, WidthInput, WidthAxis);
            HeightInput = ReadInputPort(HeightPort, HeightInput, HeightAxis);
            // Runs on every tick, even when no new data arrived.
            ShowPositions();
        }

        private void ShowPositions()
        {
            WidthReadout.Text = WidthAxis.GetPositionString(Units, Precision);
            HeightReadout.Text = HeightAxis.GetPositionString(Units, Precision);
        }

        /// <summary>
        /// Refreshes everything that depends on Units or Precision: the datum labels, the axis
        /// fields, the readouts, the part fields and the graph labels.
        /// </summary>
        private void ShowAxisSettings()
        {
            // The datum value goes to the label, not back into the preset field, so what was typed
            // there stays as typed.
            WidthDatumLabel.Text = WidthAxis.GetDatumPresetStr(Units, Precision);
            WidthScaleFactorField.Text = WidthAxis.ScaleFactor;
            WidthEncoderDirField.Text = WidthAxis.GetEncoderDirStr();

            HeightDatumLabel.Text = HeightAxis.GetDatumPresetStr(Units, Precision);
            HeightScaleFactorField.Text = HeightAxis.ScaleFactor;
            HeightEncoderDirField.Text = HeightAxis.GetEncoderDirStr();

            ShowPositions();
            ShowPart();
            WidthGraph.Invalidate();
            HeightGraph.Invalidate();
        }

        /// <summary>
        /// Fills the list from the parts table and selects none.
        /// </summary>
        private void LoadPartList()
        {
            // Both lists are cleared before the database refills them by reference, which keeps
            // their indexes in step with the list items.
            PartNames.Clear();
            PictureNames.Clear();
            PartDatabase.CreatePartIDList(ref PartNames, ref PictureNames, false, "");
            // Clearing the items drops the selection, so the ShowPart call below blanks the
            // fields.
            PartList.Items.Clear();
            PartList.Items.AddRange(PartNames.ToArray());
            ShowPart();
        }

        /// <summary>
        /// Shows the selected part's values, sizes in the display units, or clears the fields when
        /// no part is selected.
        /// </summary>
        private void ShowPart()
        {
            DataRow Row;
            // When nothing is selected the index is -1; the null-row branch below handles that
            // case.
            PartDatabase.GetRowData(PartList.SelectedIndex, out Row);

            // Image.FromFile keeps the file locked until the image is disposed, so the old image
            // is released before it is replaced.
            if (PartPicture.Image != null)
            {
                PartPicture.Image.Dispose();
                PartPicture.Image = null;
            }

            if (Row == null)
            {
                foreach (TextBox Field in new TextBox[] { PartIDField, PartDescField, NominalXField, NominalYField, UpperLimitXField,
                                                          UpperLimitYField, LowerLimitXField, LowerLimitYField, PictureNameField, PDFFileNameField })
                {
                    Field.Text = "";
                }
                return;
            }

            PartIDField.Text = Row["PartID"].ToString();
            PartDescField.Text = Row["PartDesc"].ToString();
            // Sizes are stored in millimetres (see SavePartBut_Click) and shown in the current
            // units and precision.
            NominalXField.Text = ConvertMeasurement.ConvertMeasurementValue(Row["NominalX"].ToString(), Units, Precision);
            NominalYField.Text = ConvertMeasurement.ConvertMeasurementValue(Row["NominalY"].ToString(), Units, Precision);
            UpperLimitXField.Text = ConvertMeasurement.ConvertMeasurementValue(Row["UpperLimitX"].ToString(), Units, Precision);
            UpperLimitYField.Text = ConvertMeasurement.ConvertMeasurementValue(Row["UpperLimitY"].ToString(), Units, Precision);
            LowerLimitXField.Text = ConvertMeasurement.ConvertMeasurementValue(Row["LowerLimitX"].ToString(), Units, Precision);
            LowerLimitYField.Text = ConvertMeasurement.ConvertMeasurementValue(Row["LowerLimitY"].ToString(), Units, Precision);
            PictureNameField.Text = Row["PictureName"].ToString();
            PDFFileNameField.Text = Row["PDFFileName"].ToString();

            // The path comes from PictureNames at the same index, not from the PictureName column.
            // A missing file leaves the box empty.
            string Picture = (string)PictureNames[PartList.SelectedIndex];
            if (File.Exists(Picture))
            {
                PartPicture.Image = Image.FromFile(Picture);
            }
        }

        private void PartList_SelectedIndexChanged(object sender, EventArgs e)
        {
            ShowPart();

            DataRow Row;
            PartDatabase.GetRowData(PartList.SelectedIndex, out Row);
            // With no part selected the bands keep their old values, but DrawGraph draws nothing
            // then.
            if (Row != null)
            {
                SetGraphRanges(WidthRanges, Row, "NominalX", "LowerLimitX", "UpperLimitX");
                SetGraphRanges(HeightRanges, Row, "NominalY", "LowerLimitY", "UpperLimitY");
            }
            // Counts are cleared on every selection change, including the reselect after Save, so
            // saving a part restarts its tally.
            Array.Clear(WidthCounts, 0, WidthCounts.Length);
            Array.Clear(HeightCounts, 0, HeightCounts.Length);
            WidthGraph.Invalidate();
            HeightGraph.Invalidate();
        }

        /// <summary>
        /// Bands of deviation from nominal: below the lower limit, the lower half of the
        /// tolerance, the middle, the upper half, and above the upper limit.
        /// </summary>
        private static void SetGraphRanges(GraphRange[] Ranges, DataRow Row, string Nominal, string LowerLimit, string UpperLimit)
        {
            // Example: nominal 10, lower 9.9, upper 10.2 gives Lo -0.1 and Hi 0.2.
            double Lo = Convert.ToDouble(Row[LowerLimit]) - Convert.ToDouble(Row[Nominal]);
            double Hi = Convert.ToDouble(Row[UpperLimit]) - Convert.ToDouble(Row[Nominal]);

            // The types are GraphRange's: 0 lower limit, 3 lower range, 1 zero, 4 upper range, 2 upper limit.
            Ranges[0].SetRange(Lo, double.MinValue, 0);
            Ranges[1].SetRange(Lo / 2, Lo, 3);
            Ranges[2].SetRange(Hi / 2, Lo / 2, 1);
            Ranges[3].SetRange(Hi, Hi / 2, 4);
            Ranges[4].SetRange(double.MaxValue, Hi, 2);
        }

        private static void CountDeviation(GraphRange[] Ranges, int[] Counts, double Deviation)
        {
            // The first band whose IsWithinRange accepts the value gets the count. A deviation
            // that no band accepts is not counted.
            for (int i = 0; i < Ranges.Length; i++)
            {
                if (Ranges[i].IsWithinRange(Deviation))
                {
                    Counts[i]++;
                    return;
                }
            }
        }

        /// <summary>
        /// A bar for each band with its count above and its label under it; blank when no part is
        /// selected.
        /// </summary>
        private void DrawGraph(Graphics G, Control Graph, GraphRange[] Ranges, int[] Counts)
        {
            if (PartList.SelectedIndex < 0)
            {
                return;
            }

            StringFormat Centred = new StringFormat();
            Centred.Alignment = StringAlignment.Center;
            // The panel is split into one equal column per band.
            float BandWidth = Graph.ClientSize.Width / (float)Ranges.Length;
            // Top leaves a line above the tallest bar for its count, and Bottom leaves two lines
            // below for the band label.
            float Top = Font.Height;
            float Bottom = Graph.ClientSize.Height - 2 * Font.Height;
            // A floor of 1 avoids dividing by zero when every count is zero; all bars then have
            // zero height.
            int Most = Math.Max(1, Counts.Max());

            for (int i = 0; i < Ranges.Length; i++)
            {
                // Example: counts 0, 2, 8, 1, 0 on the 110 px panel with a 13 px font give Top 13
                // and Bottom 84. The bar for 8 is 71 px and the bar for 2 is 17.75 px.
                float BarHeight = (Bottom - Top) * Counts[i] / Most;
                // The middle band is green, the out-of-limit bands at each end are red, and the
                // two half-tolerance bands are goldenrod.
                Brush BarBrush = (i == 2) ? Brushes.Green : ((i == 0) || (i == 4)) ? Brushes.Red : Brushes.Goldenrod;
                // A 4 px inset on each side leaves gaps between the bars.
                G.FillRectangle(BarBrush, i * BandWidth + 4, Bottom - BarHeight, BandWidth - 8, BarHeight);
                G.DrawString(Counts[i].ToString(), Font, Brushes.Black, new RectangleF(i * BandWidth, Bottom - BarHeight - Font.Height, BandWidth, Font.Height), Centred);
                // The labels use Units, so ShowAxisSettings invalidates the graphs when the units
                // change.
                G.DrawString(Ranges[i].GetPointLabel(Units), Font, Brushes.Black, new RectangleF(i * BandWidth, Bottom, BandWidth, 2 * Font.Height), Centred);
            }
        }

        private void WidthGraph_Paint(object sender, PaintEventArgs e)
        {
            DrawGraph(e.Graphics, WidthGraph, WidthRanges, WidthCounts);
        }

        private void HeightGraph_Paint(object sender, PaintEventArgs e)
        {
            DrawGraph(e.Graphics, HeightGraph, HeightRanges, HeightCounts);
        }

        private void NewPartBut_Click(object sender, EventArgs e)
        {
            // Changing the index raises SelectedIndexChanged, which shows the part. The explicit
            // ShowPart call covers the case where nothing was selected and no event fires.
            PartList.SelectedIndex = -1;
            ShowPart();
        }

        /// <summary>
        /// Adds the part in the fields when none is selected, otherwise writes them over the
        /// selected part. Sizes are entered in the display units and stored in millimetres.
        /// </summary>
        private void SavePartBut_Click(object sender, EventArgs e)
        {
            DataRow NewRow;
            // The new row only holds the converted values until it is either inserted or copied
            // into the selected row.
            PartDatabase.GetNewRow(out NewRow);
            // A value that fails to convert is caught as FormatException before anything is
            // written to the database.
            try
            {
                NewRow["PartID"] = PartIDField.Text;
                NewRow["PartDesc"] = PartDescField.Text;
                NewRow["NominalX"] = ConvertMeasurement.ConvertStingMeasurementToMillimeters(NominalXField.Text, Units);
                NewRow["NominalY"] = ConvertMeasurement.ConvertStingMeasurementToMillimeters(NominalYField.Text, Units);
                NewRow["UpperLimitX"] = ConvertMeasurement.ConvertStingMeasurementToMillimeters(UpperLimitXField.Text, Units);
                NewRow["UpperLimitY"] = ConvertMeasurement.ConvertStingMeasurementToMillimeters(UpperLimitYField.Text, Units);
                NewRow["LowerLimitX"] = ConvertMeasurement.ConvertStingMeasurementToMillimeters(LowerLimitXField.Text, Units);
                NewRow["LowerLimitY"] = ConvertMeasurement.ConvertStingMeasurementToMillimeters(LowerLimitYField.Text, Units);
                NewRow["PictureName"] = PictureNameField.Text;
                NewRow["PDFFileName"] = PDFFileNameField.Text;
            }
            catch (FormatException ex)
            {
                MessageBox.Show(ex.Message, "Floating Point Failure");
                return;
            }

            DataRow Row;
            PartDatabase.GetRowData(PartList.SelectedIndex, out Row);
            // Null for a new part, so any ID entered for it is checked for duplicates.
            string OrigPartID = (Row == null) ? null : Row["PartID"].ToString();

            // An edit that keeps its Part ID matches itself, so only a new or changed ID is checked.
            if ((PartIDField.Text != OrigPartID) && PartDatabase.IsDuplicatePartName(ref NewRow))
            {
                MessageBox.Show(String.Format("Part ID {0} is already in the database.", PartIDField.Text), "Duplicate Part ID",
                                                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (Row == null)
            {
                PartDatabase.InsertPartIntoDatabase(ref NewRow, "");
            }
            else
            {
                // Copying the values keeps the existing row object in the table and updates it in
                // place.
                Row.ItemArray = NewRow.ItemArray;
                PartDatabase.UpdatePartInDatabase(ref Row, OrigPartID, "");
            }

            LoadPartList();
            // Reselecting by ID raises SelectedIndexChanged, which rebuilds the bands and clears
            // the counts.
            PartList.SelectedItem = NewRow["PartID"].ToString();
        }

        /// <summary>
        /// 1 when the axis lies within the part's limits (inclusive, millimetres), 0 when outside,
        /// and -1 when no part is selected.
        /// </summary>
        private static int LimitStatus(VirtualAxis Axis, DataRow Row, string LowerLimit, string UpperLimit)
        {
            if (Row == null)
            {
                return -1;
            }

            // The limits are stored in millimetres, and the native position is compared with them
            // directly. Example: limits 9.9 and 10.2 give 1 at 10.2 and 0 at 10.21.
            double Position = Axis.GetNativePosition();
            if ((Position >= Convert.ToDouble(Row[LowerLimit])) && (Position <= Convert.ToDouble(Row[UpperLimit])))
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Judges the measurement against the selected part and prints its label. Height is on
        /// the label only once the height axis has a reading.
        /// </summary>
        private void AcceptBut_Click(object sender, EventArgs e)
        {
            DataRow Row;
            PartDatabase.GetRowData(PartList.SelectedIndex, out Row);

            // Height is counted as a second axis only once its position is valid.
            int NumAxes = HeightAxis.IsPositionValid() ? 2 : 1;
            // A label is printed even with no part selected; it then has an empty part ID and
            // status -1 for each axis.
            Printer.PrintLabel(WidthAxis.GetPositionString(Units, Precision), LimitStatus(WidthAxis, Row, "LowerLimitX", "UpperLimitX"),
                               HeightAxis.GetPositionString(Units, Precision), LimitStatus(HeightAxis, Row, "LowerLimitY", "UpperLimitY"),
                               (Row == null) ? "" : Row["PartID"].ToString(),
                               System.DateTime.Now.ToShortDateString() + " " + System.DateTime.Now.ToShortTimeString(), Units, NumAxes);

            if (Row != null)
            {
                // Example: with the bands above, a width of 10.03 against nominal 10 gives 0.03,
                // which falls in the middle band.
                CountDeviation(WidthRanges, WidthCounts, WidthAxis.GetNativePosition() - Convert.ToDouble(Row["NominalX"]));
                if (NumAxes == 2)
                {
                    CountDeviation(HeightRanges, HeightCounts, HeightAxis.GetNativePosition() - Convert.ToDouble(Row["NominalY"]));
                }
                WidthGraph.Invalidate();
                HeightGraph.Invalidate();
            }
        }

        private void PrinterSetupBut_Click(object sender, EventArgs e)
        {
            using (BarcodePrinterConfig Config = new BarcodePrinterConfig())
            {
                // Printer is passed by reference, so the dialog may replace the form's printer
                // object. The using block disposes the dialog when it closes.
                Config.LoadFormData(ref Printer);
                Config.ShowDialog(this);
            }
        }

        private void DeletePartBut_Click(object sender, EventArgs e)
        {
            if (PartList.SelectedIndex >= 0)
            {
                // Deletes by list index, which relies on list items and table rows sharing
                // indexes.
                PartDatabase.DeletePartFromDatabase(PartList.SelectedIndex, "");
                LoadPartList();
            }
        }

        private void ApplyAxisSettings(VirtualAxis Axis, TextBox DatumPresetField, TextBox ScaleFactorField, TextBox EncoderDirField)
        {
            // The preset is read in the current display units, and the scale factor is passed as
            // typed text.
            Axis.SetDatumPreset(DatumPresetField.Text, Units);
            Axis.ScaleFactor = ScaleFactorField.Text;
            Axis.SetEncoderDir(EncoderDirField.Text);
            // The refresh shows the values as the axis now holds them.
            ShowAxisSettings();
        }

        private void UnitsBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            Units = UnitsBox.Text;
            // Saved at once, so the choice carries over to the next start.
            regKey.SetValue(UnitsRegistryName, Units);
            ShowAxisSettings();
        }

        private void PrecisionBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The list is a DropDownList holding only "1" to "4", so the text always converts.
            Precision = Convert.ToInt32(PrecisionBox.Text);
            regKey.SetValue(PrecisionRegistryName, Precision);
            ShowAxisSettings();
        }

        private void WidthConnectBut_Click(object sender, EventArgs e)
        {
            // Uses whatever text is in the box, typed or chosen from the list.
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
            // Only the readouts are refreshed; the graphs and the datum label are not redrawn.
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
