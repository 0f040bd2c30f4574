/*
 * Main window: creates the shared settings object and the controller link, then hands both to the
 * calibration and test dialogs. Every 500 ms it reads the link's status, shows the port and
 * firmware version, and enables the two buttons only while Controller_Status is 1.
 */
using System;
using System.Windows.Forms;

namespace FahrwerksControllerSetup
{
    /// <summary>
    /// Hauptfenster: verbindet Controller-Daten und Controller-Kommunikation und öffnet die
    /// Dialoge für die RC-Kalibrierung und den Test.
    /// </summary>
    public class FCS_Main : Form
    {
        private System.ComponentModel.IContainer components;
        public Button button_Kalibrierung;
        public Button button_Test;
        public Label label_Status;
        private Timer timer_Status;

        public FCS_Daten Data_Ctrl;
        public Ctrl_Com Controller_Com;
        public Test_Dialog2 Test_Dlg;
        public String rk_RC_Data;

        public FCS_Main()
        {
            InitializeComponent();

            // Registry path handed to the calibration dialog, which loads and saves switch
            // positions there. The tests give the dialog their own key instead.
            rk_RC_Data = "Software\\FahrwerksControllerSetup\\RC_Data";
            Data_Ctrl = new FCS_Daten();
            Controller_Com = new Ctrl_Com();
            // Mit gesetztem Data_Ctrl beginnt timer1 von Ctrl_Com die Suche nach dem Controller.
            Controller_Com.Data_Ctrl = Data_Ctrl;
            Test_Dlg = null;
            Update_Status();
        }

        /// <summary>
        /// Controller_Com is not in the components container, so it is disposed here by hand.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
                Controller_Com.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.button_Kalibrierung = new System.Windows.Forms.Button();
            this.button_Test = new System.Windows.Forms.Button();
            this.label_Status = new System.Windows.Forms.Label();
            this.timer_Status = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            //
            // button_Kalibrierung
            //
            this.button_Kalibrierung.Enabled = false;
            this.button_Kalibrierung.Location = new System.Drawing.Point(12, 12);
            this.button_Kalibrierung.Name = "button_Kalibrierung";
            this.button_Kalibrierung.Size = new System.Drawing.Size(130, 40);
            this.button_Kalibrierung.TabIndex = 0;
            this.button_Kalibrierung.Text = "RC-Kalibrierung";
            this.button_Kalibrierung.UseVisualStyleBackColor = true;
            this.button_Kalibrierung.Click += new System.EventHandler(this.button_Kalibrierung_Click);
            //
            // button_Test
            //
            this.button_Test.Enabled = false;
            this.button_Test.Location = new System.Drawing.Point(154, 12);
            this.button_Test.Name = "button_Test";
            this.button_Test.Size = new System.Drawing.Size(130, 40);
            this.button_Test.TabIndex = 1;
            this.button_Test.Text = "Test";
            this.button_Test.UseVisualStyleBackColor = true;
            this.button_Test.Click += new System.EventHandler(this.button_Test_Click);
            //
            // label_Status
            //
            this.label_Status.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label_Status.Location = new System.Drawing.Point(12, 64);
            this.label_Status.Name = "label_Status";
            this.label_Status.Size = new System.Drawing.Size(272, 20);
            this.label_Status.TabIndex = 2;
            this.label_Status.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // timer_Status
            //
            this.timer_Status.Enabled = true;
            this.timer_Status.Interval = 500;
            this.timer_Status.Tick += new System.EventHandler(this.timer_Status_Tick);
            //
            // FCS_Main
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(296, 96);
            this.Controls.Add(this.button_Kalibrierung);
            this.Controls.Add(this.button_Test);
            this.Controls.Add(this.label_Status);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "FCS_Main";
            this.Text = "Fahrwerks-Controller Setup";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Zeigt Port und Firmware des gefundenen Controllers. Die Dialoge sind nur mit einem
        /// gefundenen Controller nutzbar, da jeder ihrer Befehle einen offenen Port voraussetzt.
        /// </summary>
        private void Update_Status()
        {
            bool found = (Controller_Com.Controller_Status == 1);

            if (found)
                label_Status.Text = "Controller an " + Controller_Com.selected_Port + ", Firmware " + Controller_Com.V1 + "." + Controller_Com.V2 + "." + Controller_Com.V3;
            else
                label_Status.Text = "Kein Controller gefunden";
            button_Kalibrierung.Enabled = found;
            button_Test.Enabled = found;
        }

        /// <summary>
        /// Also called from the constructor, so the buttons follow a new or lost link within about
        /// half a second.
        /// </summary>
        private void timer_Status_Tick(object sender, EventArgs e)
        {
            Update_Status();
        }

        private void button_Kalibrierung_Click(object sender, EventArgs e)
        {
            // The calibration dialog is modal and disposed after each use, so every click builds a
            // fresh one that loads its data again.
            using (PWM_Kalibrierung dlg = new PWM_Kalibrierung())
            {
                dlg.Controller_Com = Controller_Com;
                dlg.Data_Ctrl = Data_Ctrl;
                dlg.rk_RC_Data = rk_RC_Data;
                dlg.ShowDialog(this);
            }
        }

        private void button_Test_Click(object sender, EventArgs e)
        {
            // Der Testdialog wird nur einmal erzeugt, da er sich beim Schließen nur versteckt.
            if (Test_Dlg == null)
            {
                Test_Dlg = new Test_Dialog2();
                Test_Dlg.Controller_Com = Controller_Com;
                Test_Dlg.Data_Ctrl = Data_Ctrl;
            }
            Test_Dlg.Show();
        }
    }
}
