/*
 * A modal settings dialog that edits a label printer's enable flag, serial port, text field
 * positions and barcode options. LoadFormData must run first: it stores the printer, fills the
 * port list and copies every setting into the controls. OK and Test Print both call
 * UpdatePrinterData, which writes the controls back into the stored printer and reopens the port
 * when a different one was picked. OK closes the dialog only when that write succeeds, and Test
 * Print prints a sample label only then. Cancel closes without writing, but values saved earlier
 * by Test Print stay on the printer.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dual_Input_Virtual_DRO
{
    public class BarcodePrinterConfig : Form
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Port name as it was when the form loaded; UpdatePrinterData compares the combo box text
        /// to it to decide whether the port must be closed and reopened.
        /// </summary>
        private String OriginalSerialPortName;
        /// <summary>
        /// Printer set by LoadFormData; OK and Test Print write the form into it.
        /// </summary>
        BarCodePrinter PrinterPtr;

        private Panel MainPanel;
        private CheckBox PrinterEnableCheckbox;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private Label label5;
        private Label label6;
        private Label label7;
        private Label label8;
        private Label label9;
        private Label label10;
        private TextBox WidthXPosField;
        private TextBox WidthYPosField;
        private TextBox HeightYPosField;
        private TextBox HeightXPosField;
        private TextBox TimestampYPosField;
        private TextBox TimestampXPosField;
        private TextBox IDYPosField;
        private TextBox IDXPosField;
        private TextBox BarcodeYPosField;
        private TextBox BarcodeXPosField;
        private CheckBox UseBarcodeCheckbox;
        private CheckBox HumanReadableCheckbox;
        private Button OKBut;
        private Button CancelBut;
        private ComboBox SerialPortListField;		
        private Panel BarCodeControlPanel;
        private Label label11;
        private TextBox BarcodeHeightField;
        private Label label12;
        private Button TestPrintBut;

        /// <summary>
        /// Builds the controls: the position fields sit on MainPanel, the barcode fields on
        /// BarCodeControlPanel inside it, and the checkbox and buttons on the form itself.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BarcodePrinterConfig));
            this.PrinterEnableCheckbox = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.WidthXPosField = new System.Windows.Forms.TextBox();
            this.WidthYPosField = new System.Windows.Forms.TextBox();
            this.HeightYPosField = new System.Windows.Forms.TextBox();
            this.HeightXPosField = new System.Windows.Forms.TextBox();
            this.TimestampYPosField = new System.Windows.Forms.TextBox();
            this.TimestampXPosField = new System.Windows.Forms.TextBox();
            this.IDYPosField = new System.Windows.Forms.TextBox();
            this.IDXPosField = new System.Windows.Forms.TextBox();
            this.BarcodeYPosField = new System.Windows.Forms.TextBox();
            this.BarcodeXPosField = new System.Windows.Forms.TextBox();
            this.UseBarcodeCheckbox = new System.Windows.Forms.CheckBox();
            this.HumanReadableCheckbox = new System.Windows.Forms.CheckBox();
            this.OKBut = new System.Windows.Forms.Button();
            this.CancelBut = new System.Windows.Forms.Button();
            this.BarCodeControlPanel = new System.Windows.Forms.Panel();
            this.label11 = new System.Windows.Forms.Label();
            this.BarcodeHeightField = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.SerialPortListField = new System.Windows.Forms.ComboBox();
            this.MainPanel = new System.Windows.Forms.Panel();
            this.TestPrintBut = new System.Windows.Forms.Button();
            this.BarCodeControlPanel.SuspendLayout();
            this.MainPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // PrinterEnableCheckbox
            // 
            this.PrinterEnableCheckbox.AutoSize = true;
            this.PrinterEnableCheckbox.Location = new System.Drawing.Point(50, 27);
            this.PrinterEnableCheckbox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.PrinterEnableCheckbox.Name = "PrinterEnableCheckbox";
            this.PrinterEnableCheckbox.Size = new System.Drawing.Size(137, 24);
            this.PrinterEnableCheckbox.TabIndex = 0;
            this.PrinterEnableCheckbox.Text = "Printer Enabled";
            this.PrinterEnableCheckbox.UseVisualStyleBackColor = true;
            this.PrinterEnableCheckbox.CheckedChanged += new System.EventHandler(this.PrinterEnableCheckbox_CheckedChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(5, 62);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(96, 20);
            this.label1.TabIndex = 1;
            this.label1.Text = "Width X Pos";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(5, 94);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(96, 20);
            this.label2.TabIndex = 2;
            this.label2.Text = "Width Y Pos";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(293, 94);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(102, 20);
            this.label3.TabIndex = 4;
            this.label3.Text = "Height Y Pos";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(293, 62);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(102, 20);
            this.label4.TabIndex = 3;
            this.label4.Text = "Height X Pos";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(293, 166);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(133, 20);
            this.label5.TabIndex = 8;
            this.label5.Text = "Timestamp Y Pos";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(293, 134);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(133, 20);
            this.label6.TabIndex = 7;
            this.label6.Text = "Timestamp X Pos";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(5, 166);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(72, 20);
            this.label7.TabIndex = 6;
            this.label7.Text = "ID Y Pos";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(5, 134);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(72, 20);
            this.label8.TabIndex = 5;
            this.label8.Text = "ID X Pos";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(22, 58);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(115, 20);
            this.label9.TabIndex = 10;
            this.label9.Text = "Barcode Y Pos";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(22, 26);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(115, 20);
            this.label10.TabIndex = 9;
            this.label10.Text = "Barcode X Pos";
            // 
            // WidthXPosField
            // 
            this.WidthXPosField.Location = new System.Drawing.Point(162, 59);
            this.WidthXPosField.Name = "WidthXPosField";
            this.WidthXPosField.Size = new System.Drawing.Size(108, 26);
            this.WidthXPosField.TabIndex = 11;
            // 
            // WidthYPosField
            // 
            this.WidthYPosField.Location = new System.Drawing.Point(162, 91);
            this.WidthYPosField.Name = "WidthYPosField";
            this.WidthYPosField.Size = new System.Drawing.Size(108, 26);
            this.WidthYPosField.TabIndex = 12;
            // 
            // HeightYPosField
            // 
            this.HeightYPosField.Location = new System.Drawing.Point(450, 91);
            this.HeightYPosField.Name = "HeightYPosField";
            this.HeightYPosField.Size = new System.Drawing.Size(108, 26);
            this.HeightYPosField.TabIndex = 14;
            // 
            // HeightXPosField
            // 
            this.HeightXPosField.Location = new System.Drawing.Point(450, 59);
            this.HeightXPosField.Name = "HeightXPosField";
            this.HeightXPosField.Size = new System.Drawing.Size(108, 26);
            this.HeightXPosField.TabIndex = 13;
            // 
            // TimestampYPosField
            // 
            this.TimestampYPosField.Location = new System.Drawing.Point(450, 163);
            this.TimestampYPosField.Name = "TimestampYPosField";
            this.TimestampYPosField.Size = new System.Drawing.Size(108, 26);
            this.TimestampYPosField.TabIndex = 18;
            // 
            // TimestampXPosField
            // 
            this.TimestampXPosField.Location = new System.Drawing.Point(450, 131);
            this.TimestampXPosField.Name = "TimestampXPosField";
            this.TimestampXPosField.Size = new System.Drawing.Size(108, 26);
            this.TimestampXPosField.TabIndex = 17;
            // 
            // IDYPosField
            // 
            this.IDYPosField.Location = new System.Drawing.Point(162, 163);
            this.IDYPosField.Name = "IDYPosField";
            this.IDYPosField.Size = new System.Drawing.Size(108, 26);
            this.IDYPosField.TabIndex = 16;
            // 
            // IDXPosField
            // 
            this.IDXPosField.Location = new System.Drawing.Point(162, 131);
            this.IDXPosField.Name = "IDXPosField";
            this.IDXPosField.Size = new System.Drawing.Size(108, 26);
            this.IDXPosField.TabIndex = 15;
            // 
            // BarcodeYPosField
            // 
            this.BarcodeYPosField.Location = new System.Drawing.Point(179, 55);
            this.BarcodeYPosField.Name = "BarcodeYPosField";
            this.BarcodeYPosField.Size = new System.Drawing.Size(108, 26);
            this.BarcodeYPosField.TabIndex = 20;
            // 
            // BarcodeXPosField
            // 
            this.BarcodeXPosField.Location = new System.Drawing.Point(179, 23);
            this.BarcodeXPosField.Name = "BarcodeXPosField";
            this.BarcodeXPosField.Size = new System.Drawing.Size(108, 26);
            this.BarcodeXPosField.TabIndex = 19;
            // 
            // UseBarcodeCheckbox
            // 
            this.UseBarcodeCheckbox.AutoSize = true;
            this.UseBarcodeCheckbox.Location = new System.Drawing.Point(314, 25);
            this.UseBarcodeCheckbox.Name = "UseBarcodeCheckbox";
            this.UseBarcodeCheckbox.Size = new System.Drawing.Size(121, 24);
            this.UseBarcodeCheckbox.TabIndex = 21;
            this.UseBarcodeCheckbox.Text = "Use Barcode";
            this.UseBarcodeCheckbox.UseVisualStyleBackColor = true;
            // 
            // HumanReadableCheckbox
            // 
            this.HumanReadableCheckbox.AutoSize = true;
            this.HumanReadableCheckbox.Location = new System.Drawing.Point(314, 57);
            this.HumanReadableCheckbox.Name = "HumanReadableCheckbox";
            this.HumanReadableCheckbox.Size = new System.Drawing.Size(153, 24);
            this.HumanReadableCheckbox.TabIndex = 22;
            this.HumanReadableCheckbox.Text = "Human Readable";
            this.HumanReadableCheckbox.UseVisualStyleBackColor = true;
            // 
            // OKBut
            // 
            this.OKBut.Location = new System.Drawing.Point(175, 478);
            this.OKBut.Name = "OKBut";
            this.OKBut.Size = new System.Drawing.Size(75, 37);
            this.OKBut.TabIndex = 23;
            this.OKBut.Text = "OK";
            this.OKBut.UseVisualStyleBackColor = true;
            this.OKBut.Click += new System.EventHandler(this.OKBut_Click);
            // 
            // CancelBut
            // 
            this.CancelBut.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelBut.Location = new System.Drawing.Point(420, 478);
            this.CancelBut.Name = "CancelBut";
            this.CancelBut.Size = new System.Drawing.Size(75, 37);
            this.CancelBut.TabIndex = 24;
            this.CancelBut.Text = "Cancel";
            this.CancelBut.UseVisualStyleBackColor = true;
            // 
            // BarCodeControlPanel
            // 
            this.BarCodeControlPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.BarCodeControlPanel.Controls.Add(this.label11);
            this.BarCodeControlPanel.Controls.Add(this.BarcodeHeightField);
            this.BarCodeControlPanel.Controls.Add(this.BarcodeXPosField);
            this.BarCodeControlPanel.Controls.Add(this.label10);
            this.BarCodeControlPanel.Controls.Add(this.label9);
            this.BarCodeControlPanel.Controls.Add(this.HumanReadableCheckbox);
            this.BarCodeControlPanel.Controls.Add(this.BarcodeYPosField);
            this.BarCodeControlPanel.Controls.Add(this.UseBarcodeCheckbox);
            this.BarCodeControlPanel.Location = new System.Drawing.Point(44, 224);
            this.BarCodeControlPanel.Name = "BarCodeControlPanel";
            this.BarCodeControlPanel.Size = new System.Drawing.Size(495, 143);
            this.BarCodeControlPanel.TabIndex = 25;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(22, 90);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(120, 20);
            this.label11.TabIndex = 23;
            this.label11.Text = "Barcode Height";
            // 
            // BarcodeHeightField
            // 
            this.BarcodeHeightField.Location = new System.Drawing.Point(179, 87);
            this.BarcodeHeightField.Name = "BarcodeHeightField";
            this.BarcodeHeightField.Size = new System.Drawing.Size(108, 26);
            this.BarcodeHeightField.TabIndex = 24;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(7, 16);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(82, 20);
            this.label12.TabIndex = 26;
            this.label12.Text = "Serial Port";
            // 
            // SerialPortListField
            // 
            this.SerialPortListField.FormattingEnabled = true;
            this.SerialPortListField.Location = new System.Drawing.Point(108, 13);
            this.SerialPortListField.Name = "SerialPortListField";
            this.SerialPortListField.Size = new System.Drawing.Size(121, 28);
            this.SerialPortListField.TabIndex = 27;
            // 
            // MainPanel
            // 
            this.MainPanel.Controls.Add(this.SerialPortListField);
            this.MainPanel.Controls.Add(this.BarCodeControlPanel);
            this.MainPanel.Controls.Add(this.label12);
            this.MainPanel.Controls.Add(this.label6);
            this.MainPanel.Controls.Add(this.label1);
            this.MainPanel.Controls.Add(this.TimestampYPosField);
            this.MainPanel.Controls.Add(this.label2);
            this.MainPanel.Controls.Add(this.TimestampXPosField);
            this.MainPanel.Controls.Add(this.label4);
            this.MainPanel.Controls.Add(this.IDYPosField);
            this.MainPanel.Controls.Add(this.label3);
            this.MainPanel.Controls.Add(this.IDXPosField);
            this.MainPanel.Controls.Add(this.label8);
            this.MainPanel.Controls.Add(this.HeightYPosField);
            this.MainPanel.Controls.Add(this.label7);
            this.MainPanel.Controls.Add(this.HeightXPosField);
            this.MainPanel.Controls.Add(this.label5);
            this.MainPanel.Controls.Add(this.WidthYPosField);
            this.MainPanel.Controls.Add(this.WidthXPosField);
            this.MainPanel.Location = new System.Drawing.Point(39, 68);
            this.MainPanel.Name = "MainPanel";
            this.MainPanel.Size = new System.Drawing.Size(588, 385);
            this.MainPanel.TabIndex = 28;
            // 
            // TestPrintBut
            // 
            this.TestPrintBut.Location = new System.Drawing.Point(286, 478);
            this.TestPrintBut.Name = "TestPrintBut";
            this.TestPrintBut.Size = new System.Drawing.Size(98, 37);
            this.TestPrintBut.TabIndex = 30;
            this.TestPrintBut.Text = "Test Print";
            this.TestPrintBut.UseVisualStyleBackColor = true;
            this.TestPrintBut.Click += new System.EventHandler(this.TestPrintBut_Click);
            // 
            // BarcodePrinterConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.CancelBut;
            this.ClientSize = new System.Drawing.Size(670, 533);
            this.Controls.Add(this.TestPrintBut);
            this.Controls.Add(this.MainPanel);
            this.Controls.Add(this.CancelBut);
            this.Controls.Add(this.OKBut);
            this.Controls.Add(this.PrinterEnableCheckbox);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BarcodePrinterConfig";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Label Printer Configuration";
            this.BarCodeControlPanel.ResumeLayout(false);
            this.BarCodeControlPanel.PerformLayout();
            this.MainPanel.ResumeLayout(false);
            this.MainPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        public BarcodePrinterConfig()
        {
            InitializeComponent();
        }

        public void LoadFormData( ref BarCodePrinter Printer )
        {
            this.PrinterPtr = Printer;

            // Disabling MainPanel also disables every field inside it, including the barcode
            // panel, matching what the checkbox handler does later.
            this.MainPanel.Enabled = Printer.PrinterEnabled;
            this.PrinterEnableCheckbox.Checked = Printer.PrinterEnabled;
            this.TestPrintBut.Enabled = Printer.PrinterEnabled;

            this.OriginalSerialPortName = Printer.PortName;
            string[] PortNameList;
            // Ports are appended without clearing the list, so calling LoadFormData twice lists
            // each port twice.
            Printer.GetValidCommPorts( out PortNameList );
            foreach(string s in PortNameList)
            {
                this.SerialPortListField.Items.Add( s );
            }

            // FindString does a case-insensitive prefix match and returns -1 when nothing matches.
            // A saved port missing from the current list therefore leaves nothing selected, and
            // "COM1" could select "COM10" if that comes first.
            if ( Printer.PortName != "" )
            {
                int n = this.SerialPortListField.FindString( Printer.PortName );
                this.SerialPortListField.SelectedIndex = n;
            }
            else
            {
                this.SerialPortListField.SelectedIndex = -1; // select none selected.
            }

            this.WidthXPosField.Text = Printer.WidthXPos.ToString();
            this.WidthYPosField.Text = Printer.WidthYPos.ToString();
            this.HeightXPosField.Text = Printer.HeightXPos.ToString();
            this.HeightYPosField.Text = Printer.HeightYPos.ToString();
            this.IDXPosField.Text = Printer.PartIDXPos.ToString();
            this.IDYPosField.Text = Printer.PartIDYPos.ToString();
            this.TimestampXPosField.Text = Printer.TimeXPos.ToString();
            this.TimestampYPosField.Text = Printer.TimeYPos.ToString();

            this.BarcodeXPosField.Text = Printer.BarCodeXPos.ToString();
            this.BarcodeYPosField.Text = Printer.BarCodeYPos.ToString();
            this.BarcodeHeightField.Text = Printer.BarCodeHeight.ToString();
            this.HumanReadableCheckbox.Checked = Printer.BarcodeHumanReadable;
            this.UseBarcodeCheckbox.Checked = Printer.UseBarCode;
        }

        /// <summary>
        /// Copies the form into the printer and returns false if anything failed. The checkboxes
        /// are always written first. A non-integer or out-of-range field stops parsing there, so
        /// fields before it keep their new values and later ones keep their old ones.
        /// </summary>
        private bool UpdatePrinterData( ref BarCodePrinter Printer )
        {
            // Starts true and each failure below clears it, so a bad number and a failed port can
            // both be reported in one call.
            bool FormDataValid = true;

            Printer.PrinterEnabled = this.PrinterEnableCheckbox.Checked;
            Printer.UseBarCode = this.UseBarcodeCheckbox.Checked;
            Printer.BarcodeHumanReadable = this.HumanReadableCheckbox.Checked;

            try
            {
                Printer.WidthXPos = Convert.ToInt32( this.WidthXPosField.Text );
                Printer.WidthYPos = Convert.ToInt32( this.WidthYPosField.Text );
                Printer.HeightXPos = Convert.ToInt32( this.HeightXPosField.Text );
                Printer.HeightYPos = Convert.ToInt32( this.HeightYPosField.Text );
                Printer.PartIDXPos = Convert.ToInt32( this.IDXPosField.Text );
                Printer.PartIDYPos = Convert.ToInt32( this.IDYPosField.Text );
                Printer.TimeXPos = Convert.ToInt32( this.TimestampXPosField.Text );
                Printer.TimeYPos = Convert.ToInt32( this.TimestampYPosField.Text );
                Printer.BarCodeXPos = Convert.ToInt32( this.BarcodeXPosField.Text );
                Printer.BarCodeYPos = Convert.ToInt32( this.BarcodeYPosField.Text );
                Printer.BarCodeHeight = Convert.ToInt32( this.BarcodeHeightField.Text );
            }
            catch ( Exception fe ) when ( fe is FormatException || fe is OverflowException )
            {
                // The printer keeps the fields already assigned before the bad one; the port step
                // below still runs.
                FormDataValid = false;
                MessageBox.Show( String.Format( "Position data must be in numeric integer format.\n{0}", fe.Message ), "Invalid Data", MessageBoxButtons.OK, MessageBoxIcon.Error );
            }

            // The port is reopened only when the selection differs from the loaded name and is not
            // empty. For example, loaded "COM3" and chosen "COM4" closes COM3, sets COM4 and opens
            // it. OriginalSerialPortName is not updated here, so OK after a Test Print repeats the
            // close and reopen.
            if ( (this.OriginalSerialPortName != this.SerialPortListField.Text)
                && (this.SerialPortListField.Text != "") )
            {
                Exception LastException;
                // The current port is closed before the name changes; the result of this close is
                // not checked.
                Printer.PortOpenStatus( false, out LastException );
                Printer.PortName = this.SerialPortListField.Text;
                int Status = Printer.PortOpenStatus( true, out LastException );
                // 0 is treated as a failed open and reports LastException; -1 is reported as no
                // port selected.
                if ( Status == 0 )
                {
                    FormDataValid = false;
                    MessageBox.Show( String.Format( "Unable to open port: {0}.  It may be in use.\n{1}", Printer.PortName, LastException.Message ), "Error opening printer port", MessageBoxButtons.OK, MessageBoxIcon.Error );
                }
                else if ( Status == -1 )
                {
                    FormDataValid = false;
                    MessageBox.Show( "Printer Port Not Selected", "Configuration Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
                }
            }

            return FormDataValid;
        }

        /// <summary>
        /// Keeps the fields and Test Print usable only while printing is enabled.
        /// </summary>
        private void PrinterEnableCheckbox_CheckedChanged(object sender, EventArgs e)
        {
            this.MainPanel.Enabled = this.PrinterEnableCheckbox.Checked;
            this.TestPrintBut.Enabled = this.PrinterEnableCheckbox.Checked;
        }

        private void OKBut_Click(object sender, EventArgs e)
        {
            // On failure the dialog stays open so the user can correct the fields, although values
            // that parsed are already stored on the printer.
            if ( UpdatePrinterData( ref this.PrinterPtr ) )
            {
                this.Close();
            }
        }

        private void TestPrintBut_Click(object sender, EventArgs e)
        {
            // The form is saved into the printer before printing, so the test label uses the new
            // positions and port, and Cancel afterward does not undo them.
            if ( UpdatePrinterData( ref this.PrinterPtr ) )
            {
                // Prints with fixed sample arguments plus the current short date and time as the
                // timestamp.
                this.PrinterPtr.PrintLabel( "3.00", 0, "6.00",0, "Test Print", System.DateTime.Now.ToShortDateString() + " " + System.DateTime.Now.ToShortTimeString(), "Inches", 2 );
            }
        }
    }
}
