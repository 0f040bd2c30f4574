/*
 * Implements a fixed dialog that calibrates up to eight switch or button positions of a
 * remote-control channel. While a measurement runs, timer1 polls Controller_Com every 50 ms. It
 * shows the second PWM reading as a percentage on a display-only track bar and a marker point, and
 * uses the first reading to colour the retracted and extended indicators. Clicking a numbered slot
 * label stores the current second reading into Data_Ctrl.PW_Pos. Data_Ctrl is the shared state:
 * Set_Controls, Set_Indicators, Set_Colors and Set_OK_Button redraw from it, Load and Abbruch
 * reload it from HKEY_CURRENT_USER under rk_RC_Data, and OK writes it back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace FahrwerksControllerSetup
{
    /// <summary>
    /// Slot numbering used throughout: ctrl_Sw[n + 1] and indicator_sw[n] both belong to PW_Pos[n],
    /// for n from 0 to 7. ctrl_Sw[0] is an extra status label with no slot of its own.
    /// </summary>
    public class PWM_Kalibrierung : Form
    {
        /// <summary>
        /// Container that owns timer1 and toolTip1, so Dispose releases both together with the
        /// form.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Button button_OK;
        private Button button_Abort;
        private Label label_signal;
        private TextBox textBox1;
        private Timer timer1;
        public Button button3;
        private Label label2;
        private TextBox textBox2;
        private Label label3;
        private TrackBar trackBar1;
        private TextBox textBox3;
        private Label indicator_fw_ein;
        private Label label16;
        private Label label17;
        public Panel panel1;
        public Panel panel2;
        /// <summary>
        /// Nine labels built in Def_Controls: entries 1 to 8 are the clickable slot buttons, and
        /// entry 0 is the wide "-" label that Set_Colors only colours.
        /// </summary>
        private Label[] ctrl_Sw;
        /// <summary>
        /// Eight marker labels in panel1, one per slot, placed along the track bar at the stored
        /// PWM value of their slot.
        /// </summary>
        private Label[] indicator_sw;
        private Label indicator_fw_aus;
        private Label label_Swpos;
	/// <summary>
	/// Supplies PWM_Wert1, PWM_Wert2, the poll command and error texts. The constructor clears it,
	/// and Set_Colors already reads it during Load through PW_Match, so the owner has to assign it
	/// before the form is shown.
	/// </summary>
	public Ctrl_Com Controller_Com;
	/// <summary>
	/// Second reading converted to percent and clamped to the track bar range; written only in
	/// timer1_Tick.
	/// </summary>
	private int PWM_Proz;
        /// <summary>
        /// Shared calibration record: Anz_RC_Sw (slot count 0 to 8), RC_Sw_Typ (combo index) and
        /// PW_Pos[8], where 0 marks an empty slot. It must be assigned before Load, because
        /// Load_FCS_Regs writes into it straight away.
        /// </summary>
        public FCS_Daten Data_Ctrl;
        /// <summary>
        /// X coordinate in panel1 coordinates, computed by Set_Akt_X_Pos from a PWM value.
        /// </summary>
        private int akt_x_Pos;
        /// <summary>
        /// Top-left point for a 10 px indicator centred on akt_x_Pos. ctrl_sw_Click reads it when
        /// it stores a slot, so it must reflect the latest reading at that moment.
        /// </summary>
        private Point akt_Indicator_Point;
        /// <summary>
        /// True while a measurement runs. timer1_Tick does nothing when it is false, and it is
        /// cleared by button3_Click, OK, Abbruch and the error branch of the tick.
        /// </summary>
        private bool Run_Mode;
        /// <summary>
        /// Palette for the slot states: grey for an empty slot, blue for a stored slot or an
        /// inactive indicator, green for the slot that matches the live reading or for the active
        /// landing-gear indicator.
        /// </summary>
        private Color Color_Red;
        private Color Color_Green;
        private Color Color_Blue;
        private Color Color_Grey;
        private Color Color_Orange;
        public ToolTip toolTip1;
        private Label label_Switch;
        public Panel panel3;
        private Label label_Sw_Num;
        private Label label_Sw_Typ;
        private ComboBox comboBox_Anz;
	    public ComboBox comboBox_RCTyp;
	    /// <summary>
	    /// Subkey path below HKEY_CURRENT_USER used by both Save_FCS_Regs and Load_FCS_Regs; it has
	    /// to be set before Load runs.
	    /// </summary>
	    public String rk_RC_Data;       
	    /// <summary>
	    /// Captions that button3 switches between when a measurement starts or stops; Load
	    /// reapplies the start caption.
	    /// </summary>
	    public String button3_start_text;       
	    public String button3_stop_text;       

        public PWM_Kalibrierung()
        {
            InitializeComponent();
	    // Def_Controls has to follow InitializeComponent, because it adds its labels to panel1 and
	    // panel2, which only exist afterwards.
	    Def_Controls();
            Controller_Com = null;          // Zeiger auf globales Controller-Com-Object löschen.            
            // Colour values used by Set_Colors and timer1_Tick; Color_Blue is the same value
            // Def_Controls gives every indicator at creation.
            Color_Red = Color.FromArgb (255, 128, 128);
            Color_Green = Color.FromArgb (128, 255, 128);
            Color_Blue = Color.FromArgb (128, 128, 255);
            Color_Grey = Color.DarkGray;
            Color_Orange = Color.FromArgb (255, 192, 128);
	    Run_Mode = false;
            button3_start_text = "Messung starten";          
            button3_stop_text  = "Messung stoppen";        
         }

        /// <summary>
        /// Disposes the components container only on an explicit Dispose call and passes the same
        /// flag on to the base form in both branches.
        /// </summary>
        protected override void Dispose (bool disposing)
        {
          if (disposing)
            {
            if (components != null) {
              components.Dispose ();
              }

            base.Dispose (true);
            }
          else
            {
            base.Dispose (false);
            }
          }

        /// <summary>
        /// Builds the fixed controls, their positions, tooltips and event wiring. The slot labels
        /// and indicators are added later at runtime by Def_Controls.
        /// </summary>
        private void InitializeComponent ()
        {
            this.components = new System.ComponentModel.Container ();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager (typeof (PWM_Kalibrierung));
            this.button_OK = new System.Windows.Forms.Button ();
            this.button_Abort = new System.Windows.Forms.Button ();
            this.label_signal = new System.Windows.Forms.Label ();
            this.textBox1 = new System.Windows.Forms.TextBox ();
            this.timer1 = new System.Windows.Forms.Timer (this.components);
            this.button3 = new System.Windows.Forms.Button ();
            this.label2 = new System.Windows.Forms.Label ();
            this.textBox2 = new System.Windows.Forms.TextBox ();
            this.label3 = new System.Windows.Forms.Label ();
            this.trackBar1 = new System.Windows.Forms.TrackBar ();
            this.textBox3 = new System.Windows.Forms.TextBox ();
            this.indicator_fw_ein = new System.Windows.Forms.Label ();
            this.label16 = new System.Windows.Forms.Label ();
            this.label17 = new System.Windows.Forms.Label ();
            this.panel1 = new System.Windows.Forms.Panel ();
            this.indicator_fw_aus = new System.Windows.Forms.Label ();
            this.panel2 = new System.Windows.Forms.Panel ();
            this.label_Swpos = new System.Windows.Forms.Label ();
            this.toolTip1 = new System.Windows.Forms.ToolTip (this.components);
            this.panel3 = new System.Windows.Forms.Panel ();
            this.comboBox_RCTyp = new System.Windows.Forms.ComboBox();
            this.label_Sw_Typ = new System.Windows.Forms.Label ();
            this.comboBox_Anz = new System.Windows.Forms.ComboBox ();
            this.label_Sw_Num = new System.Windows.Forms.Label ();
            this.label_Switch = new System.Windows.Forms.Label ();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // button_OK
            // 
            this.button_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            // OK starts disabled and stays so until Set_OK_Button finds every used slot filled.
            // Through DialogResult.OK, closing via this button reports OK to the caller.
            this.button_OK.Enabled = false;
            this.button_OK.Location = new System.Drawing.Point(157, 343);
            this.button_OK.Name = "button_OK";
            this.button_OK.Size = new System.Drawing.Size(75, 23);
            this.button_OK.TabIndex = 0;
            this.button_OK.Text = "OK";
            this.button_OK.UseVisualStyleBackColor = true;
            this.button_OK.Click += new System.EventHandler (this.button_OK_Click);
            // 
            // button_Abort
            // 
            this.button_Abort.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_Abort.Location = new System.Drawing.Point(298, 343);
            this.button_Abort.Name = "button_Abort";
            this.button_Abort.Size = new System.Drawing.Size(75, 23);
            this.button_Abort.TabIndex = 1;
            this.button_Abort.Text = "Abbruch";
            this.button_Abort.UseVisualStyleBackColor = true;
            this.button_Abort.Click += new System.EventHandler (this.button_Abort_Click);
            // 
            // label_signal
            // 
            this.label_signal.AutoSize = true;
            this.label_signal.Font = new System.Drawing.Font ("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_signal.Location = new System.Drawing.Point (157, 8);
            this.label_signal.Name = "label_signal";
            this.label_signal.Size = new System.Drawing.Size (185, 13);
            this.label_signal.TabIndex = 2;
            this.label_signal.Text = "Signale von der Fernsteuerung:";
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point (423, 327);
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.Size = new System.Drawing.Size (102, 20);
            this.textBox1.TabIndex = 3;
            // textBox1, textBox2, label2 and label3 are hidden. timer1_Tick still writes the raw
            // readings with their error counters into the two boxes.
            this.textBox1.Visible = false;
            // 
            // timer1
            // 
            this.timer1.Interval = 50;
            this.timer1.Tick += new System.EventHandler (this.timer1_Tick);
            // 
            // button3
            // 
            this.button3.Font = new System.Drawing.Font ("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button3.Location = new System.Drawing.Point (200, 36);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size (126, 81);
            this.button3.TabIndex = 4;
            this.button3.Text = "Messung starten";
            this.toolTip1.SetToolTip (this.button3, "Hiermit kann die Kallibrierung des Fahrwerks-Controller\r\ngestartet bzw. gestoppt werden.");
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler (this.button3_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point (352, 330);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size (72, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = "PWM-Wert 1:";
            this.label2.Visible = false;
            // 
            // textBox2
            // 
            this.textBox2.Location = new System.Drawing.Point (423, 352);
            this.textBox2.Name = "textBox2";
            this.textBox2.ReadOnly = true;
            this.textBox2.Size = new System.Drawing.Size (102, 20);
            this.textBox2.TabIndex = 6;
            this.textBox2.Visible = false;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point (352, 355);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size (72, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "PWM-Wert 2:";
            this.label3.Visible = false;
            // 
            // trackBar1
            // 
            this.trackBar1.AutoSize = false;
            // Disabled, so the bar only displays values. Its -160 to 160 range is the percent
            // offset of the second reading from 3000, and Set_Akt_X_Pos derives marker positions
            // from the bar's size and range.
            this.trackBar1.Enabled = false;
            this.trackBar1.LargeChange = 10;
            this.trackBar1.Location = new System.Drawing.Point (24, 70);
            this.trackBar1.Maximum = 160;
            this.trackBar1.Minimum = -160;
            this.trackBar1.Name = "trackBar1";
            this.trackBar1.Size = new System.Drawing.Size (394, 31);
            this.trackBar1.TabIndex = 7;
            this.trackBar1.TickFrequency = 10;
            this.trackBar1.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
            // 
            // textBox3
            // 
            this.textBox3.Location = new System.Drawing.Point (437, 81);
            this.textBox3.Name = "textBox3";
            this.textBox3.ReadOnly = true;
            this.textBox3.Size = new System.Drawing.Size (41, 20);
            this.textBox3.TabIndex = 8;
            // 
            // indicator_fw_ein
            // 
            this.indicator_fw_ein.BackColor = System.Drawing.Color.DarkGray;
            this.indicator_fw_ein.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.indicator_fw_ein.Location = new System.Drawing.Point (26, 111);
            this.indicator_fw_ein.Name = "indicator_fw_ein";
            this.indicator_fw_ein.Size = new System.Drawing.Size (200, 18);
            this.indicator_fw_ein.TabIndex = 9;
            this.indicator_fw_ein.Text = "Fw eingefahren";
            this.indicator_fw_ein.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point (15, 70);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size (36, 13);
            this.label16.TabIndex = 11;
            this.label16.Text = "-160%";
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point (383, 70);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size (39, 13);
            this.label17.TabIndex = 11;
            this.label17.Text = "+160%";
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            // panel1 also becomes the parent of the eight slot indicators, so their coordinates
            // share the track bar's coordinate space.
            this.panel1.Controls.Add (this.indicator_fw_aus);
            this.panel1.Controls.Add (this.indicator_fw_ein);
            this.panel1.Controls.Add (this.label17);
            this.panel1.Controls.Add (this.label16);
            this.panel1.Controls.Add (this.label_signal);
            this.panel1.Controls.Add (this.textBox3);
            this.panel1.Controls.Add (this.trackBar1);
            this.panel1.Location = new System.Drawing.Point (12, 172);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size (503, 151);
            this.panel1.TabIndex = 12;
            this.toolTip1.SetToolTip (this.panel1, "Dieser Bereich dient zur optischen Anzeige der der \r\nverschiedenen Schalter- bzw" +
                    ". Tasterpositionen.\r\n(Vergleichbar mit einem Ausschlag eines Seitenruders.)\r\n");
            // 
            // indicator_fw_aus
            // 
            this.indicator_fw_aus.BackColor = System.Drawing.Color.DarkGray;
            this.indicator_fw_aus.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.indicator_fw_aus.Location = new System.Drawing.Point (224, 111);
            this.indicator_fw_aus.Name = "indicator_fw_aus";
            this.indicator_fw_aus.Size = new System.Drawing.Size (200, 18);
            this.indicator_fw_aus.TabIndex = 9;
            this.indicator_fw_aus.Text = "Fw ausgefahren";
            this.indicator_fw_aus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panel2
            // 
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel2.Controls.Add (this.label_Swpos);
            // panel2 holds the slot buttons. It is enabled only during a measurement, so slots can
            // only be stored or cleared while readings are being polled.
            this.panel2.Enabled = false;
            this.panel2.Location = new System.Drawing.Point (351, 12);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size (164, 149);
            this.panel2.TabIndex = 14;
            this.toolTip1.SetToolTip (this.panel2, "Hier wird mittels Mausklick die aktuelle Tasterbetätigung (A1, A2, \r\nB1 oder B2) " +
                    "übernommen.");
            // 
            // label_Swpos
            // 
            this.label_Swpos.AutoSize = true;
            this.label_Swpos.Font = new System.Drawing.Font ("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_Swpos.Location = new System.Drawing.Point (34, 7);
            this.label_Swpos.Name = "label_Swpos";
            this.label_Swpos.Size = new System.Drawing.Size (98, 13);
            this.label_Swpos.TabIndex = 15;
            this.label_Swpos.Text = "Schalterstellung";
            // 
            // toolTip1
            // 
            this.toolTip1.AutomaticDelay = 300;
            this.toolTip1.AutoPopDelay = 8000;
            this.toolTip1.InitialDelay = 300;
            this.toolTip1.IsBalloon = true;
            this.toolTip1.ReshowDelay = 60;
            this.toolTip1.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.toolTip1.ToolTipTitle = "QuickInfo:";
            // 
            // panel3
            // 
            this.panel3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel3.Controls.Add (this.comboBox_RCTyp);
            this.panel3.Controls.Add (this.label_Sw_Typ);
            this.panel3.Controls.Add (this.comboBox_Anz);
            this.panel3.Controls.Add (this.label_Sw_Num);
            this.panel3.Controls.Add (this.label_Switch);
            this.panel3.Location = new System.Drawing.Point (12, 12);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size (158, 138);
            this.panel3.TabIndex = 16;
            this.toolTip1.SetToolTip (this.panel3, "Die Auswahl treffen wieviele Taster für die \r\nSonderkanäle auf den RC-Sender vorh" +
                    "anden sind.\r\n");
            // 
            // comboBox_RCTyp
            // 
            this.comboBox_RCTyp.FormattingEnabled = true;
            // The item order fixes the stored RC_Sw_Typ: index 0 is "Taster" and index 1 is
            // "Schalter".
            this.comboBox_RCTyp.Items.AddRange (new object[] {
            "Taster",
            "Schalter"});
            this.comboBox_RCTyp.Location = new System.Drawing.Point(50,70);
            this.comboBox_RCTyp.Name = "comboBox_RCTyp";
            this.comboBox_RCTyp.Size = new System.Drawing.Size(82,21);
            this.comboBox_RCTyp.TabIndex = 19;
            this.toolTip1.SetToolTip(this.comboBox_RCTyp, "Hier den Typ der Bedienung am RC-Sender auswählen\r\n(Schalter oder Taster)");
            this.comboBox_RCTyp.SelectedIndexChanged += new System.EventHandler(this.comboBox_RCTyp_SelectedIndexChanged);

            // 
            // label_Sw_Typ
            // 
            this.label_Sw_Typ.AutoSize = true;
            this.label_Sw_Typ.Location = new System.Drawing.Point(9,75);
	    this.label_Sw_Typ.Name = "label_Sw_Typ";
	    this.label_Sw_Typ.Size = new System.Drawing.Size(28,13);
	    this.label_Sw_Typ.TabIndex = 18;
	    this.label_Sw_Typ.Text = "Typ:";            
	    // 
            // comboBox_Anz
            // 
            this.comboBox_Anz.FormattingEnabled = true;
            // Each item's index equals its slot count, so SelectedIndex is stored directly as
            // Anz_RC_Sw, and Load assigns the count straight back as the index.
            this.comboBox_Anz.Items.AddRange(new object [] {
            "0",
            "1",
            "2",
            "3",
            "4",
            "5",
            "6",
            "7",
            "8"});
            this.comboBox_Anz.Location = new System.Drawing.Point(90,36);
            this.comboBox_Anz.Name = "comboBox_Anz";
            this.comboBox_Anz.Size = new System.Drawing.Size(42,21);
            this.comboBox_Anz.TabIndex = 17;
            this.toolTip1.SetToolTip(this.comboBox_Anz, "Hier die Anzahl der Schalter-/Tasterstellungen auswählen, \r\nohne die Stellung für" +
                    " Alles aus (bei Schalter) bzw. inaktiv (bei Taster).\r\n0 bedeutet keine Steuerun" +
                    "g der Sonderkanäle über den RC-Sender.");
            this.comboBox_Anz.SelectedIndexChanged += new System.EventHandler(this.comboBox_Anz_SelectedIndexChanged);
            // 
            // label_Sw_Num
            // 
            this.label_Sw_Num.AutoSize = true;
            this.label_Sw_Num.Location = new System.Drawing.Point(6,39);
            this.label_Sw_Num.Name = "label_Sw_Num";
            this.label_Sw_Num.Size = new System.Drawing.Size(42,13);
            this.label_Sw_Num.TabIndex = 16;
            this.label_Sw_Num.Text = "Anzahl:";
            // 
            // label_Switch
            // 
            this.label_Switch.AutoSize = true;
            this.label_Switch.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.label_Switch.Location = new System.Drawing.Point(15,9);
            this.label_Switch.Name = "label_Switch";
            this.label_Switch.Size = new System.Drawing.Size(117,13);
            this.label_Switch.TabIndex = 15;
            this.label_Switch.Text = "RC Schalter/Taster";
            // 
            // PWM_Kalibrierung
            // 
            this.AcceptButton = this.button_OK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button_Abort;
            this.ClientSize = new System.Drawing.Size(530, 382);
            this.ControlBox = false;
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.button_Abort);
            this.Controls.Add(this.button_OK);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label3);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PWM_Kalibrierung";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "RC-Kalibrierung";
            // The Load handler fills Data_Ctrl from the registry and then redraws every slot
            // control.
            this.Load += new System.EventHandler(this.PWM_Kalibrierung_Load);
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #region Funktionen
       /// <summary>
       /// Erstellen der Buttons und Indicator-Felder für den Panel-Bereich
       /// </summary>
	    private void Def_Controls ()
        {
            // ctrl_Sw gets nine entries but indicator_sw only eight, because the extra ctrl_Sw[0]
            // has no marker.
            this.ctrl_Sw = new System.Windows.Forms.Label [9];
            this.indicator_sw = new System.Windows.Forms.Label [8];

            // Slots 1 to 4 form the top row at y 28 and slots 5 to 8 the second row at y 63, each
            // 35 px apart. For example, slot 3 lands at x (3 - 1) * 35 + 9 = 79, and slot 6 at (6
            // - 5) * 35 + 9 = 44.
            for (int x = 1; x < 9; x++)
            {
                int pos_x = 0;
                int pos_y = 0;
                
                if (x <= 4)
                {
                    pos_x = (x - 1) * 35 + 9;
                    pos_y = 28;
                }
                else
                {
                    pos_x = (x - 5) * 35 + 9;	    
                    pos_y = 63;
                }
                this.ctrl_Sw [x] = new System.Windows.Forms.Label ();
                this.ctrl_Sw [x].BackColor = System.Drawing.Color.Gray;
                this.ctrl_Sw [x].BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
                this.ctrl_Sw [x].Cursor = System.Windows.Forms.Cursors.Hand;
                this.ctrl_Sw [x].Location = new System.Drawing.Point (pos_x, pos_y);
                // The trailing digit of this name is what Get_Index_from_Name parses in
                // ctrl_sw_Click, so it must stay the last character.
                this.ctrl_Sw [x].Name = "ctrl_Sw" + x;
                this.ctrl_Sw [x].Size = new System.Drawing.Size (35, 35);
                this.ctrl_Sw [x].Text = "" + x;
                this.ctrl_Sw [x].TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                // Hidden at creation; Set_Controls shows as many as Anz_RC_Sw asks for.
                this.ctrl_Sw [x].Visible = false;
                this.ctrl_Sw [x].Click += new System.EventHandler (ctrl_sw_Click);

                this.panel2.Controls.Add (this.ctrl_Sw [x]);
                
            }

            // ctrl_Sw[0] spans the full width below both rows and gets no Click handler, so it can
            // never reach ctrl_sw_Click.
            this.ctrl_Sw [0] = new System.Windows.Forms.Label ();
            this.ctrl_Sw [0].BackColor = System.Drawing.Color.Gray;
            this.ctrl_Sw [0].BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ctrl_Sw [0].Cursor = System.Windows.Forms.Cursors.Hand;
            this.ctrl_Sw [0].Location = new System.Drawing.Point (9, 98);
            this.ctrl_Sw [0].Name = "ctrl_Sw0";
            this.ctrl_Sw [0].Size = new System.Drawing.Size (140, 35);
            this.ctrl_Sw [0].Text = "-";
            this.ctrl_Sw [0].TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.ctrl_Sw [0].Visible = false;

            this.panel2.Controls.Add (this.ctrl_Sw [0]);
            
            for (int x = 0; x < 8; x++)
            {
                this.indicator_sw [x] = new System.Windows.Forms.Label ();
                this.indicator_sw [x].BackColor = System.Drawing.Color.FromArgb (128, 128, 255);
                this.indicator_sw [x].BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
                // This location is replaced before the indicator is ever shown: Set_Indicators and
                // ctrl_sw_Click move it to a point computed by Set_Akt_X_Pos.
                this.indicator_sw [x].Location = new System.Drawing.Point (x * 16 + 50, 37);
                this.indicator_sw [x].Name = "indicator_sw_" + x;
                this.indicator_sw [x].Size = new System.Drawing.Size (10, 30);
                // Shows the one-based slot number, so indicator_sw[0] reads "1" like ctrl_Sw[1].
                this.indicator_sw [x].Text = "" + (x+1);
                this.indicator_sw [x].TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                this.indicator_sw [x].Visible = false;

                this.panel1.Controls.Add (this.indicator_sw [x]);
            }
        }
	
        /// <summary>
        /// Festlegen der Sichtbarkeit der Buttons (Tasterbereich)
        /// </summary>
	    private void Set_Controls()
        {
            int x;        
	    // A count of 0, or any value above 8, hides every label. Counts 1 to 8 show ctrl_Sw[0]
	    // plus the first count slot buttons. Example: count 3 shows ctrl_Sw[0] to ctrl_Sw[3] and
	    // hides ctrl_Sw[4] to ctrl_Sw[8].
	    switch (this.Data_Ctrl.Anz_RC_Sw)
	    {
	        case 0:
              for (x = 0; x <= 8; x++)
            	        this.ctrl_Sw [x].Visible = false;
                break;
            case 1: case 2: case 3: case 4: case 5: case 6: case 7: 
	            for (x = 0; x <= this.Data_Ctrl.Anz_RC_Sw; x++)
           	        this.ctrl_Sw [x].Visible = true;
	            for (x = this.Data_Ctrl.Anz_RC_Sw + 1; x < 9; x++)
        	        this.ctrl_Sw [x].Visible = false;
                break;
            case 8:
                for (x = 0; x <= 8; x++)
            	        this.ctrl_Sw [x].Visible = true;
                break;
            default:
                for (x = 0; x <= 8; x++)
            	        this.ctrl_Sw [x].Visible = false;
                break;
	    }        
    	}

        /// <summary>
        /// Setzt die Indikatoren in den Panel-Bereich.
        /// </summary>
	    private void Set_Indicators()
        {
            int x;
            
            // Hides every indicator first, so slots beyond the count or cleared since the last
            // call disappear.
            for (x = 0; x < 8; x++)
               this.indicator_sw [x].Visible = false;
                                                                           
            for (x = 0; x < 8; x++)
            {
                // A marker is shown only for a stored slot below Anz_RC_Sw. Each call to
                // Set_Akt_X_Pos overwrites the shared akt_Indicator_Point, so after this loop it
                // holds the last shown slot's point until the next tick recomputes it from the
                // live reading.
                if (this.Data_Ctrl.PW_Pos [x] != 0 && this.Data_Ctrl.Anz_RC_Sw > x)
                {
                    this.Set_Akt_X_Pos (this.Data_Ctrl.PW_Pos [x]);
                    this.indicator_sw [x].Location = this.akt_Indicator_Point;
                    this.indicator_sw [x].Visible = true;
                }
            }
        }
        /// <summary>
        /// Festlegen der Buttonfarben
        /// </summary>
    	private void Set_Colors()
        {

            int x, y;
            
            // Resets every indicator to blue, so only the match pass below can turn one green.
            for (x = 0; x < 8; x++)
                this.indicator_sw[x].BackColor = this.Color_Blue;
            
            // Slot button n + 1 is blue when PW_Pos[n] is stored and grey when it is empty. This
            // loop does not look at Anz_RC_Sw; buttons beyond the count are hidden anyway.
            for (x = 0; x < 8; x++)
            {
                if (this.Data_Ctrl.PW_Pos [x] != 0)
                    this.ctrl_Sw [x + 1].BackColor = this.Color_Blue;
                else
                    this.ctrl_Sw [x + 1].BackColor = this.Color_Grey;
            }
            
            // ctrl_Sw[0] is grey while nothing is stored and turns green as soon as any slot holds
            // a value.
            this.ctrl_Sw [0].BackColor = this.Color_Grey;
            for (x = 0; x < 8; x++)
            {
                if (this.Data_Ctrl.PW_Pos [x] != 0)
                    this.ctrl_Sw [0].BackColor = this.Color_Green;
            }

            // Any slot within ±60 of the live second reading turns its indicator and button green
            // and flips ctrl_Sw[0] to blue. Example: with PW_Pos[2] = 3800, a reading of 3850
            // lights indicator_sw[2] and ctrl_Sw[3].
            for (y = 0; y < 8; y++)
            {
                if (this.PW_Match(this.Data_Ctrl.PW_Pos [y], 2))
                {
                    this.indicator_sw[y].BackColor = this.Color_Green;
                    this.ctrl_Sw[y + 1].BackColor = this.Color_Green;
                    this.ctrl_Sw[0 ].BackColor = this.Color_Blue;
                }
            }
        }
        #endregion
        
        #region PWM Fw_OK
        /// <summary>
        /// Prüft, ob der aktuelle PWM-Wert bereits in einer
        /// Schalterstellung hinterlegt ist.
        /// </summary>
        private bool PW_Pos_OK()
        {
            int count;

            // Uses the wider ±120 tolerance, so a new value is accepted only if the live reading
            // lies more than 120 away from every stored slot. With 3800 stored, readings from 3680
            // to 3920 are refused. Returns true when no stored value is that close.
            for (count = 0; (count < 8); count++)
            {
                if (this.PW_Match(this.Data_Ctrl.PW_Pos[count], 1))
                {
                    return false; 
                }
            }
            return true;
       }
        /// <summary>
        /// Prüft, ob der aktuelle PWM-Wert im Toleranzbereich um den übergebenen Wert liegt.
        /// </summary>
        /// <param name="PW_X"> übergebener PWM-Wert                 </param>
        /// <param name="x">    Auswahl der Toleranz                 </param>
        /// <returns>           true, wenn der aktuelle PWM-Wert 
        ///                     innerhalb der Toleranz liegt         </returns>
        private bool PW_Match(uint PW_X, int x)
        {
      	    // Always compares against the live Controller_Com.PWM_Wert2. Selector 1 and any
      	    // unknown selector use ±120, selector 2 uses ±60, and both bounds are inclusive.
      	    // Example: PW_X 3000 with selector 2 accepts 2940 to 3060.
      	    switch (x)
	        {
		        case 1:
                    if (this.Controller_Com.PWM_Wert2 >= (PW_X - 120) && this.Controller_Com.PWM_Wert2 <= (PW_X + 120))
                        return true;
                    else
                        return false;
                case 2:
                    if (this.Controller_Com.PWM_Wert2 >= (PW_X - 60) && this.Controller_Com.PWM_Wert2 <= (PW_X + 60))
                        return true;
                    else
                        return false;                    
				default:
                    if (this.Controller_Com.PWM_Wert2 >= (PW_X - 120) && this.Controller_Com.PWM_Wert2 <= (PW_X + 120))
                        return true;
                    else
                        return false;                    
            }
        }

        #endregion

        /// <summary>
        /// Überprüfung für den OK-Button
        /// </summary>
      	private void Set_OK_Button()
	    {
         // A count of 0 means no special channel is driven by the transmitter, so OK is allowed at
         // once.
         if (this.Data_Ctrl.Anz_RC_Sw == 0)
             button_OK.Enabled = true;
		 else
		 {
             int x;
	         bool ok_Flag = true;

             // Every slot below the count must hold a nonzero value. Slots above the count are not
             // checked. Example: count 2 with PW_Pos = {3800, 0, ...} keeps OK disabled.
             for (x = 0; x < this.Data_Ctrl.Anz_RC_Sw; x++)
             {
                if (this.Data_Ctrl.PW_Pos [x] == 0)
        	        ok_Flag = false;
              }
	          button_OK.Enabled = ok_Flag;
		}        
	    }

        /// <summary>
        /// Ablegung des Kalibrierungswerte in der Registry
        /// </summary>
	    private void Save_FCS_Regs()
        {
	    Microsoft.Win32.RegistryKey rk = null;
	    // Opens the subkey for writing and creates it when it is missing, so the first save also
	    // sets up the key.
	    rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey (this.rk_RC_Data, true);
		
            if (rk == null)
	    {
		rk = Microsoft.Win32.Registry.CurrentUser.CreateSubKey (this.rk_RC_Data);
	    }

            // Every value is written as a DWORD, which matches the (int) casts in Load_FCS_Regs.
            rk.SetValue ("Anz_RC_SW", this.Data_Ctrl.Anz_RC_Sw, Microsoft.Win32.RegistryValueKind.DWord);
            rk.SetValue ("RC_Sw_Typ", this.Data_Ctrl.RC_Sw_Typ, Microsoft.Win32.RegistryValueKind.DWord);

	    // All eight Pos_ entries are written, including those beyond the count. A later count
	    // change then reloads as zeros only where slots were cleared.
	    for (int x = 0; x < 8; x++)
            	rk.SetValue ("Pos_" + x, this.Data_Ctrl.PW_Pos [x], Microsoft.Win32.RegistryValueKind.DWord);
            rk.Close ();
        }

        /// <summary>
        /// Lesen der Kalibrierungswerte aus der Registry
        /// </summary>
	    public void Load_FCS_Regs()
        {
	    Microsoft.Win32.RegistryKey rk = null;
	    // If the key does not exist, the final else branch sets the count, the type and all eight
	    // slots to zero.
	    rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey (this.rk_RC_Data, true);
		
            if (rk != null)
	    {
                // Presence of Anz_RC_SW marks the current layout. Values are unboxed as int, the
                // form Save_FCS_Regs writes them in, before narrowing to byte or uint.
                if(rk.GetValue ("Anz_RC_SW") != null)
	    	{ 
                    this.Data_Ctrl.Anz_RC_Sw = (byte) ((int) rk.GetValue ("Anz_RC_SW"));
		    for (int x = 0; x < 8; x++)
		    {
        		// A missing Pos_ entry clears its slot instead of keeping whatever Data_Ctrl held
        		// before.
        		if(rk.GetValue ("Pos_" + x) != null)
	    		{ 
                        this.Data_Ctrl.PW_Pos [x] = (uint) ((int) rk.GetValue ("Pos_" + x));
		        }
		        else
		        {
                        this.Data_Ctrl.PW_Pos [x] = 0;
                }
	    	    }
                // A missing RC_Sw_Typ falls back to 0, the first combo item.
                if (rk.GetValue("RC_Sw_Typ") != null)
                {
                    Data_Ctrl.RC_Sw_Typ = (byte)(int)rk.GetValue ("RC_Sw_Typ");
                }
                else
                {
                    Data_Ctrl.RC_Sw_Typ = 0;
                }

	    }
	    else // Übernahme von Einträgen im älteren Format
	    {
        	// The older layout stored SW_Mode and named slots A1, A2, B1 and B2. The mode times
        	// two gives the count, so SW_Mode 2 becomes Anz_RC_Sw 4, and the four named positions
        	// fill slots 0 to 3.
        	if(rk.GetValue ("SW_Mode") != null)
	    	{ 
                    this.Data_Ctrl.Anz_RC_Sw = (byte) ((int) rk.GetValue ("SW_Mode") * 2);
		}
		else
		{
                    this.Data_Ctrl.Anz_RC_Sw = 0;
                }
 
                if(rk.GetValue ("Pos_A1") != null)
	    	{ 
                    this.Data_Ctrl.PW_Pos [0] = (uint)((int) rk.GetValue ("Pos_A1"));
		}
		else
		{
                    this.Data_Ctrl.PW_Pos [0] = 0;
                }
 
                if(rk.GetValue ("Pos_A2") != null)
	    	{ 
                    this.Data_Ctrl.PW_Pos [1] = (uint)((int)rk.GetValue ("Pos_A2"));
		}
		else
		{
                    this.Data_Ctrl.PW_Pos [1] = 0;
                }
 
                if(rk.GetValue ("Pos_B1") != null)
	    	{ 
                    this.Data_Ctrl.PW_Pos [2] = (uint)((int) rk.GetValue ("Pos_B1"));
		}
		else
		{
                    this.Data_Ctrl.PW_Pos [2] = 0;
                }
 
                if(rk.GetValue ("Pos_B2") != null)
	    	{ 
                    this.Data_Ctrl.PW_Pos [3] = (uint)((int) rk.GetValue ("Pos_B2"));
		}
		else
		{
                    this.Data_Ctrl.PW_Pos [3] = 0;
                }
                // The older layout had no slots 4 to 7 and no type, so these are reset. The next
                // OK rewrites everything in the current layout.
                this.Data_Ctrl.PW_Pos [4] = 0;
                this.Data_Ctrl.PW_Pos [5] = 0;
                this.Data_Ctrl.PW_Pos [6] = 0;
                this.Data_Ctrl.PW_Pos [7] = 0;
                this.Data_Ctrl.RC_Sw_Typ = 0;
	    }
	    rk.Close ();
	    }
	    else
	    {
	    	// No key at all means no calibration: count 0 also lets Set_OK_Button enable OK right
	    	// away.
	    	this.Data_Ctrl.Anz_RC_Sw = 0;
	    	this.Data_Ctrl.RC_Sw_Typ = 0;
            for (int x = 0; x < 8; x++)
                this.Data_Ctrl.PW_Pos [x] = 0;

	    }
	}

        /// <summary>
        /// Berechnet aus dem übergebenen PWM-Wert die Position
        /// des Indikators für die Anzeige.
        /// </summary>
        /// <param name="PW_X"> PWM-Wert, dessen Position berechnet werden soll </param>
	private void Set_Akt_X_Pos (uint PW_X)
        {
	    double faktor;

	    // Pixels per PWM unit, from the bar width minus 26 divided by its 320-percent span and by
	    // 10 PWM units per percent. With the designer values: (394 - 26) / 320 / 10 = 0.115.
	    faktor = this.trackBar1.Size.Width - 26;
	    faktor = faktor / (this.trackBar1.Maximum - this.trackBar1.Minimum) / 10;
	    // The zero point is the bar's centre, 24 + 394 / 2 = 221, in panel1 coordinates, the same
	    // space the indicators live in.
	    this.akt_x_Pos = this.trackBar1.Location.X + this.trackBar1.Size.Width / 2;
	    // The offset from 3000 is scaled and added to the centre: 3800 gives 221 + 800 * 0.115 =
	    // 313, and 2200 gives 221 - 92 = 129.
	    this.akt_x_Pos = this.akt_x_Pos + (int) ((int) (PW_X - 3000) * faktor);
	    // Subtracting 5 centres the 10 px wide indicator on that x; 37 is the fixed y of every
	    // indicator.
	    this.akt_Indicator_Point = new Point (this.akt_x_Pos - 5, 37);
        }
        /// <summary>
        /// Holt Index des Buttons für die weitere Verwendung
        /// </summary>
        /// <param name="Name"> Name des übergebenen Objektes </param>
        /// <returns>           Integer-Wert des übergeben
        ///                     Buttons                          </returns>
	private int Get_Index_from_Name (string Name)
        {
	    int index = -1;
	    // Reads only the last character of the name, so "ctrl_Sw6" gives 6. An empty name returns
	    // -1, and a non-digit last character makes Convert.ToInt32 throw a FormatException.
	    int len = Name.Length;

	    if (len >= 1)
	    	index = System.Convert.ToInt32 (Name.Substring (len - 1, 1));
	    // A single digit is always between 0 and 9, so this check only turns 9 into -1.
	    if (index < 0 || index > 8)
	    	index = -1;

	    return index;
        }
        #region ein paar Events
        /// <summary>
        /// OK-Button Event.
        /// Eine laufende Messung wird angehalten, der Button-Text zurückgesetzt
        /// und die Auswahl von Anzahl und Typ wieder freigegeben.
        /// Die Werte der Controller für die Sonderkanäle werden in der
        /// Registry gesichert.
        /// </summary>
        private void button_OK_Click (object sender, System.EventArgs e)
        {
            // Stops a running measurement first, so timer1 no longer fires once the data has been
            // saved; this is the same stop sequence as in button3_Click.
            if (this.Run_Mode)
            {
                this.timer1.Enabled = false;
                this.Run_Mode = false;
                this.button3.Text = this.button3_start_text;
                this.panel3.Enabled = true;
                this.panel2.Enabled = false;
            }
            // Writes the shared Data_Ctrl to the registry before closing; the caller sees
            // DialogResult.OK through the button's setting.
            this.Save_FCS_Regs ();
            this.Close ();
        }     
        /// <summary>
        /// Cancel-Button Event
        /// Wird die Messung angehalten und danach wird die Konfigurationsseite
        /// verlassen ohne Übernahme.   
        /// </summary>
        private void button_Abort_Click (object sender, System.EventArgs e)
        {
            // Stops a running measurement the same way as OK before anything is reloaded.
            if (this.Run_Mode)
            {
                this.timer1.Enabled = false;
                this.Run_Mode = false;
                this.button3.Text = this.button3_start_text;
                this.panel3.Enabled = true;
                this.panel2.Enabled = false;
            }
            // Reloading drops this session's changes from the shared Data_Ctrl, and the redraw
            // calls bring the controls back to the stored state before the form closes.
            this.Load_FCS_Regs ();
            this.comboBox_Anz.Select (this.Data_Ctrl.Anz_RC_Sw, 1);
            this.Set_Controls ();
            this.Set_Indicators ();
            this.Set_Colors ();                            
            this.Set_OK_Button ();                            
            this.Close ();
        }

        /// <summary>
        /// Start-Button Event.
        /// Startet bzw. stoppt die Messung. Während der Messung können
        /// Anzahl und Typ der Tasten nicht ausgewählt werden.
        /// </summary>
        private void button3_Click (object sender, System.EventArgs e)
        {
            // Stopping re-enables the count and type panel and locks the slot buttons; starting
            // does the reverse. As a result, Anz_RC_Sw and RC_Sw_Typ cannot change while slots are
            // being stored.
            if (this.Run_Mode)
            {
                this.timer1.Enabled = false;
                this.Run_Mode = false;
                this.button3.Text = this.button3_start_text;
                this.panel3.Enabled = true;
                this.panel2.Enabled = false;
             }
             else
            {
                this.panel2.Enabled = true;
                this.panel3.Enabled = false;
                this.button3.Text = this.button3_stop_text;
                this.Run_Mode = true;
                // The first tick arrives one interval after this call. Until then, PWM_Wert2 and
                // akt_Indicator_Point still hold earlier values.
                this.timer1.Enabled = true;
             }
        }

        /// <summary>
        /// Timer Event.
        /// Liest die PWM-Werte vom Controller und aktualisiert die Anzeige.
        /// Bei einem Kommunikationsfehler wird die Messung beendet.
        /// </summary>
        private void timer1_Tick (object sender, System.EventArgs e)
        {
            int rc_order;
	    string s_err;

            // Stops the timer for the whole exchange and re-enables it only after a successful
            // reply. A failed poll or a cleared Run_Mode therefore leaves polling off, and no tick
            // runs while an error box is open.
            this.timer1.Enabled = false;
            if (this.Run_Mode)
            {
                // Only the reply code 0x88 counts as a successful poll; any other code ends the
                // measurement in the else branch.
                rc_order = this.Controller_Com.Send_Command_0x08 ();
                if (rc_order == 0x88)
                {
                    this.textBox1.Text = "" + this.Controller_Com.PWM_Wert1;
                    this.textBox1.Text = this.textBox1.Text + "; Err: " + this.Controller_Com.ErrCount1;
                    this.textBox2.Text = "" + this.Controller_Com.PWM_Wert2;
                    this.textBox2.Text = this.textBox2.Text + "; Err: " + this.Controller_Com.ErrCount2;
               
                    // A second reading of 0 is treated as no signal and leaves the bar, the marker
                    // point and the colours unchanged.
                    if (this.Controller_Com.PWM_Wert2 != 0)
                    {
                        // Percent is the offset from 3000 in steps of 10 PWM units, clamped to the
                        // bar range. Example: 3800 gives 80 %, and 4700 gives 170, clamped to 160.
                        this.PWM_Proz = (int) (this.Controller_Com.PWM_Wert2 - 3000)/10;
                        if (this.PWM_Proz < this.trackBar1.Minimum)
                            this.PWM_Proz = this.trackBar1.Minimum;
                        if (this.PWM_Proz > this.trackBar1.Maximum)
                            this.PWM_Proz = this.trackBar1.Maximum;
                    
                        this.trackBar1.Value = this.PWM_Proz;
                        this.textBox3.Text = "" + this.PWM_Proz + "%";
                        // Refreshes the shared marker point that ctrl_sw_Click uses, then
                        // recolours the slots against this reading.
                        this.Set_Akt_X_Pos (this.Controller_Com.PWM_Wert2);
                        this.Set_Colors ();
                    }

                    // A first reading at or below 2800 marks retracted, and one at or above 3200
                    // marks extended. Values in between keep the last colours, and 0 is ignored.
                    if (this.Controller_Com.PWM_Wert1 <= 2800 && this.Controller_Com.PWM_Wert1 != 0)
                    {
                        this.indicator_fw_ein.BackColor = this.Color_Green;
                        this.indicator_fw_aus.BackColor = this.Color_Blue;
                    }
                    if (this.Controller_Com.PWM_Wert1 >= 3200 && this.Controller_Com.PWM_Wert1 != 0)
                    {
                        this.indicator_fw_ein.BackColor = this.Color_Blue;
                        this.indicator_fw_aus.BackColor = this.Color_Green;

                    }
                this.timer1.Enabled = true;
                }
                else
                {
                    // Same stop sequence as in button3_Click, run before the message box so the
                    // form is back in its idle state while the user reads it.
                    this.timer1.Enabled = false;
                    this.Run_Mode = false;
                    this.button3.Text = this.button3_start_text;
                    this.panel3.Enabled = true;
                    this.panel2.Enabled = false;
                    // Combines the serial status text with Msg_Text[2]. Code 0xff uses title
                    // Msg_Titel[1]; any other failure uses Msg_Titel[5] and appends a message id.
                    s_err =  this.Controller_Com.Meldung_serial + "\n\n" + this.Data_Ctrl.Msg_Text [2];
	            if (rc_order == 0xff)
                    {
                        MessageBox.Show (s_err, this.Data_Ctrl.Msg_Titel [1], System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    }
                    else
                    {
                    	s_err = s_err + "\n\n(MsgID: 26)";
                        MessageBox.Show (s_err, this.Data_Ctrl.Msg_Titel[5], System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    }
                    // The form closes without saving, and, as on Abbruch, Data_Ctrl is reloaded
                    // from the registry so it drops this session's edits.
                    this.Load_FCS_Regs ();
                    this.Close ();
                } 
           }
        }

        /// <summary>
        /// Combo-Box Event.
        /// Es wird festgelegt wieviele Schalter am RC-Sender vorhanden sind
        /// bzw. wieviele für den Fahrwerks-Controller genutzt werden sollen.
        /// </summary>
      	private void comboBox_Anz_SelectedIndexChanged (object sender, System.EventArgs e)
	    {
            // Skips when the selection equals the current count. Because of this check, Load's
            // assignment of SelectedIndex does not clear the slots it has just loaded.
            if (this.comboBox_Anz.SelectedIndex != this.Data_Ctrl.Anz_RC_Sw)
            {
	    	    this.Data_Ctrl.Anz_RC_Sw = (byte) this.comboBox_Anz.SelectedIndex;
		    // Clears the slots from the new count upward, so going from 4 to 2 zeroes PW_Pos[2] to
		    // PW_Pos[7]. With count 8 there is nothing to clear.
		    if (this.comboBox_Anz.SelectedIndex < 8)
            	    for (int x = this.comboBox_Anz.SelectedIndex; x < 8; x++)
 		        this.Data_Ctrl.PW_Pos [x] = 0;
		    // Redraws in order: visibility, marker positions, colours, then the OK state, all from
		    // the updated Data_Ctrl.
		    this.Set_Controls ();
                this.Set_Indicators ();
                this.Set_Colors ();
                this.Set_OK_Button ();
	        }	    
	    }
                
        /// <summary>
        /// Button Event.
        /// Die aktuelle Schalterstellung wird übernommen, der Button grün
        /// gefärbt und der Indikator im Panel angezeigt. Ist die Stellung
        /// bereits belegt, wird sie gelöscht.
        /// </summary>
        private void ctrl_sw_Click (object sender, System.EventArgs e)
        {
            int index;
            Label tmp_Ctrl = null;
            string s;

            // Only ctrl_Sw[1] to ctrl_Sw[8] are wired to this handler, so the parsed index is 1 to
            // 8, and index - 1 addresses PW_Pos and indicator_sw.
            tmp_Ctrl = sender as Label;
            index = this.Get_Index_from_Name (tmp_Ctrl.Name);
            if (index != -1)                                                                             
            {
            	index = index - 1;                                                                             
                // Acts as a toggle: clicking an empty slot stores the live reading, and clicking a
                // stored slot clears it.
                if (this.Data_Ctrl.PW_Pos [index] == 0)
                {
                     // Refuses to store when the live reading lies within ±120 of any stored slot,
                     // so two slots cannot end up on the same switch position.
                     if (this.PW_Pos_OK ())
                    {
                         // Stores the reading PW_Match just checked. akt_Indicator_Point was set
                         // by the latest Set_Akt_X_Pos call, normally the last tick, so the marker
                         // lands at this reading.
                         this.Data_Ctrl.PW_Pos [index] = this.Controller_Com.PWM_Wert2;                       
                         tmp_Ctrl.BackColor = this.Color_Green;
                         this.indicator_sw [index].Location = this.akt_Indicator_Point;
                         this.indicator_sw [index].Visible = true;
                         this.Set_OK_Button ();                            
                     }
                     else
                     {
                         // Msg_Text[20] is used as a format string that receives the one-based
                         // slot number as its single argument.
                         s = string.Format (this.Data_Ctrl.Msg_Text [20], "" + (index + 1));
                         MessageBox.Show (s, this.Data_Ctrl.Msg_Titel[5], System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                     }
                }
                else
                {
                    // Clearing hides the slot's marker and re-runs Set_OK_Button, which disables
                    // OK again when the slot lies below the count.
                    this.Data_Ctrl.PW_Pos [index] = 0;                       
                    tmp_Ctrl.BackColor = this.Color_Grey;
                    this.indicator_sw [index].Visible = false;
                    this.Set_OK_Button ();                            
                }            
            }
        }
    
        /// <summary>
        /// Load Event.
        /// Hier wird die Konfigurationsseite konfiguriert
        /// </summary>                                            
	    private void PWM_Kalibrierung_Load (object sender, System.EventArgs e)
        {
            // Registry values come first, because the combo assignments and every redraw below
            // read Data_Ctrl.
            this.Load_FCS_Regs ();
            // Setting SelectedIndex raises the change handlers: the count handler sees an
            // unchanged count and returns, and the type handler writes back the same type. Both
            // stored values must stay within the item ranges of 0 to 8 and 0 to 1.
            this.comboBox_Anz.SelectedIndex = this.Data_Ctrl.Anz_RC_Sw;
            this.comboBox_RCTyp.SelectedIndex = this.Data_Ctrl.RC_Sw_Typ;
            this.Set_Controls ();
            this.Set_Indicators ();
            this.Set_Colors ();                            
            this.Set_OK_Button ();                            
            // Resets the caption, so an owner-supplied start text shows even before the first
            // measurement.
            this.button3.Text = this.button3_start_text;
      }  

      /// <summary>
      /// Stores the selected index directly as RC_Sw_Typ. It reaches the registry only when OK
      /// calls Save_FCS_Regs, and Abbruch reloads the stored value.
      /// </summary>
      private void comboBox_RCTyp_SelectedIndexChanged (object sender, System.EventArgs e)
	    {
	    	this.Data_Ctrl.RC_Sw_Typ = (byte) this.comboBox_RCTyp.SelectedIndex;
	    }

        #endregion
   }    
}
