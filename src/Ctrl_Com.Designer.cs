namespace FahrwerksControllerSetup
{
    partial class Ctrl_Com : System.ComponentModel.Component
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public System.Windows.Forms.Timer timer2;

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        public void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            serialPort1 = new System.IO.Ports.SerialPort(components);
            timer1 = new System.Windows.Forms.Timer(components);
            timer2 = new System.Windows.Forms.Timer(components);
            // 
            // serialPort1
            // 
            serialPort1.BaudRate = 57600;
            serialPort1.DtrEnable = true;
            serialPort1.ReadTimeout = 250;
            serialPort1.RtsEnable = true;
            serialPort1.WriteTimeout = 100;
            // 
            // timer1
            // 
            timer1.Enabled = true;
            timer1.Interval = 750;
            timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // timer2
            // 
            timer2.Tick += new System.EventHandler(timer2_Tick);
        }

        #endregion
    }
}
