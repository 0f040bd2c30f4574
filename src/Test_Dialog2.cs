/*
 * Builds a test window for a controller, with rows of buttons for eight channels, four special
 * channels, six sequences and all sequences together, and turns each click into a serial command
 * through Controller_Com. The channel, special-channel and sequence buttons are created in code
 * and share one click handler per group, which reads the row index from the last character of the
 * button's name. Before every test, Send_Ctrl_Data hands the shared Controller_Com and Data_Ctrl
 * links to the progress dialog Test_run_dlg1 and, when a port is selected, resends the
 * configuration commands. A channel or sequence test pauses the controller's timer1 and sends the
 * start command. On the expected reply it shows Test_run_dlg1 modally while run_Test tells that
 * dialog which test runs, and a cancelled dialog sends the stop command. The window is hidden
 * instead of closed, so one instance keeps its state between uses.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace FahrwerksControllerSetup
{
    /// <summary>
    /// The owner must assign Controller_Com and Data_Ctrl before any test button is clicked,
    /// because every click handler dereferences both links without a null check.
    /// </summary>
    public class Test_Dialog2 : Form
    {
        // Designer-Controls
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button button_close;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel5;
        public System.Windows.Forms.Label label_Test_Ch0;
        public System.Windows.Forms.Label label_Test_Ch1;
        public System.Windows.Forms.Label label_Test_Ch2;
        public System.Windows.Forms.Label label_Test_Ch3;
        public System.Windows.Forms.Label label_Test_Ch4;
        public System.Windows.Forms.Label label_Test_Ch5;
        public System.Windows.Forms.Label label_Test_Ch6;
        public System.Windows.Forms.Label label_Test_Ch7;
        public System.Windows.Forms.Label label_Test_SK0;
        public System.Windows.Forms.Label label_Test_SK1;
        public System.Windows.Forms.Label label_Test_SK2;
        public System.Windows.Forms.Label label_Test_SK3;
        public System.Windows.Forms.Label label_Test_Seq0;
        public System.Windows.Forms.Label label_Test_Seq1;
        public System.Windows.Forms.Label label_Test_Seq2;
        public System.Windows.Forms.Label label_Test_Seq3;
        public System.Windows.Forms.Label label_Test_Seq4;
        public System.Windows.Forms.Label label_Test_Seq5;
        private System.Windows.Forms.Label label_Test_Seq_all;
        /// <summary>
        /// The two "all" buttons are public and are also passed as the sender by timerX_Tick, so
        /// their names alone decide whether all sequences retract or extend.
        /// </summary>
        public System.Windows.Forms.Button button_Test_retract_Seq_all;
        public System.Windows.Forms.Button button_Test_extend_Seq_all;
        /// <summary>
        /// Disabled in the layout and handed to Test_run_dlg1 in the constructor, so only the
        /// progress dialog moves it; its range is 1500 to 4500 with a start value of 3000.
        /// </summary>
        private System.Windows.Forms.TrackBar trackBar1;
        /// <summary>
        /// Reset to "0" at the start of each channel or sequence test and shared with the progress
        /// dialog, which writes the running time into it.
        /// </summary>
        private System.Windows.Forms.TextBox textBox_Time;
        /// <summary>
        /// Running log of the current test: each start overwrites it with a header line, and an
        /// aborted test appends one more line.
        /// </summary>
        public System.Windows.Forms.TextBox textBox_Command;
        public System.Windows.Forms.Label label_Ch;
        public System.Windows.Forms.Label label_SK;
        public System.Windows.Forms.Label label_Seq;
        /// <summary>
        /// Fires every 120000 ms (two minutes) once switched on by button1, and each tick starts an
        /// all-sequences run in the opposite direction to the last one.
        /// </summary>
        private System.Windows.Forms.Timer timerX;
        /// <summary>
        /// Hidden in the layout; when clicked it switches timerX on or off and shows the state by
        /// its colour.
        /// </summary>
        private System.Windows.Forms.Button button1;

        // Controls
        public Button[,] Ch_buttons; 
        /// <summary>
        /// Row 0 holds the "ein" buttons and row 1 the "aus" buttons, one column per special
        /// channel 0 to 3; Ch_buttons uses the same shape, with row 0 retracting and row 1
        /// extending, for channels 0 to 7.
        /// </summary>
        public Button[,] SK_buttons;       
        /// <summary>
        /// Row 0 retracts and row 1 extends, one column per sequence 0 to 5, all placed on panel3
        /// above the designer's "all" buttons.
        /// </summary>
        public Button[,] Seq_buttons;  

        // Anbindung Controller Com
        public Ctrl_Com Controller_Com;

        // Anbindung Kontroller Daten
        public FCS_Daten Data_Ctrl;

        // Testablauf-Dialog
        public Test_run_Dialog Test_run_dlg1;

        // Sonstiges

        private Point p;
        /// <summary>
        /// Direction of the next automatic run: while false, the next tick extends all sequences
        /// and sets it to true.
        /// </summary>
        private bool timerX_extend;

        // Konstruktor

        public Test_Dialog2()
        {
            // If any setup step throws, the half-built form is disposed and the exception
            // rethrown, so the caller never receives a partly initialised window.
            try
            {
                // InitializeComponent must run before Define_Controlls, because the runtime
                // buttons are added to panel1, panel2 and panel3, which exist only after the
                // layout is built.
                InitializeComponent();
                OtherInitialize();
                Define_Controlls();

                // Testablaufform
                Test_run_dlg1 = new Test_run_Dialog();

                // Client coordinate that each test converts with PointToScreen, so the progress
                // dialog opens at the same spot over this window even after the window has moved.
                p.X = 255;
                p.Y = 166;
                // run_Test 0 means idle; the close button and the FormClosing handler hide the
                // window only in this state.
                Test_run_dlg1.run_Test = 0;
                timerX_extend = false;

                // Both links stay null until the owner sets them; Send_Ctrl_Data copies them to
                // the dialog again before every test, so later changes reach the dialog too.
                Controller_Com = null;
                Data_Ctrl = null;
                // The dialog receives references to this form's own controls and writes its
                // progress straight into them.
                Test_run_dlg1.textBox_Cmd = this.textBox_Command;
                Test_run_dlg1.textBox_Time = this.textBox_Time;
                Test_run_dlg1.trackBar_Cmd = this.trackBar1;
            }
            catch
            {
                this.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Disposes the components container, which holds timerX; the base call disposes the
        /// controls on the form, including the buttons added in Define_Controlls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns the digit at the end of a button name, e.g. "button_Test_extend_Ch5" gives 5,
        /// and -1 for an empty name or a digit of 8 or 9.
        /// </summary>
        private int Get_Index_from_Name(string Name)
        {
            int Back = -1;

            int ii = Name.Length;
            if (ii != 0)
            {
                // A last character that is not a digit makes Convert.ToInt32 throw a
                // FormatException, so the "_all" buttons, whose names end in "l", must never reach
                // this method.
                Back = Convert.ToInt32(Name.Substring(ii - 1, 1));
            }

            // Although a single digit can reach 9, only 0 to 7 are accepted, which covers the
            // largest group, the eight channels.
            if (Back < 0 || Back > 7)
            {
                Back = -1;
            }

            return Back;
        }

        /// <summary>
        /// Rows are 29 pixels apart starting at y = 7, so row ii lines up with the designer label
        /// at y = 12 + 29 * ii; for example, row 2 puts its buttons at y = 65 beside the label at y
        /// = 70.
        /// </summary>
        private void Define_Controlls()
        {
            Ch_buttons = new Button[2, 8];
            for (int ii = 0; ii < 8; ++ii)
            {
                Ch_buttons[0, ii] = new Button();
                Ch_buttons[1, ii] = new Button();

                //
                // Einfahren-Button
                //
                Ch_buttons[0, ii].Location = new System.Drawing.Point(77, ii * 29 + 7);
                // The trailing index and the "button_Test_retract" prefix are what
                // button_Test_Ch_Click uses to choose the channel and the direction, so renaming
                // these buttons changes what they send.
                Ch_buttons[0, ii].Name = "button_Test_retract_Ch" + ii;
                Ch_buttons[0, ii].Size = new System.Drawing.Size(62, 23);
                // Tab order puts each retract button before its extend button: channel ii gets
                // 2*ii+2 and 2*ii+3, so channel 7 gets 16 and 17, and the channel buttons fill
                // indices 2 to 17.
                Ch_buttons[0, ii].TabIndex = ii * 2 + 2;
                Ch_buttons[0, ii].Text = "einfahren";
                Ch_buttons[0, ii].UseVisualStyleBackColor = true;
                Ch_buttons[0, ii].Click += new System.EventHandler(this.button_Test_Ch_Click);
                //
                // Ausfahren-Button
                //
                Ch_buttons[1, ii].Location = new System.Drawing.Point(145, ii * 29 + 7);
                Ch_buttons[1, ii].Name = "button_Test_extend_Ch" + ii;
                Ch_buttons[1, ii].Size = new System.Drawing.Size(62, 23);
                Ch_buttons[1, ii].TabIndex = ii * 2 + 3;
                Ch_buttons[1, ii].Text = "ausfahren";
                Ch_buttons[1, ii].UseVisualStyleBackColor = true;
                Ch_buttons[1, ii].Click += new System.EventHandler(this.button_Test_Ch_Click);

                //
                // Controls einfügen
                //                
                this.panel1.Controls.Add(Ch_buttons[0, ii]);
                this.panel1.Controls.Add(Ch_buttons[1, ii]);
            }

            SK_buttons = new Button[2, 4];
            for (int ii = 0; ii < 4; ++ii)
            {
                SK_buttons[0, ii] = new Button();
                SK_buttons[1, ii] = new Button();

                //
                // Ein-Button
                //
                SK_buttons[0, ii].Location = new System.Drawing.Point(81, ii * 29 + 7);
                // The handler tests for the "button_Test_on" prefix to choose the state, so this
                // name must keep that prefix.
                SK_buttons[0, ii].Name = "button_Test_on_SK" + ii;
                SK_buttons[0, ii].Size = new System.Drawing.Size(32, 23);
                // The special-channel buttons continue the tab order after the channels: index 0
                // gets 18 and 19, and index 3 gets 24 and 25.
                SK_buttons[0, ii].TabIndex = ii*2+18;
                SK_buttons[0, ii].Text = "ein";
                SK_buttons[0, ii].UseVisualStyleBackColor = true;
                SK_buttons[0, ii].Click += new System.EventHandler(this.button_Test_SK_Click);
                //
                // Aus-Button
                //
                SK_buttons[1, ii].Location = new System.Drawing.Point(119, ii * 29 + 7);
                SK_buttons[1, ii].Name = "button_Test_off_SK" + ii;
                SK_buttons[1, ii].Size = new System.Drawing.Size(32, 23);
                SK_buttons[1, ii].TabIndex = ii*2+19;
                SK_buttons[1, ii].Text = "aus";
                SK_buttons[1, ii].UseVisualStyleBackColor = true;
                SK_buttons[1, ii].Click += new System.EventHandler(this.button_Test_SK_Click);

                //
                // Controls einfügen
                //                
                this.panel2.Controls.Add(SK_buttons[0, ii]);
                this.panel2.Controls.Add(SK_buttons[1, ii]);
            }

            Seq_buttons = new Button[2, 6];
            for (int ii = 0; ii < 6; ++ii)
            {
                Seq_buttons[0, ii] = new Button();
                Seq_buttons[1, ii] = new Button();

                //
                // Einfahren-Button
                //
                Seq_buttons[0, ii].Location = new System.Drawing.Point(70, ii * 29 + 7);
                Seq_buttons[0, ii].Name = "button_Test_retract_Seq" + ii;
                Seq_buttons[0, ii].Size = new System.Drawing.Size(62, 23);
                // The sequence buttons take tab indices 26 to 37, which leaves 38 and 39 for the
                // designer's "all" buttons.
                Seq_buttons[0, ii].TabIndex = ii * 2 + 26;
                Seq_buttons[0, ii].Text = "einfahren";
                Seq_buttons[0, ii].UseVisualStyleBackColor = true;
                Seq_buttons[0, ii].Click += new System.EventHandler(this.button_Test_Seq_Click);
                //
                // Ausfahren-Button
                //
                Seq_buttons[1, ii].Location = new System.Drawing.Point(138, ii * 29 + 7);
                Seq_buttons[1, ii].Name = "button_Test_extend_Seq" + ii;
                Seq_buttons[1, ii].Size = new System.Drawing.Size(62, 23);
                Seq_buttons[1, ii].TabIndex = ii * 2 + 27;
                Seq_buttons[1, ii].Text = "ausfahren";
                Seq_buttons[1, ii].UseVisualStyleBackColor = true;
                Seq_buttons[1, ii].Click += new System.EventHandler(this.button_Test_Seq_Click);

                //
                // Controls einfügen
                //                
                this.panel3.Controls.Add(Seq_buttons[0, ii]);
                this.panel3.Controls.Add(Seq_buttons[1, ii]);
            }
        }

        // Kommunikationsdaten an das Interface senden, wenn Port_selected

        private void Send_Ctrl_Data()
        {
            // The progress dialog reads the stream through the same links.
            Test_run_dlg1.Controller_Com = Controller_Com;
            Test_run_dlg1.Data_Ctrl = Data_Ctrl;
            // With an empty port name only the links above are updated and nothing is sent.
            if (Controller_Com.selected_Port != "")
            {
                int Back;

                // Each reply is checked against the command code with bit 7 set plus the index:
                // 0x18 + 0x80 = 152, so i = 2 expects 154.
                for (int i = 0; i <= 3; i++)
                {
                    Back = Controller_Com.Send_Command_0x18(i, false);
                    if (Back != (i + 152))
                    {
                        // A reply of 255 picks title 1 and any other mismatch picks title 2; each
                        // failed command shows its own box and the loop goes on, so one pass can
                        // show up to 19 boxes.
                        if (Back == 255)
                            MessageBox.Show(Controller_Com.Meldung_serial, Data_Ctrl.Msg_Titel[1], MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        else
                            MessageBox.Show(Controller_Com.Meldung_serial, Data_Ctrl.Msg_Titel[2], MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }

                // Eight commands, one per channel, with replies expected at 160 + i (0x20 + 0x80 +
                // i).
                for (int i = 0; i <= 7; i++)
                {
                    Back = Controller_Com.Send_Command_0x20(i, false);
                    if (Back != (i + 160))
                    {
                        if (Back == 255)
                            MessageBox.Show(Controller_Com.Meldung_serial, Data_Ctrl.Msg_Titel[1], MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        else
                            MessageBox.Show(Controller_Com.Meldung_serial, Data_Ctrl.Msg_Titel[2], MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }

                // Six commands, one per sequence, with replies expected at 168 + i (0x28 + 0x80 +
                // i).
                for (int i = 0; i <= 5; i++)
                {
                    Back = Controller_Com.Send_Command_0x28(i, false);
                    if (Back != (i + 168))
                    {
                        if (Back == 255)
                            MessageBox.Show(Controller_Com.Meldung_serial, Data_Ctrl.Msg_Titel[1], MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        else
                            MessageBox.Show(Controller_Com.Meldung_serial, Data_Ctrl.Msg_Titel[2], MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }

                // A single command without an index, so it expects the fixed reply 201 (0x49 +
                // 0x80).
                Back = Controller_Com.Send_Command_0x49(false);
                if (Back != 201)
                {
                    if (Back == 255)
                        MessageBox.Show(Controller_Com.Meldung_serial, Data_Ctrl.Msg_Titel[1], MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    else
                        MessageBox.Show(Controller_Com.Meldung_serial, Data_Ctrl.Msg_Titel[2], MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// Builds the fixed layout: the labels and panels, the read-only log and time boxes, the
        /// disabled track bar, the hidden button1 and the two-minute timerX; button_close serves as
        /// both the Accept and the Cancel button.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Test_Dialog2));
            this.button_close = new System.Windows.Forms.Button();
            this.label_Test_Ch0 = new System.Windows.Forms.Label();
            this.label_Test_Ch1 = new System.Windows.Forms.Label();
            this.label_Test_Ch2 = new System.Windows.Forms.Label();
            this.label_Test_Ch3 = new System.Windows.Forms.Label();
            this.label_Test_Ch4 = new System.Windows.Forms.Label();
            this.label_Test_Ch5 = new System.Windows.Forms.Label();
            this.label_Test_Ch6 = new System.Windows.Forms.Label();
            this.label_Test_Ch7 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label_Test_SK0 = new System.Windows.Forms.Label();
            this.label_Test_SK1 = new System.Windows.Forms.Label();
            this.label_Test_SK2 = new System.Windows.Forms.Label();
            this.label_Test_SK3 = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.button_Test_extend_Seq_all = new System.Windows.Forms.Button();
            this.label_Test_Seq0 = new System.Windows.Forms.Label();
            this.label_Test_Seq1 = new System.Windows.Forms.Label();
            this.button_Test_retract_Seq_all = new System.Windows.Forms.Button();
            this.label_Test_Seq2 = new System.Windows.Forms.Label();
            this.label_Test_Seq3 = new System.Windows.Forms.Label();
            this.label_Test_Seq_all = new System.Windows.Forms.Label();
            this.label_Test_Seq4 = new System.Windows.Forms.Label();
            this.label_Test_Seq5 = new System.Windows.Forms.Label();
            this.trackBar1 = new System.Windows.Forms.TrackBar();
            this.textBox_Time = new System.Windows.Forms.TextBox();
            this.textBox_Command = new System.Windows.Forms.TextBox();
            this.label_Ch = new System.Windows.Forms.Label();
            this.label_SK = new System.Windows.Forms.Label();
            this.label_Seq = new System.Windows.Forms.Label();
            this.panel5 = new System.Windows.Forms.Panel();
            this.timerX = new System.Windows.Forms.Timer(this.components);
            this.button1 = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
            this.panel5.SuspendLayout();
            this.SuspendLayout();
            //
            // button_close
            //
            this.button_close.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_close.Location = new System.Drawing.Point(273, 183);
            this.button_close.Name = "button_close";
            this.button_close.Size = new System.Drawing.Size(131, 64);
            this.button_close.TabIndex = 1;
            this.button_close.Text = "Schließen";
            this.button_close.UseVisualStyleBackColor = true;
            this.button_close.Click += new System.EventHandler(this.button_close_Click);
            //
            // label_Test_Ch0
            //
            this.label_Test_Ch0.AutoSize = true;
            this.label_Test_Ch0.Location = new System.Drawing.Point(3, 12);
            this.label_Test_Ch0.Name = "label_Test_Ch0";
            this.label_Test_Ch0.Size = new System.Drawing.Size(23, 13);
            this.label_Test_Ch0.TabIndex = 2;
            this.label_Test_Ch0.Text = "K1:";
            //
            // label_Test_Ch1
            //
            this.label_Test_Ch1.AutoSize = true;
            this.label_Test_Ch1.Location = new System.Drawing.Point(3, 41);
            this.label_Test_Ch1.Name = "label_Test_Ch1";
            this.label_Test_Ch1.Size = new System.Drawing.Size(23, 13);
            this.label_Test_Ch1.TabIndex = 3;
            this.label_Test_Ch1.Text = "K2:";
            //
            // label_Test_Ch2
            //
            this.label_Test_Ch2.AutoSize = true;
            this.label_Test_Ch2.Location = new System.Drawing.Point(3, 70);
            this.label_Test_Ch2.Name = "label_Test_Ch2";
            this.label_Test_Ch2.Size = new System.Drawing.Size(23, 13);
            this.label_Test_Ch2.TabIndex = 4;
            this.label_Test_Ch2.Text = "K3:";
            //
            // label_Test_Ch3
            //
            this.label_Test_Ch3.AutoSize = true;
            this.label_Test_Ch3.Location = new System.Drawing.Point(3, 99);
            this.label_Test_Ch3.Name = "label_Test_Ch3";
            this.label_Test_Ch3.Size = new System.Drawing.Size(23, 13);
            this.label_Test_Ch3.TabIndex = 5;
            this.label_Test_Ch3.Text = "K4:";
            //
            // label_Test_Ch4
            //
            this.label_Test_Ch4.AutoSize = true;
            this.label_Test_Ch4.Location = new System.Drawing.Point(3, 128);
            this.label_Test_Ch4.Name = "label_Test_Ch4";
            this.label_Test_Ch4.Size = new System.Drawing.Size(23, 13);
            this.label_Test_Ch4.TabIndex = 6;
            this.label_Test_Ch4.Text = "K5:";
            //
            // label_Test_Ch5
            //
            this.label_Test_Ch5.AutoSize = true;
            this.label_Test_Ch5.Location = new System.Drawing.Point(3, 157);
            this.label_Test_Ch5.Name = "label_Test_Ch5";
            this.label_Test_Ch5.Size = new System.Drawing.Size(23, 13);
            this.label_Test_Ch5.TabIndex = 7;
            this.label_Test_Ch5.Text = "K6:";
            //
            // label_Test_Ch6
            //
            this.label_Test_Ch6.AutoSize = true;
            this.label_Test_Ch6.Location = new System.Drawing.Point(3, 186);
            this.label_Test_Ch6.Name = "label_Test_Ch6";
            this.label_Test_Ch6.Size = new System.Drawing.Size(23, 13);
            this.label_Test_Ch6.TabIndex = 8;
            this.label_Test_Ch6.Text = "K7:";
            //
            // label_Test_Ch7
            //
            this.label_Test_Ch7.AutoSize = true;
            this.label_Test_Ch7.Location = new System.Drawing.Point(3, 215);
            this.label_Test_Ch7.Name = "label_Test_Ch7";
            this.label_Test_Ch7.Size = new System.Drawing.Size(23, 13);
            this.label_Test_Ch7.TabIndex = 9;
            this.label_Test_Ch7.Text = "K8:";
            //
            // panel1
            //
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Controls.Add(this.label_Test_Ch0);
            this.panel1.Controls.Add(this.label_Test_Ch1);
            this.panel1.Controls.Add(this.label_Test_Ch2);
            this.panel1.Controls.Add(this.label_Test_Ch3);
            this.panel1.Controls.Add(this.label_Test_Ch4);
            this.panel1.Controls.Add(this.label_Test_Ch5);
            this.panel1.Controls.Add(this.label_Test_Ch6);
            this.panel1.Controls.Add(this.label_Test_Ch7);
            this.panel1.Location = new System.Drawing.Point(12, 30);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(222, 241);
            this.panel1.TabIndex = 26;
            //
            // panel2
            //
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel2.Controls.Add(this.label_Test_SK0);
            this.panel2.Controls.Add(this.label_Test_SK1);
            this.panel2.Controls.Add(this.label_Test_SK2);
            this.panel2.Controls.Add(this.label_Test_SK3);
            this.panel2.Location = new System.Drawing.Point(252, 30);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(173, 124);
            this.panel2.TabIndex = 27;
            //
            // label_Test_SK0
            //
            this.label_Test_SK0.AutoSize = true;
            this.label_Test_SK0.Location = new System.Drawing.Point(3, 12);
            this.label_Test_SK0.Name = "label_Test_SK0";
            this.label_Test_SK0.Size = new System.Drawing.Size(30, 13);
            this.label_Test_SK0.TabIndex = 0;
            this.label_Test_SK0.Text = "SK1:";
            //
            // label_Test_SK1
            //
            this.label_Test_SK1.AutoSize = true;
            this.label_Test_SK1.Location = new System.Drawing.Point(3, 41);
            this.label_Test_SK1.Name = "label_Test_SK1";
            this.label_Test_SK1.Size = new System.Drawing.Size(30, 13);
            this.label_Test_SK1.TabIndex = 1;
            this.label_Test_SK1.Text = "SK2:";
            //
            // label_Test_SK2
            //
            this.label_Test_SK2.AutoSize = true;
            this.label_Test_SK2.Location = new System.Drawing.Point(3, 70);
            this.label_Test_SK2.Name = "label_Test_SK2";
            this.label_Test_SK2.Size = new System.Drawing.Size(30, 13);
            this.label_Test_SK2.TabIndex = 2;
            this.label_Test_SK2.Text = "SK3:";
            //
            // label_Test_SK3
            //
            this.label_Test_SK3.AutoSize = true;
            this.label_Test_SK3.Location = new System.Drawing.Point(3, 99);
            this.label_Test_SK3.Name = "label_Test_SK3";
            this.label_Test_SK3.Size = new System.Drawing.Size(30, 13);
            this.label_Test_SK3.TabIndex = 3;
            this.label_Test_SK3.Text = "SK4:";
            //
            // panel3
            //
            this.panel3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel3.Controls.Add(this.button_Test_extend_Seq_all);
            this.panel3.Controls.Add(this.label_Test_Seq0);
            this.panel3.Controls.Add(this.label_Test_Seq1);
            this.panel3.Controls.Add(this.button_Test_retract_Seq_all);
            this.panel3.Controls.Add(this.label_Test_Seq2);
            this.panel3.Controls.Add(this.label_Test_Seq3);
            this.panel3.Controls.Add(this.label_Test_Seq_all);
            this.panel3.Controls.Add(this.label_Test_Seq4);
            this.panel3.Controls.Add(this.label_Test_Seq5);
            this.panel3.Location = new System.Drawing.Point(446, 30);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(211, 241);
            this.panel3.TabIndex = 28;
            //
            // button_Test_extend_Seq_all
            //
            this.button_Test_extend_Seq_all.Location = new System.Drawing.Point(138, 210);
            this.button_Test_extend_Seq_all.Name = "button_Test_extend_Seq_all";
            this.button_Test_extend_Seq_all.Size = new System.Drawing.Size(62, 23);
            this.button_Test_extend_Seq_all.TabIndex = 39;
            this.button_Test_extend_Seq_all.Text = "ausfahren";
            this.button_Test_extend_Seq_all.UseVisualStyleBackColor = true;
            this.button_Test_extend_Seq_all.Click += new System.EventHandler(this.button_Test_Seq_all_Click);
            //
            // label_Test_Seq0
            //
            this.label_Test_Seq0.AutoSize = true;
            this.label_Test_Seq0.Location = new System.Drawing.Point(3, 12);
            this.label_Test_Seq0.Name = "label_Test_Seq0";
            this.label_Test_Seq0.Size = new System.Drawing.Size(61, 13);
            this.label_Test_Seq0.TabIndex = 0;
            this.label_Test_Seq0.Text = "Sequenz 1:";
            //
            // label_Test_Seq1
            //
            this.label_Test_Seq1.AutoSize = true;
            this.label_Test_Seq1.Location = new System.Drawing.Point(3, 41);
            this.label_Test_Seq1.Name = "label_Test_Seq1";
            this.label_Test_Seq1.Size = new System.Drawing.Size(61, 13);
            this.label_Test_Seq1.TabIndex = 1;
            this.label_Test_Seq1.Text = "Sequenz 2:";
            //
            // button_Test_retract_Seq_all
            //
            this.button_Test_retract_Seq_all.Location = new System.Drawing.Point(70, 210);
            this.button_Test_retract_Seq_all.Name = "button_Test_retract_Seq_all";
            this.button_Test_retract_Seq_all.Size = new System.Drawing.Size(62, 23);
            this.button_Test_retract_Seq_all.TabIndex = 38;
            this.button_Test_retract_Seq_all.Text = "einfahren";
            this.button_Test_retract_Seq_all.UseVisualStyleBackColor = true;
            this.button_Test_retract_Seq_all.Click += new System.EventHandler(this.button_Test_Seq_all_Click);
            //
            // label_Test_Seq2
            //
            this.label_Test_Seq2.AutoSize = true;
            this.label_Test_Seq2.Location = new System.Drawing.Point(3, 70);
            this.label_Test_Seq2.Name = "label_Test_Seq2";
            this.label_Test_Seq2.Size = new System.Drawing.Size(61, 13);
            this.label_Test_Seq2.TabIndex = 2;
            this.label_Test_Seq2.Text = "Sequenz 3:";
            //
            // label_Test_Seq3
            //
            this.label_Test_Seq3.AutoSize = true;
            this.label_Test_Seq3.Location = new System.Drawing.Point(3, 99);
            this.label_Test_Seq3.Name = "label_Test_Seq3";
            this.label_Test_Seq3.Size = new System.Drawing.Size(61, 13);
            this.label_Test_Seq3.TabIndex = 3;
            this.label_Test_Seq3.Text = "Sequenz 4:";
            //
            // label_Test_Seq_all
            //
            this.label_Test_Seq_all.AutoSize = true;
            this.label_Test_Seq_all.Location = new System.Drawing.Point(3, 215);
            this.label_Test_Seq_all.Name = "label_Test_Seq_all";
            this.label_Test_Seq_all.Size = new System.Drawing.Size(27, 13);
            this.label_Test_Seq_all.TabIndex = 0;
            this.label_Test_Seq_all.Text = "Alle:";
            //
            // label_Test_Seq4
            //
            this.label_Test_Seq4.AutoSize = true;
            this.label_Test_Seq4.Location = new System.Drawing.Point(3, 128);
            this.label_Test_Seq4.Name = "label_Test_Seq4";
            this.label_Test_Seq4.Size = new System.Drawing.Size(61, 13);
            this.label_Test_Seq4.TabIndex = 4;
            this.label_Test_Seq4.Text = "Sequenz 5:";
            //
            // label_Test_Seq5
            //
            this.label_Test_Seq5.AutoSize = true;
            this.label_Test_Seq5.Location = new System.Drawing.Point(3, 157);
            this.label_Test_Seq5.Name = "label_Test_Seq5";
            this.label_Test_Seq5.Size = new System.Drawing.Size(61, 13);
            this.label_Test_Seq5.TabIndex = 5;
            this.label_Test_Seq5.Text = "Sequenz 6:";
            //
            // trackBar1
            //
            this.trackBar1.Enabled = false;
            this.trackBar1.LargeChange = 100;
            this.trackBar1.Location = new System.Drawing.Point(376, 13);
            this.trackBar1.Maximum = 4500;
            this.trackBar1.Minimum = 1500;
            this.trackBar1.Name = "trackBar1";
            this.trackBar1.Size = new System.Drawing.Size(189, 42);
            this.trackBar1.SmallChange = 10;
            this.trackBar1.TabIndex = 41;
            this.trackBar1.TickFrequency = 50;
            this.trackBar1.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
            this.trackBar1.Value = 3000;
            //
            // textBox_Time
            //
            this.textBox_Time.BackColor = System.Drawing.SystemColors.Info;
            this.textBox_Time.Location = new System.Drawing.Point(575, 22);
            this.textBox_Time.Name = "textBox_Time";
            this.textBox_Time.ReadOnly = true;
            this.textBox_Time.Size = new System.Drawing.Size(41, 20);
            this.textBox_Time.TabIndex = 42;
            //
            // textBox_Command
            //
            this.textBox_Command.BackColor = System.Drawing.SystemColors.Info;
            this.textBox_Command.Location = new System.Drawing.Point(4, 3);
            this.textBox_Command.Multiline = true;
            this.textBox_Command.Name = "textBox_Command";
            this.textBox_Command.ReadOnly = true;
            this.textBox_Command.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBox_Command.Size = new System.Drawing.Size(366, 55);
            this.textBox_Command.TabIndex = 40;
            //
            // label_Ch
            //
            this.label_Ch.AutoSize = true;
            this.label_Ch.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_Ch.Location = new System.Drawing.Point(89, 11);
            this.label_Ch.Name = "label_Ch";
            this.label_Ch.Size = new System.Drawing.Size(60, 16);
            this.label_Ch.TabIndex = 43;
            this.label_Ch.Text = "Kanäle:";
            //
            // label_SK
            //
            this.label_SK.AutoSize = true;
            this.label_SK.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_SK.Location = new System.Drawing.Point(286, 9);
            this.label_SK.Name = "label_SK";
            this.label_SK.Size = new System.Drawing.Size(109, 16);
            this.label_SK.TabIndex = 44;
            this.label_SK.Text = "Sonderkanäle:";
            //
            // label_Seq
            //
            this.label_Seq.AutoSize = true;
            this.label_Seq.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_Seq.Location = new System.Drawing.Point(509, 9);
            this.label_Seq.Name = "label_Seq";
            this.label_Seq.Size = new System.Drawing.Size(89, 16);
            this.label_Seq.TabIndex = 45;
            this.label_Seq.Text = "Sequenzen:";
            //
            // panel5
            //
            this.panel5.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel5.Controls.Add(this.textBox_Command);
            this.panel5.Controls.Add(this.trackBar1);
            this.panel5.Controls.Add(this.textBox_Time);
            this.panel5.Location = new System.Drawing.Point(12, 284);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(645, 69);
            this.panel5.TabIndex = 46;
            //
            // timerX
            //
            this.timerX.Interval = 120000;
            this.timerX.Tick += new System.EventHandler(this.timerX_Tick);
            //
            // button1
            //
            this.button1.BackColor = System.Drawing.Color.LightGray;
            this.button1.Location = new System.Drawing.Point(326, 253);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(20, 20);
            this.button1.TabIndex = 47;
            this.button1.Text = "X";
            this.button1.UseVisualStyleBackColor = false;
            this.button1.Visible = false;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            //
            // Test_Dialog2
            //
            this.AcceptButton = this.button_close;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button_close;
            this.ClientSize = new System.Drawing.Size(668, 368);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.panel5);
            this.Controls.Add(this.label_Seq);
            this.Controls.Add(this.label_SK);
            this.Controls.Add(this.button_close);
            this.Controls.Add(this.label_Ch);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "Test_Dialog2";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Test Durchführung";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Test_Dialog2_FormClosing);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
            this.panel5.ResumeLayout(false);
            this.panel5.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        // Test-Dialog schließen

        private void button_close_Click(object sender, EventArgs e)
        {
            // Only hides the window, and only while no test runs; the window is not closed here.
            if (Test_run_dlg1.run_Test == 0)
                this.Hide();
        }

        /// <summary>
        /// A close request from the window frame also only hides the window while idle; the Closing
        /// handler below cancels the close itself.
        /// </summary>
        private void Test_Dialog2_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (Test_run_dlg1.run_Test == 0)
                this.Hide();
        }

        private void OtherInitialize()
        {
            // Hooks the older Closing event, whose handler cancels every close, so this window
            // object survives and can be shown again.
            this.Closing += new System.ComponentModel.CancelEventHandler(this.Test_Dialog2_Cancel);
        }

        private void Test_Dialog2_Cancel(object sender, CancelEventArgs e)
        {
            // Cancelling unconditionally means the form is never closed by the user, only hidden
            // by the handlers above.
            e.Cancel = true; 
        }

        //===============================================
        // Controller testen
        // --------------------------------------------------

        // Test Kanal starten
        private void button_Test_Ch_Click(object sender, EventArgs e)
        {
            byte Ch;
            int Back;
            DialogResult res1;

            // Kanal ermitteln

            Test_run_dlg1.Test_Nr = Get_Index_from_Name((sender as Button).Name);
            // A name whose last digit is out of range leaves the method without sending anything.
            if (Test_run_dlg1.Test_Nr == -1)
                return;

            // The configuration is resent before every test, which also refreshes the dialog's
            // links.
            Send_Ctrl_Data();

            Test_run_dlg1.Location = this.PointToScreen(p);

            // Einfahren oder Ausfahren?

            if ((sender as Button).Name.StartsWith("button_Test_retract"))
                Ch = 0;
            else
                Ch = 1;

            // The controller's timer1 stays off for the whole test and is set back to its earlier
            // state at the end, whether or not the start command was answered.
            bool Timer1_enabled = Controller_Com.timer1.Enabled;
            Controller_Com.timer1.Enabled = false;

            // The expected reply is 176 + channel (0x30 + 0x80), e.g. channel 3 expects 179; any
            // other reply only shows a warning.
            Back = Controller_Com.Send_Command_0x30(Test_run_dlg1.Test_Nr, Ch);
            if (Back == Test_run_dlg1.Test_Nr + 176)
            {
                if (Ch == 0)
                {
                    // run_Test 1 marks a retracting channel test and 2 an extending one; the log
                    // shows Test_Nr + 1, so index 0 appears as channel 1, matching the label
                    // "K1:".
                    Test_run_dlg1.run_Test = 1;
                    textBox_Command.Text = Test_run_dlg1.Info_Text[1] + " " + (Test_run_dlg1.Test_Nr + 1) + " " + Test_run_dlg1.Info_Text[4] + ":\r\n";                    
                }
                else
                {
                    Test_run_dlg1.run_Test = 2;
                    textBox_Command.Text = Test_run_dlg1.Info_Text[1] + " " + (Test_run_dlg1.Test_Nr + 1) + " " + Test_run_dlg1.Info_Text[5] + ":\r\n";                    
                }

                // The elapsed time and the close flag are reset, and the dialog timer started,
                // before the dialog opens, so the dialog counts from zero.
                textBox_Time.Text = "0";
                Test_run_dlg1.Laufzeit = 0;
                Test_run_dlg1.Close_run = false;
                Test_run_dlg1.timer1.Enabled = true;

                // ShowDialog blocks until the dialog closes; any result other than OK counts as an
                // abort.
                res1 = Test_run_dlg1.ShowDialog();
                if (res1 != DialogResult.OK)
                {
                    // An abort sends the stop command and appends an aborted line for the
                    // direction recorded in run_Test.
                    Controller_Com.Send_Command_0x00();
                    if (Test_run_dlg1.run_Test == 1)
                        textBox_Command.Text = textBox_Command.Text + Test_run_dlg1.Info_Text[1] + " " + (Test_run_dlg1.Test_Nr + 1) + " " + Test_run_dlg1.Info_Text[4] + " " + Test_run_dlg1.Info_Text[6] + "\r\n";
                    else
                        textBox_Command.Text = textBox_Command.Text + Test_run_dlg1.Info_Text[1] + " " + (Test_run_dlg1.Test_Nr + 1) + " " + Test_run_dlg1.Info_Text[5] + " " + Test_run_dlg1.Info_Text[6] + "\r\n";
                }

                // The dialog timer is stopped and run_Test set back to 0, so the window can be
                // hidden again.
                Test_run_dlg1.timer1.Enabled = false;
                Test_run_dlg1.run_Test = 0;
            }
            else
                MessageBox.Show(Controller_Com.Meldung_serial, Data_Ctrl.Msg_Titel[9], MessageBoxButtons.OK, MessageBoxIcon.Warning);
            Controller_Com.timer1.Enabled = Timer1_enabled;
        }

        // Test Sonderkanal starten
        private void button_Test_SK_Click(object sender, EventArgs e)
        {
            byte SK;
            int Back;

            // Sonderkanal ermitteln

            Test_run_dlg1.Test_Nr = Get_Index_from_Name((sender as Button).Name);
            if (Test_run_dlg1.Test_Nr == -1)
                return;

            Send_Ctrl_Data();

            // Ein oder Aus?

            if ((sender as Button).Name.StartsWith("button_Test_on"))
                SK = 1;
            else
                SK = 0;

            // State 1 means on and 0 off, the reverse of the array rows; the expected reply is 192
            // + index, and this test opens no progress dialog and leaves timer1 running.
            Back = Controller_Com.Send_Command_0x40(Test_run_dlg1.Test_Nr, SK);
            if (Back != Test_run_dlg1.Test_Nr + 192)
                MessageBox.Show(Controller_Com.Meldung_serial, Data_Ctrl.Msg_Titel[9], MessageBoxButtons.OK, MessageBoxIcon.Warning);

        }

        // Test Sequenz starten
        private void button_Test_Seq_Click(object sender, EventArgs e)
        {
            byte CHB;
            int Back;
            DialogResult res1;

            // Sequenz ermitteln

            Test_run_dlg1.Test_Nr = Get_Index_from_Name((sender as Button).Name);
            if (Test_run_dlg1.Test_Nr == -1)
                return;

            Send_Ctrl_Data();

            Test_run_dlg1.Location = this.PointToScreen(p);

            // Einfahren oder Ausfahren?

            if ((sender as Button).Name.StartsWith("button_Test_retract"))
                CHB = 0;
            else
                CHB = 1;

            bool Timer1_enabled = Controller_Com.timer1.Enabled;
            Controller_Com.timer1.Enabled = false;

            // The expected reply is 184 + sequence (0x38 + 0x80), e.g. sequence 0 expects 184.
            Back = Controller_Com.Send_Command_0x38(Test_run_dlg1.Test_Nr, CHB);
            if (Back == Test_run_dlg1.Test_Nr + 184)
            {
                if (CHB == 0) 
                {
                    // run_Test 5 marks a retracting sequence and 6 an extending one; the log uses
                    // Info_Text[2] in place of the channel text.
                    Test_run_dlg1.run_Test = 5;
                    textBox_Command.Text = Test_run_dlg1.Info_Text[2] + " " + (Test_run_dlg1.Test_Nr + 1) + " " + Test_run_dlg1.Info_Text[4] + ":\r\n";
                }
                else
                {
                    Test_run_dlg1.run_Test = 6;
                    textBox_Command.Text = Test_run_dlg1.Info_Text[2] + " " + (Test_run_dlg1.Test_Nr + 1) + " " + Test_run_dlg1.Info_Text[5] + ":\r\n";
                }

                textBox_Time.Text = "0";
                Test_run_dlg1.Laufzeit = 0;
                Test_run_dlg1.Close_run = false;
                Test_run_dlg1.timer1.Enabled = true;

                res1 = Test_run_dlg1.ShowDialog();
                if (res1 != DialogResult.OK)
                {
                    Controller_Com.Send_Command_0x00();
                    if (Test_run_dlg1.run_Test == 5)
                        textBox_Command.Text = textBox_Command.Text + Test_run_dlg1.Info_Text[2] + " " + (Test_run_dlg1.Test_Nr + 1) + " " + Test_run_dlg1.Info_Text[4] + " " + Test_run_dlg1.Info_Text[6] + "\r\n";
                    else
                        textBox_Command.Text = textBox_Command.Text + Test_run_dlg1.Info_Text[2] + " " + (Test_run_dlg1.Test_Nr + 1) + " " + Test_run_dlg1.Info_Text[5] + " " + Test_run_dlg1.Info_Text[6] + "\r\n";
                }
                Test_run_dlg1.timer1.Enabled = false;
                Test_run_dlg1.run_Test = 0;
            }
            else
                MessageBox.Show(Controller_Com.Meldung_serial, Data_Ctrl.Msg_Titel[9], MessageBoxButtons.OK, MessageBoxIcon.Warning);

            Controller_Com.timer1.Enabled = Timer1_enabled;
        }

        // Test Alle Sequenzen
        private void button_Test_Seq_all_Click(object sender, EventArgs e)
        {
            // Runs all sequences at once; the direction comes from the sender's name, whether the
            // sender is a real click or a call from timerX_Tick.
            int Back, CHB;
            DialogResult res1;

            Send_Ctrl_Data();

            Test_run_dlg1.Location = this.PointToScreen(p);

            // Einfahren oder Ausfahren?

            if ((sender as Button).Name.StartsWith("button_Test_retract"))
                CHB = 0;
            else
                CHB = 1;

            bool Timer1_enabled = Controller_Com.timer1.Enabled;
            Controller_Com.timer1.Enabled = false;

            // This command carries no index, so the reply must be exactly 200 (0x48 + 0x80).
            Back = Controller_Com.Send_Command_0x48((byte)CHB);
            if (Back == 200)
            {
                if (CHB == 0)
                {
                    // run_Test 7 marks retracting all sequences and 8 extending them.
                    Test_run_dlg1.run_Test = 7;
                    textBox_Command.Text = Test_run_dlg1.Info_Text[3] + " " + Test_run_dlg1.Info_Text[4] + ":\r\n";
                }
                else
                {
                    Test_run_dlg1.run_Test = 8;
                    textBox_Command.Text = Test_run_dlg1.Info_Text[3] + " " + Test_run_dlg1.Info_Text[5] + ":\r\n";
                }
                textBox_Time.Text = "0";
                Test_run_dlg1.Laufzeit = 0;
                // All six end flags are cleared before the dialog starts, so no sequence counts as
                // finished from an earlier run.
                for (int Idx = 0; Idx < 6; ++Idx)
                    Test_run_dlg1.Seq_End[Idx] = false;
                Test_run_dlg1.Close_run = false;
                Test_run_dlg1.timer1.Enabled = true;

                res1 = Test_run_dlg1.ShowDialog();
                if (res1 != DialogResult.OK)
                {
                    Controller_Com.Send_Command_0x00();
                    // An abort writes a single line for all sequences, whatever the direction.
                    textBox_Command.Text = textBox_Command.Text + Test_run_dlg1.Info_Text[3] + " " + Test_run_dlg1.Info_Text[6] + "\r\n";
                }
                Test_run_dlg1.timer1.Enabled = false;
                Test_run_dlg1.run_Test = 0;
            }
            else
                MessageBox.Show(Controller_Com.Meldung_serial, Data_Ctrl.Msg_Titel[9], MessageBoxButtons.OK, MessageBoxIcon.Warning);

            Controller_Com.timer1.Enabled = Timer1_enabled;
        }

        // Timer
        private void timerX_Tick(object sender, EventArgs e)
        {
            // Flips the direction on each tick and passes the matching design-time button as the
            // sender: the first tick extends, the next retracts, and so on every two minutes.
            object sender1 = null;

            if (timerX_extend == true)
            {
                timerX_extend = false;
                sender1 = this.button_Test_retract_Seq_all;
            }
            else
            {
                timerX_extend = true;
                sender1 = this.button_Test_extend_Seq_all;
            }
            this.button_Test_Seq_all_Click(sender1, e);
        }

        /// <summary>
        /// Switches the repeating run on or off, showing red while timerX runs and light grey while
        /// it is stopped.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            if (timerX.Enabled == false)
            {
                button1.BackColor = Color.Red;
                timerX.Enabled = true;
            }
            else
            {
                button1.BackColor = Color.LightGray;
                timerX.Enabled = false;
            }
        }
    }
}
