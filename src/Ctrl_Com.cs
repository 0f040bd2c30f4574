/*
 * Talks to a controller over one serial port. A 750 ms timer1 tick keeps finding or re-checking
 * the controller, each Send_Command method runs one request and reply exchange, and timer2 watches
 * the port list after a reset for a port that newly appears. Every Send_Command method writes a
 * command byte plus its payload and expects a first reply byte equal to the command byte plus
 * 0x80. The setting commands then read their payload echoed back and finish by sending one confirm
 * byte: 0 after a full match, 0xFF otherwise. On success the methods return that reply byte; 0xFF
 * marks a timeout, an I/O error or, for indexed commands, an out-of-range index, and 0xFE or 0xFD
 * mark a wrong reply or echo. Data_Ctrl must be assigned before timer1 or any command does real
 * work, because it supplies both the values sent and the message texts.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Windows.Forms;
using System.ComponentModel;

namespace FahrwerksControllerSetup
{
    public partial class Ctrl_Com : Component
    {
        /// <summary>
        /// Created and configured in InitializeComponent with 57600 baud, DTR and RTS on, a 250 ms
        /// read timeout and a 100 ms write timeout; only Reset_Device changes the baud rate, and it
        /// puts the old rate back.
        /// </summary>
        private SerialPort serialPort1;
        /// <summary>
        /// Enabled by InitializeComponent with a 750 ms interval. Every Send_Command method saves
        /// its Enabled state, clears it, and restores the saved value, so whatever the caller had
        /// set survives the call.
        /// </summary>
        public Timer timer1;

        /// <summary>
        /// Port names from the latest SerialPort.GetPortNames call; the constructor, Check_Ports
        /// and timer2_Tick refresh it.
        /// </summary>
        public String[] serialPorts = null;
        /// <summary>
        /// Snapshot of port names that timer2_Tick compares against to spot a new port. Nothing in
        /// this class fills it, so it must be set before timer2 reaches its second phase, where the
        /// foreach reads it.
        /// </summary>
        public String[] old_serialPorts = null;
        /// <summary>
        /// Name of the port whose controller answered the probes; the empty string means none, and
        /// Check_Ports scans every listed port whenever it is empty.
        /// </summary>
        public String selected_Port;
        /// <summary>
        /// Set by Reset_Device to the port that was in use; timer2_Tick waits for this name to
        /// leave the port list.
        /// </summary>
        public String old_Port;
        /// <summary>
        /// Result of the timer2 search: a port name that appeared after old_Port vanished, or "Err"
        /// once more than 150 ticks pass without one. Only the constructor clears it.
        /// </summary>
        public String bootloader_Port;
        public bool Controller_OK;
        /// <summary>
        /// Version bytes from the last 0x82 reply of Send_Command_0x02. They are stored even when
        /// Check_Version rejects them. V1 == 1 with V2 &gt;= 1 selects the longer payloads in
        /// Send_Command_0x09 and Send_Command_0x18.
        /// </summary>
        public byte V1, V2, V3;
        /// <summary>
        /// 0 while no controller is selected, 1 once Check_Ports has found or confirmed one;
        /// Reset_Device and failed checks set it back to 0.
        /// </summary>
        public uint Controller_Status;
        /// <summary>
        /// Number of bytes Send_Command_0x07 stored into its buffer: 1024 after a complete read,
        /// fewer if a timeout or I/O error cut the read short.
        /// </summary>
        public int Anz_EEProm;
        /// <summary>
        /// Filled by Send_Command_0x08; a timeout or I/O error leaves the previous values in place.
        /// </summary>
        public uint PWM_Wert1;
        public uint PWM_Wert2;
        public uint ErrCount1;
        public uint ErrCount2;
        /// <summary>
        /// Must be assigned by the owner before use. timer1_Tick skips Check_Ports while it is
        /// null, and the command methods read Msg_Text from it on their error paths.
        /// </summary>
        public FCS_Daten Data_Ctrl = null;
        /// <summary>
        /// Receives the channel data read back by Send_Command_0x06, kept separate from Data_Ctrl,
        /// whose values the write commands send.
        /// </summary>
        public FCS_Daten Data_X;
        /// <summary>
        /// Last error text. The methods only write it on failure and never clear it on success, so
        /// it is meaningful only right after a failing return.
        /// </summary>
        public String Meldung_serial;
        private String Msg_String;
        /// <summary>
        /// true while timer2_Tick waits for old_Port to disappear; false while it waits for a port
        /// that is missing from old_serialPorts.
        /// </summary>
        private bool timer2_mode;
        /// <summary>
        /// Ticks since the last reset of the search, compared against 150 in timer2_Tick.
        /// </summary>
        private uint timer2_ticks;

        /// <summary>
        /// Registers the component with the container so it is disposed together with the
        /// container.
        /// </summary>
        public Ctrl_Com(IContainer container) : this()
        {
            container.Add(this);
        }

        public Ctrl_Com()
        {
            // InitializeComponent must run first so serialPort1 and both timers exist. timer1
            // starts ticking here but does nothing until Data_Ctrl is set.
            InitializeComponent();

            serialPorts = null;
            old_serialPorts = null;
            selected_Port = "";
            bootloader_Port = "";
            Controller_OK = false;
            Data_Ctrl = null;
            timer2_mode = true;
            timer2_ticks = 0;
            Controller_Status = 0;
            Data_X = new FCS_Daten();

            // An error while listing ports only shows a message box. serialPorts then stays null,
            // and the next Check_Ports call reads the list again.
            try
            {
                serialPorts = SerialPort.GetPortNames();
            }
            catch (System.ComponentModel.Win32Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        /// <summary> 
        /// Die verwendeten Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // disposing is true only for an explicit Dispose call. components was passed to
            // serialPort1 and both timers when they were created, so disposing it releases them
            // too.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Runs on each timer1 tick. If a port is selected, it confirms that the port is still
        /// listed and still answers the 0x00 probe; otherwise it hunts through all ports for one
        /// that passes the full probe sequence. It ends with Controller_Status and the open or
        /// closed state of serialPort1 matching selected_Port.
        /// </summary>
        private void Check_Ports()
        {
            bool port_ok = false;

            // MessageBox.Show runs a message loop, so without this a further tick could enter
            // Check_Ports again while a box from this call is still open.
            timer1.Enabled = false;
            port_ok = false;

            serialPorts = SerialPort.GetPortNames();
            if (selected_Port != "")
            {
                // Only a plain name match against the fresh list; port_ok becomes true if any
                // entry equals the selected name.
                foreach (String str in serialPorts)
                {
                    if (str == selected_Port) port_ok = true;
                }
                if (port_ok == true)
                {
                    Meldung_serial = Data_Ctrl.Msg_Text[1] + "\n\n(MsgID: 1)";
                    // One 0x00 probe on the already open port. Any reply other than 128 drops the
                    // selection and reports the failure.
                    if (Send_Command_0x00() != 128)
                    {
                        selected_Port = "";
                        try
                        {
                            // Errors while closing are ignored so that the status reset and the
                            // message still follow.
                            serialPort1.Close();
                        }
                        catch { }
                        Controller_Status = 0;
                        // A timeout or I/O error in Send_Command_0x00 replaced the text set above
                        // with its own; a wrong answer leaves that text.
                        MessageBox.Show(Meldung_serial, Data_Ctrl.Msg_Titel[1]);
                    }
                }
                else
                {
                    // The selected name no longer appears in the port list, so the selection is
                    // dropped without probing.
                    selected_Port = "";
                    serialPort1.Close();
                    Controller_Status = 0;
                    MessageBox.Show(Data_Ctrl.Msg_Text[1] + "\n\n(MsgID: 1)", Data_Ctrl.Msg_Titel[1]);
                }
            }
            else
            {
                // Each port in turn is opened and must pass three probes in order: 0x00 answered
                // by 128, 0x01 by 129, and 0x02 by 130 with an accepted version. The selected_Port
                // == "" test stops probing once a port has passed, so the first passing port in
                // list order wins and stays open.
                foreach (String pname in serialPorts)
                {
                    if ((pname != "") && (selected_Port == ""))
                    {
                        // SerialPort refuses a new PortName while open; failing candidates are
                        // closed before the loop moves on.
                        serialPort1.PortName = pname;
                        try
                        {
                            // The empty catch below swallows errors such as a port already opened
                            // by another program, so that port is simply skipped.
                            serialPort1.Open();
                            if (Send_Command_0x00() == 128)
                            {
                                if (Send_Command_0x01() == 129)
                                {
                                    if (Send_Command_0x02() == 130)
                                    {
                                        selected_Port = pname;
                                        // Check_Version already limited V1 to 1 and V2 to 0 or 1,
                                        // so V1 * 256 + V2 is either 256 or 257. The warning
                                        // appears only for 256, that is V2 == 0 (1 * 256 + 0 = 256
                                        // < 257).
                                        if ((V1 * 256 + V2) < 257)
                                        {
                                            MessageBox.Show(Data_Ctrl.Msg_Text[28], Data_Ctrl.Msg_Titel[13], MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        }
                                    }
                                    else serialPort1.Close();
                                }
                                else serialPort1.Close();
                            }
                            else serialPort1.Close();
                        }
                        catch { }
                    }
                }
            }
            // If no port passed, the last candidate is closed; otherwise the controller is marked
            // present.
            if (selected_Port == "") serialPort1.Close();
            else Controller_Status = 1;

            // Re-enabled on every path, so the next check follows 750 ms later.
            timer1.Enabled = true;
        }

        /// <summary>
        /// Accepts only V1 == 1 with V2 of 0 or 1; V3 is not checked. Send_Command_0x02 turns a
        /// rejection into 0xFE.
        /// </summary>
        private bool Check_Version()
        {
            bool valide = false;

            if ((V1 == 1) && (V2 <= 1))
            {
                valide = true;
            }

            return valide;
        }

        #region Serial Commands

        /// <summary>
        /// Sends the single byte 0 and returns the byte read; the device is expected to answer 128.
        /// Check_Ports uses this call both while scanning and to re-check the selected port.
        /// Returns 0xFF on a timeout or I/O error.
        /// </summary>
        public int Send_Command_0x00()
        {
            int result = -1;
            byte[] buf = null;

            buf = new byte[2];

            // Same pattern in every command: timer1 is paused for the exchange and put back to its
            // earlier state afterwards. Check_Ports has already switched it off, so it stays off
            // until Check_Ports re-enables it.
            bool old_timer1_state = timer1.Enabled;
            timer1.Enabled = false;

            result = 0xFF;

            // Drops stale input so that the first byte read is the reply to this command.
            serialPort1.DiscardInBuffer();
            try
            {
                buf[0] = 0;
                serialPort1.Write(buf, 0, 1);
                // With the 250 ms read timeout, a silent device raises TimeoutException here,
                // which is turned into 0xFF below.
                result = serialPort1.ReadByte();
            }
            catch (TimeoutException exc)
            {
                Meldung_serial = Data_Ctrl.Msg_Text[1] + "\n\n" + exc.Message + "\n\n(MsgID: 2)";
                result = 0xFF;
            }
            catch (IOException exc)
            {
                Meldung_serial = Data_Ctrl.Msg_Text[1] + "\n\n" + exc.Message + "\n\n(MsgID: 3)";
                result = 0xFF;
            }

            timer1.Enabled = old_timer1_state;
            return (result);
        }

        /// <summary>
        /// Second probe command. It sends the single byte 1, and the device is expected to answer
        /// 129. Returns the byte read, or 0xFF on a timeout or I/O error.
        /// </summary>
        public int Send_Command_0x01()
        {
            int result = -1;
            byte[] buf = null;

            buf = new byte[2];

            bool old_timer1_state = timer1.Enabled;
            timer1.Enabled = false;

            result = 0xFF;

            serialPort1.DiscardInBuffer();
            try
            {
                buf[0] = 1;
                serialPort1.Write(buf, 0, 1);
                result = serialPort1.ReadByte();
            }
            catch (TimeoutException exc)
            {
                Meldung_serial = Data_Ctrl.Msg_Text[1] + "\n\n" + exc.Message + "\n\n(MsgID: 4)";
                result = 0xFF;
            }
            catch (IOException exc)
            {
                Meldung_serial = Data_Ctrl.Msg_Text[1] + "\n\n" + exc.Message + "\n\n(MsgID: 5)";
                result = 0xFF;
            }

            timer1.Enabled = old_timer1_state;
            return (result);
        }

        /// <summary>
        /// Version request. The reply 0x82 (130) is followed by three version bytes. Returns 0xFE
        /// when Check_Version rejects them and 0xFD for any other first byte, in which case no
        /// further bytes are read. Meldung_serial is left unchanged in both cases.
        /// </summary>
        public int Send_Command_0x02()
        {
            int result = -1;
            byte[] buf = null;

            buf = new byte[2];

            bool old_timer1_state = timer1.Enabled;
            timer1.Enabled = false;

            result = 0xFF;

            serialPort1.DiscardInBuffer();
            try
            {
                buf[0] = 2;
                serialPort1.Write(buf, 0, 1);
                result = serialPort1.ReadByte();
                if (result == 0x82)
                {
                    // Read in the order V1, V2, V3 and stored before the check, so a rejected
                    // version stays visible in the fields.
                    V1 = (byte)(serialPort1.ReadByte());
                    V2 = (byte)(serialPort1.ReadByte());
                    V3 = (byte)(serialPort1.ReadByte());

                    if (!Check_Version())
                    {
                        result = 0xFE;
                    }
                }
                else
                {
                    result = 0xFD;
                }
            }
            catch (TimeoutException exc)
            {
                Meldung_serial = Data_Ctrl.Msg_Text[1] + "\n\n" + exc.Message + "\n\n(MsgID: 6)";
                result = 0xFF;
            }
            catch (IOException exc)
            {
                Meldung_serial = Data_Ctrl.Msg_Text[1] + "\n\n" + exc.Message + "\n\n(MsgID: 7)";
                result = 0xFF;
            }

            timer1.Enabled = old_timer1_state;
            return (result);
        }

        /// <summary>
        /// Reads back the settings of all 8 channels into Data_X. After the 0x86 reply come 13
        /// bytes per channel, 104 in all: type, three 16-bit values and one 32-bit value, each sent
        /// low byte first.
        /// </summary>
        public int Send_Command_0x06()
        {
            int res = -1;
            byte high, low, i;
            int c;
            byte[] buf = null;

            buf = new byte[3];

            bool old_timer1_state = timer1.Enabled;
            timer1.Enabled = false;

            res = 0xFF;

            serialPort1.DiscardInBuffer();
            try
            {
                buf[0] = 6;
                serialPort1.Write(buf, 0, 1);
                res = serialPort1.ReadByte();
                if (res == 0x86)
                {
                    for (i = 0; i < 8; i++)
                    {
                        Data_X.Kanal_Typ[i] = (byte)(serialPort1.ReadByte());
                        low = (byte)(serialPort1.ReadByte());
                        high = (byte)(serialPort1.ReadByte());
                        // Subtracting 3000 and dividing by 10 reverses the value * 10 + 3000
                        // encoding that Send_Command_0x20 sends. Raw 4500 gives (4500 - 3000) / 10
                        // = 150 and raw 2500 gives -50; integer division drops the remainder, so
                        // raw 2995 gives 0.
                        Data_X.Kanal_Min[i] = (short)((low + (high << 8) - 3000) / 10);
                        low = (byte)(serialPort1.ReadByte());
                        high = (byte)(serialPort1.ReadByte());
                        Data_X.Kanal_Max[i] = (short)((low + (high << 8) - 3000) / 10);
                        low = (byte)(serialPort1.ReadByte());
                        high = (byte)(serialPort1.ReadByte());
                        Data_X.Kanal_Mid[i] = (short)((low + (high << 8) - 3000) / 10);

                        low = (byte)(serialPort1.ReadByte());
                        high = (byte)(serialPort1.ReadByte());
                        byte high2 = (byte)(serialPort1.ReadByte());
                        byte high3 = (byte)(serialPort1.ReadByte());

                        // Four bytes, low first, assembled into a 32-bit int; a top byte of 0x80
                        // or more makes c negative.
                        c = low + (high << 8) + (high2 << 16) + (high3 << 24);

                        // For type 1, c holds the time shifted left by 3, as Send_Command_0x20
                        // builds it, so >> 3 recovers it. Type 2 keeps the raw value in Kanal_TX.
                        // Any other type clears both fields.
                        switch (Data_X.Kanal_Typ[i])
                        {
                            case 1:
                                Data_X.Kanal_Time[i] = (ushort)(c >> 3);
                                Data_X.Kanal_TX[i] = 0;
                                break;
                            case 2:
                                Data_X.Kanal_Time[i] = 0;
                                Data_X.Kanal_TX[i] = c;
                                break;
                            default:
                                Data_X.Kanal_Time[i] = 0;
                                Data_X.Kanal_TX[i] = 0;
                                break;
                        }
                    }
                }
                else
                {
                    // Wrong first byte: 0xFE is returned, nothing more is read, and Meldung_serial
                    // is not set.
                    res = 0xFE;
                }
            }
            catch (TimeoutException exc)
            {
                Meldung_serial = Data_Ctrl.Msg_Text[1] + "\n\n" + exc.Message + "\n\n(MsgID: 6c)";
                res = 0xFF;
            }
            catch (IOException exc)
            {
                Meldung_serial = Data_Ctrl.Msg_Text[1] + "\n\n" + exc.Message + "\n\n(MsgID: 7c)";
                res = 0xFF;
            }

            timer1.Enabled = old_timer1_state;
            return (res);
        }

        /// <summary>
        /// Reads 1024 bytes after the 0x87 reply into the caller's buffer, which must hold at least
        /// 1024 bytes. puf[0] doubles as the outgoing command byte and is then overwritten by the
        /// first data byte.
        /// </summary>
        public int Send_Command_0x07(byte[] puf)
        {
            int result = -1;

            bool old_timer1_state = timer1.Enabled;
            timer1.Enabled = false;


            result = 0xFF;

            serialPort1.DiscardInBuffer();
            try
            {
                puf[0] = 7;
                serialPort1.Write(puf, 0, 1);
                result = serialPort1.ReadByte();
                if (result == 0x87)
                {
                    // Anz_EEProm is the loop counter itself, so after a timeout or I/O error it
                    // holds the number of bytes already stored in puf.
                    for (Anz_EEProm = 0; Anz_EEProm < 1024; Anz_EEProm++)
                    {
                        puf[Anz_EEProm] = (byte)(serialPort1.ReadByte());
                    }
                    if (Anz_EEProm != 1024)
                    {
                        result = 0xF0;
                    }
                }
                else
                {
                    result = 0xFE;
                }
            }
            catch (TimeoutException exc)
            {
                Meldung_serial = Data_Ctrl.Msg_Text[1] + "\n\n" + exc.Message + "\n\n(MsgID: 6b)";
                result = 0xFF;
            }
            catch (IOException exc)
            {
                Meldung_serial = Data_Ctrl.Msg_Text[1] + "\n\n" + exc.Message + "\n\n(MsgID: 7b)";
                result = 0xFF;
            }

            timer1.Enabled = old_timer1_state;
            return (result);
        }

        /// <summary>
        /// Reads a 10-byte status block after the 0x88 reply, each value high byte first. For
        /// example, the bytes 0x05, 0xDC give 1500.
        /// </summary>
        public int Send_Command_0x08()
        {
            int result = -1;
            byte[] buf = null;
            int low;

            buf = new byte[2];

            bool old_timer1_state = timer1.Enabled;
            timer1.Enabled = false;

            result = 0xFF;

            serialPort1.DiscardInBuffer();
            try
            {
                buf[0] = 8;
                serialPort1.Write(buf, 0, 1);
                result = serialPort1.ReadByte();
                if (result == 0x88)
                {
                    PWM_Wert1 = (uint)(serialPort1.ReadByte() << 8);
                    PWM_Wert1 = PWM_Wert1 + (uint)(serialPort1.ReadByte());
                    PWM_Wert2 = (uint)(serialPort1.ReadByte() << 8);
                    PWM_Wert2 = PWM_Wert2 + (uint)(serialPort1.ReadByte());

                    // Bytes 5 and 6 are read only so that the error counters that follow line up;
                    // their value is not kept.
                    low = serialPort1.ReadByte() << 8;
                    low = serialPort1.ReadByte();

                    ErrCount1 = (uint)(serialPort1.ReadByte() << 8);
                    ErrCount1 = ErrCount1 + (uint)(serialPort1.ReadByte());
                    ErrCount2 = (uint)(serialPort1.ReadByte() << 8);
                    ErrCount2 = ErrCount2 + (uint)(serialPort1.ReadByte());
                }
                else
                {
                    // Only on a wrong reply does the text carry no MsgID. In that case the PWM
                    // values become 0 and the error counters 0xFFFF.
                    Meldung_serial = Data_Ctrl.Msg_Text[8];
                    result = 0xFE;
                    PWM_Wert1 = 0;
                    PWM_Wert2 = 0;
                    ErrCount1 = 0xFFFF;
                    ErrCount2 = 0xFFFF;
                }
            }
            catch (TimeoutException exc)
            {
                Meldung_serial = Data_Ctrl.Msg_Text[1] + "\n\n" + exc.Message + "\n\n(MsgID: 8)";
                result = 0xFF;
            }
            catch (IOException exc)
            {
                Meldung_serial = Data_Ctrl.Msg_Text[1] + "\n\n" + exc.Message + "\n\n(MsgID: 9)";
                result = 0xFF;
            }

            timer1.Enabled = old_timer1_state;
            return (result);
        }

        /// <summary>
        /// Sends the PW_Pos values in one packet, checks the echo and then sends the confirm byte.
        /// </summary>
        public int Send_Command_0x09()
        {
            byte[] buf = null;
            int i, res = -1, anz;

            buf = new byte[32];

            bool old_timer1_state = timer1.Enabled;
            timer1.Enabled = false;

            res = 0xFF;

            serialPort1.DiscardInBuffer();
            buf[0] = 9;
            // Each PW_Pos goes high byte first, keeping the low 16 bits; 1500 becomes 0x05, 0xDC.
            buf[1] = (byte)((Data_Ctrl.PW_Pos[0] >> 8) & 0xFF);
            buf[2] = (byte)(Data_Ctrl.PW_Pos[0] & 0xFF);
            buf[3] = (byte)((Data_Ctrl.PW_Pos[1] >> 8) & 0xFF);
            buf[4] = (byte)(Data_Ctrl.PW_Pos[1] & 0xFF);
            buf[5] = (byte)((Data_Ctrl.PW_Pos[2] >> 8) & 0xFF);
            buf[6] = (byte)(Data_Ctrl.PW_Pos[2] & 0xFF);
            buf[7] = (byte)((Data_Ctrl.PW_Pos[3] >> 8) & 0xFF);
            buf[8] = (byte)(Data_Ctrl.PW_Pos[3] & 0xFF);
            // The base packet is 9 bytes: the command plus four positions.
            anz = 9;
            // For V1 == 1 and V2 >= 1, positions 4 to 7 and RC_Sw_Typ are appended, giving 18
            // bytes. V1 and V2 come from Send_Command_0x02; while they are still 0 the short form
            // is used.
            if ((V1 == 1) && (V2 >= 1))
            {
                buf[9] = (byte)((Data_Ctrl.PW_Pos[4] >> 8) & 0xFF);
                buf[10] = (byte)(Data_Ctrl.PW_Pos[4] & 0xFF);
                buf[11] = (byte)((Data_Ctrl.PW_Pos[5] >> 8) & 0xFF);
                buf[12] = (byte)(Data_Ctrl.PW_Pos[5] & 0xFF);
                buf[13] = (byte)((Data_Ctrl.PW_Pos[6] >> 8) & 0xFF);
                buf[14] = (byte)(Data_Ctrl.PW_Pos[6] & 0xFF);
                buf[15] = (byte)((Data_Ctrl.PW_Pos[7] >> 8) & 0xFF);
                buf[16] = (byte)(Data_Ctrl.PW_Pos[7] & 0xFF);

                buf[17] = Data_Ctrl.RC_Sw_Typ;

                anz = 18;
            }

            try
            {
                serialPort1.Write(buf, 0, anz);
                res = serialPort1.ReadByte();

                if (res == 0x89)
                {
                    // The device echoes bytes 1 to anz - 1, not the command byte. The loop keeps
                    // reading after a mismatch so that every echo byte is consumed.
                    for (i = 1; i < anz; i++)
                    {
                        if (buf[i] != serialPort1.ReadByte())
                        {
                            Meldung_serial = Data_Ctrl.Msg_Text[9] + "\n\n(MsgID: 27)";
                            res = 0xFE;
                        }
                    }
                }
                else
                {
                    Meldung_serial = Data_Ctrl.Msg_Text[9] + "\n\n(MsgID: 28)";
                    res = 0xFE;
                }
                // The confirm byte is 0 only after a full match, and it is also sent after a wrong
                // first reply. A timeout or I/O error jumps to the catch blocks, so no confirm
                // byte is sent then. buf[0] is reused because the packet is no longer needed.
                if (res == 0x89)
                {
                    buf[0] = 0;
                }
                else
                {
                    buf[0] = 0xFF;
                }
                serialPort1.Write(buf, 0, 1);
            }
            catch (TimeoutException exc)
            {
                Meldung_serial = Data_Ctrl.Msg_Text[1] + "\n\n" + exc.Message + "\n\n(MsgID: 10)";
                res = 0xFF;
            }
            catch (IOException exc)
            {
                Meldung_serial = Data_Ctrl.Msg_Text[1] + "\n\n" + exc.Message + "\n\n(MsgID: 11)";
                res = 0xFF;
            }

            timer1.Enabled = old_timer1_state;
            return (res);

        }

        /// <summary>
        /// n from 0 to 3 selects one of four SK_ sets. The command byte is 24 + n (0x18 to 0x1B)
        /// and the expected reply 0x98 + n. Any other n returns 0xFF without writing and leaves
        /// Meldung_serial untouched.
        /// </summary>
        public int Send_Command_0x18(int n, bool write_ee)
        {
            byte[] buf = null;
            int i, b, result = -1;

            buf = new byte[8];

            bool old_timer1_state = timer1.Enabled;
            timer1.Enabled = false;

            result = 0xFF;

            serialPort1.DiscardInBuffer();
            if ((n >= 0) && (n < 4))
            {
                buf[0] = (byte)(n + 24);
                buf[1] = Data_Ctrl.SK_rise[n];
                buf[2] = Data_Ctrl.SK_on[n];
                buf[3] = Data_Ctrl.SK_fall[n];
                buf[4] = Data_Ctrl.SK_off[n];

                // b is both the next free index and the final length: 5 + flag = 6 bytes in the
                // basic form, 7 + flag = 8 in the extended one.
                b = 5;

                if ((V1 == 1) && (V2 >= 1))
                {
                    // SK_double is sent as 1 for true and 0 for false.
                    if (Data_Ctrl.SK_double[n]) buf[5] = 1;
                    else buf[5] = 0;

                    buf[6] = Data_Ctrl.SK_Switches[n];
                    b = 7;
                }

                // The last byte carries write_ee as 1 or 0 and is echoed back like the others.
                if (write_ee) buf[b] = 1;
                else buf[b] = 0;
                b++;

                try
                {
                    serialPort1.Write(buf, 0, b);
                    result = serialPort1.ReadByte();

                    // For example, n = 2 sends command 26 and expects 0x9A (2 + 0x98).
                    if (result == (n + 0x98))
                    {
                        for (i = 1; i < b; i++)
                        {
                            if (buf[i] != serialPort1.ReadByte())
                            {
                                Meldung_serial = Data_Ctrl.Msg_Text[10] + " " + (n + 1) + "\n\n(MsgID: 29)";
                                result = 0xFE;
                            }
                        }
                    }
                    else
                    {
                        Meldung_serial = Data_Ctrl.Msg_Text[10] + " " + (n + 1) + "\n\n(MsgID: 30)";
                        result = 0xFE;
                    }
                    if (result == (n + 0x98))
                    {
                        buf[0] = 0;
                    }
                    else
                    {
                        buf[0] = 0xFF;
                    }
                    serialPort1.Write(buf, 0, 1);
                    // Drops any bytes that arrived by now so they cannot be taken as the reply to
                    // the next command.
                    serialPort1.DiscardInBuffer();
                }
                catch (TimeoutException exc)
                {
                    Meldung_serial = Data_Ctrl.Msg_Text[1] + "\n\n" + exc.Message + "\n\n(MsgID: 12)";
                    result = 0xFF;
                }
                catch (IOException exc)
                {
                    Meldung_serial = Data_Ctrl.Msg_Text[1] + "\n\n" + exc.Message + "\n\n(MsgID: 13)";
                    result = 0xFF;
                }
            }

            timer1.Enabled = old_timer1_state;
            return (result);
        }

        /// <summary>
        /// Sends one channel's full setup in 14 bytes. k runs from 0 to 7; the command is 0x20 + k
        /// and the expected reply 0xA0 + k. An out-of-range k returns 0xFF without writing.
        /// </summary>
        public int Send_Command_0x20(int k, bool write_ee)
        {
            byte[] buf = null;
            int i, result, c;
            uint min, mid, max;

            buf = new byte[17];

            bool old_timer1_state = timer1.Enabled;
            timer1.Enabled = false;

            result = 0xFF;

            serialPort1.DiscardInBuffer();
            if ((k >= 0) && (k <= 7))
            {
                buf[0] = (byte)(k + 0x20);
                buf[1] = Data_Ctrl.Kanal_Typ[k];
                // Values are encoded as value * 10 + 3000 and sent high byte first. Kanal_Min =
                // -50 gives 2500 = 0x09C4, sent as 0x09, 0xC4. Send_Command_0x06 reads the same
                // values back low byte first.
                min = (uint)(Data_Ctrl.Kanal_Min[k] * 10 + 3000);
                buf[2] = (byte)((min >> 8) & 0xFF);
                buf[3] = (byte)(min & 0xFF);
                max = (uint)(Data_Ctrl.Kanal_Max[k] * 10 + 3000);
                buf[4] = (byte)((max >> 8) & 0xFF);
                buf[5] = (byte)(max & 0xFF);
                mid = (uint)(Data_Ctrl.Kanal_Mid[k] * 10 + 3000);
                buf[6] = (byte)((mid >> 8) & 0xFF);
                buf[7] = (byte)(mid & 0xFF);

                // c fills bytes 8 to 11, and its meaning depends on the channel type.
                switch (Data_Ctrl.Kanal_Typ[k])
                {
                    case 1:                     /* Support */
                        // Time shifted left by 3; Send_Command_0x06 undoes this with >> 3.
                        c = Data_Ctrl.Kanal_Time[k] << 3;
                        break;
                    case 2:                     /* Endschritt */
                        if (Data_Ctrl.Kanal_Time[k] == 0)
                        {
                            // With min 2000 and max 4000 (Kanal_Min -100, Kanal_Max 100) the span
                            // is 2000, and 2000 << 19 = 1,048,576,000.
                            c = (int)(max - min) << 19;
                        }
                        else
                        {
                            // With the same span and Kanal_Time 100: 2000 << 16 = 131,072,000,
                            // divided by 100 gives 1,310,720, then moved one further from zero to
                            // 1,310,721.
                            c = (int)((max - min) << 16) / Data_Ctrl.Kanal_Time[k];
                            if (c >= 0)
                            {
                                c = c + 1;
                            }
                            else
                            {
                                c = c - 1;
                            }
                        }
                        break;
                    default:                    /* Tausch / Kopie */
                        c = 0;
                        break;
                }

                // c goes out high byte first.
                buf[8] = (byte)((c >> 24) & 0xFF);
                buf[9] = (byte)((c >> 16) & 0xFF);
                buf[10] = (byte)((c >> 8) & 0xFF);
                buf[11] = (byte)(c & 0xFF);                          // LoByte

                // Packs two 4-bit values: Kanal_Esw_min in the low nibble and Kanal_Esw_max in the
                // high nibble, with higher bits dropped. min 3 and max 5 give 0x53.
                buf[12] = (byte)((Data_Ctrl.Kanal_Esw_min[k] & 0x0F) | ((Data_Ctrl.Kanal_Esw_max[k] << 4) & 0xF0));

                if (write_ee) buf[13] = 1;
                else buf[13] = 0;

                try
                {
                    // The 14 bytes are the command, type, min, max and mid at 2 bytes each, c at 4
                    // bytes, the nibble byte and the write_ee flag; echo bytes 1 to 13 are
                    // checked.
                    serialPort1.Write(buf, 0, 14);
                    result = serialPort1.ReadByte();

                    if (result == (k + 0xA0))
                    {
                        for (i = 1; i < 14; i++)
                        {
                            if (buf[i] != serialPort1.ReadByte())
                            {
                                Meldung_serial = Data_Ctrl.Msg_Text[11] + " " + (k + 1) + "\n\n(MsgID: 31)";
                                result = 0xFE;
                            }
                        }
                    }
                    else
                    {
                        Meldung_serial = Data_Ctrl.Msg_Text[11] + " " + (k + 1) + "\n\n(MsgID: 32)";
                        result = 0xFE;
                    }
                    if (result == (k + 0xA0))
                    {
                        buf[0] = 0;
                    }
                    else
                    {
                        buf[0] = 0xFF;
                    }
                    serialPort1.Write(buf, 0, 1);
                    serialPort1.DiscardInBuffer();
                }
                catch (TimeoutException exc)
                {
                    Meldung_serial = Data_Ctrl.Msg_Text[1] + "\n\n" + exc.Message + "\n\n(MsgID: 14)";
                    result = 0xFF;
                }
                catch (IOException exc)
                {
                    Meldung_serial = Data_Ctrl.Msg_Text[1] + "\n\n" + exc.Message + "\n\n(MsgID: 15)";
                    result = 0xFF;
                }
            }

            timer1.Enabled = old_timer1_state;
            return (result);
        }

        /// <summary>
        /// Sends both command sequences of channel k (0 to 7). The command is 0x28 + k and the
        /// expected reply 0xA8 + k; an out-of-range k returns 0xFF without writing.
        /// </summary>
        public int Send_Command_0x28(int k, bool write_ee)
        {
            int i, result = -1, j, cmdlen;
            byte[] buf = null;

            buf = new byte[80];

            bool old_timer1_state = timer1.Enabled;
            timer1.Enabled = false;


            result = 0xFF;

            serialPort1.DiscardInBuffer();
            if ((k >= 0) && (k <= 7))
            {
                buf[0] = (byte)(k + 0x28);
                cmdlen = 1;

                // For each of the two sequences, the nonzero entries of Seq_Command[k, i, 0..11]
                // go out in slot order. Command 56 also carries its Seq_Com_Data byte, zero
                // entries are skipped, and each sequence ends with a 0. The longest packet is 1 +
                // 2 * (12 * 2 + 1) + 1 = 52 bytes. For example, sequence 0 = 5, 56 (data 10) with
                // sequence 1 empty gives [0x28 + k, 5, 56, 10, 0, 0, flag], 7 bytes.
                for (i = 0; i < 2; i++)
                {
                    for (j = 0; j < 12; j++)
                    {
                        if (Data_Ctrl.Seq_Command[k, i, j] != 0)
                        {
                            buf[cmdlen] = Data_Ctrl.Seq_Command[k, i, j];
                            cmdlen++;
                            if (Data_Ctrl.Seq_Command[k, i, j] == 56)
                            {
                                buf[cmdlen] = Data_Ctrl.Seq_Com_Data[k, i, j];
                                cmdlen++;
                            }
                        }
                    }

                    buf[cmdlen] = 0;
                    cmdlen++;
                }

                if (write_ee) buf[cmdlen] = 1;
                else buf[cmdlen] = 0;
                cmdlen++;

                try
                {
                    serialPort1.Write(buf, 0, cmdlen);
                    result = serialPort1.ReadByte();

                    if (result == (k + 0xA8))
                    {
                        for (i = 1; i < cmdlen; i++)
                        {
                            if (buf[i] != serialPort1.ReadByte())
                            {
                                Meldung_serial = Data_Ctrl.Msg_Text[12] + " " + (k + 1) + "\n\n(MsgID: 33)";
                                result = 0xFE;
                            }
                        }
                    }
                    else
                    {
                        Meldung_serial = Data_Ctrl.Msg_Text[12] + " " + (k + 1) + "\n\n(MsgID: 34)";
                        result = 0xFE;
                    }
                    if (result == (k + 0xA8))
                    {
                        buf[0] = 0;
                    }
                    else
                    {
                        buf[0] = 0xFF;
                    }
                    serialPort1.Write(buf, 0, 1);
                }
                catch (TimeoutException exc)
                {
                    Meldung_serial = Data_Ctrl.Msg_Text[1] + "\n\n" + exc.Message + "\n\n(MsgID: 16)";
                    result = 0xFF;
                }
                catch (IOException exc)
                {
                    Meldung_serial = Data_Ctrl.Msg_Text[1] + "\n\n" + exc.Message + "\n\n(MsgID: 17)";
                    result = 0xFF;
                }
            }

            timer1.Enabled = old_timer1_state;
            return (result);
        }

        public uint pw_value;

        /// <summary>
        /// Sends 0x30 + k and dir, expects 0xB0 + k followed by the echoed dir, then sends the
        /// confirm byte. k outside 0 to 7 returns 0xFF without writing. pw_value is set to 1 at the
        /// start of each call.
        /// </summary>
        public int Send_Command_0x30(int k, byte dir)
        {
            byte[] buf = null;
            int result = -1;

            buf = new byte[8];

            bool old_timer1_state = timer1.Enabled;
            timer1.Enabled = false;

            pw_value = 1;
            result = 0xFF;

            serialPort1.DiscardInBuffer();
            if ((k >= 0) && (k <= 7))
            {
                buf[0] = (byte)(k + 0x30);
                buf[1] = dir;

                try
                {
                    serialPort1.Write(buf, 0, 2);
                    result = serialPort1.ReadByte();

                    if (result == (k + 0xB0))
                    {
                        if (buf[1] != serialPort1.ReadByte())
                        {
                            Meldung_serial = Data_Ctrl.Msg_Text[17] + " " + (k + 1) + "\n\n(MsgID: 35)";
                            result = 0xFE;
                        }
                    }
                    else
                    {
                        Meldung_serial = Data_Ctrl.Msg_Text[17] + " " + (k + 1) + "\n\n(MsgID: 36)";
                        result = 0xFE;
                    }

                    if (result == (k + 0xB0))
                    {
                        buf[0] = 0;
                    }
                    else
                    {
                        buf[0] = 0xFF;
                    }
                    serialPort1.Write(buf, 0, 1);
                }
                catch (TimeoutException exc)
                {
                    Meldung_serial = Data_Ctrl.Msg_Text[1] + "\n\n" + exc.Message + "\n\n(MsgID: 18)";
                    result = 0xFF;
                }
                catch (IOException exc)
                {
                    Meldung_serial = Data_Ctrl.Msg_Text[1] + "\n\n" + exc.Message + "\n\n(MsgID: 19)";
                    result = 0xFF;
                }
            }

            timer1.Enabled = old_timer1_state;
            return (result);
        }

        /// <summary>
        /// Same exchange as Send_Command_0x30 with command 0x38 + k, reply 0xB8 + k and
        /// Msg_Text[18]. Input is also discarded after the confirm byte.
        /// </summary>
        public int Send_Command_0x38(int k, byte dir)
        {
            byte[] buf = null;
            int result = -1;

            buf = new byte[8];

            bool old_timer1_state = timer1.Enabled;
            timer1.Enabled = false;

            result = 0xFF;

            serialPort1.DiscardInBuffer();
            if ((k >= 0) && (k <= 7))
            {
                buf[0] = (byte)(k + 0x38);
                buf[1] = dir;

                try
                {
                    serialPort1.Write(buf, 0, 2);
                    result = serialPort1.ReadByte();

                    if (result == (k + 0xB8))
                    {
                        if (buf[1] != serialPort1.ReadByte())
                        {
                            Meldung_serial = Data_Ctrl.Msg_Text[18] + " " + (k + 1) + "\n\n(MsgID: 37)";
                            result = 0xFE;
                        }
                    }
                    else
                    {
                        Meldung_serial = Data_Ctrl.Msg_Text[18] + " " + (k + 1) + "\n\n(MsgID: 38)";
                        result = 0xFE;
                    }

                    if (result == (k + 0xB8))
                    {
                        buf[0] = 0;
                    }
                    else
                    {
                        buf[0] = 0xFF;
                    }
                    serialPort1.Write(buf, 0, 1);
                    serialPort1.DiscardInBuffer();
                }

                catch (TimeoutException exc)
                {
                    Meldung_serial = Data_Ctrl.Msg_Text[1] + "\n\n" + exc.Message + "\n\n(MsgID: 20)";
                    result = 0xFF;
                }
                catch (IOException exc)
                {
                    Meldung_serial = Data_Ctrl.Msg_Text[1] + "\n\n" + exc.Message + "\n\n(MsgID: 21)";
                    result = 0xFF;
                }
            }

            timer1.Enabled = old_timer1_state;
            return (result);
        }

        /// <summary>
        /// Same exchange with command 0x40 + k and reply 0xC0 + k, except that dir is converted
        /// before sending and the echo is compared with the converted byte.
        /// </summary>
        public int Send_Command_0x40(int k, byte dir)
        {
            byte[] buf = null;
            int result = -1;

            buf = new byte[8];

            bool old_timer1_state = timer1.Enabled;
            timer1.Enabled = false;

            result = 0xFF;

            serialPort1.DiscardInBuffer();
            if ((k >= 0) && (k <= 7))
            {
                buf[0] = (byte)(k + 0x40);
                // dir 1 (any nonzero value) sends 0; dir 0 sends 0xFF.
                if (dir != 0)
                {
                    buf[1] = 0;
                }
                else
                {
                    buf[1] = 0xFF;
                }

                try
                {
                    serialPort1.Write(buf, 0, 2);
                    result = serialPort1.ReadByte();

                    if (result == (k + 0xC0))
                    {
                        if (buf[1] != serialPort1.ReadByte())
                        {
                            Meldung_serial = Data_Ctrl.Msg_Text[19] + " " + (k + 1) + "\n\n(MsgID: 39)";
                            result = 0xFE;
                        }
                    }
                    else
                    {
                        Meldung_serial = Data_Ctrl.Msg_Text[19] + " " + (k + 1) + "\n\n(MsgID: 40)";
                        result = 0xFE;
                    }
                    if (result == (k + 0xC0))
                    {
                        buf[0] = 0;
                    }
                    else
                    {
                        buf[0] = 0xFF;
                    }
                    serialPort1.Write(buf, 0, 1);
                    serialPort1.DiscardInBuffer();
                }
                catch (TimeoutException exc)
                {
                    Meldung_serial = Data_Ctrl.Msg_Text[1] + "\n\n" + exc.Message + "\n\n(MsgID: 22)";
                    result = 0xFF;
                }
                catch (IOException exc)
                {
                    Meldung_serial = Data_Ctrl.Msg_Text[1] + "\n\n" + exc.Message + "\n\n(MsgID: 23)";
                    result = 0xFF;
                }
            }

            timer1.Enabled = old_timer1_state;
            return (result);
        }

        /// <summary>
        /// Same exchange as Send_Command_0x40 but without a channel index: the command is 0x48, the
        /// reply 0xC8, and dir is sent unchanged. The error text ends in " alle" where the
        /// per-channel commands put a channel number.
        /// </summary>
        public int Send_Command_0x48(byte dir)
        {
            byte[] buf = null;
            int result = -1;

            buf = new byte[8];

            bool old_timer1_state = timer1.Enabled;
            timer1.Enabled = false;

            result = 0xFF;

            serialPort1.DiscardInBuffer();

            buf[0] = 0x48;
            buf[1] = dir;

            try
            {
                serialPort1.Write(buf, 0, 2);
                result = serialPort1.ReadByte();

                if (result == (0xC8))
                {
                    if (buf[1] != serialPort1.ReadByte())
                    {
                        Meldung_serial = Data_Ctrl.Msg_Text[19] + " alle" + "\n\n(MsgID: 51)";
                        result = 0xFE;
                    }
                }
                else
                {
                    Meldung_serial = Data_Ctrl.Msg_Text[19] + " alle" + "\n\n(MsgID: 52)";
                    result = 0xFE;
                }
                if (result == (0xC8))
                {
                    buf[0] = 0;
                }
                else
                {
                    buf[0] = 0xFF;
                }
                serialPort1.Write(buf, 0, 1);
                serialPort1.DiscardInBuffer();
            }
            catch (TimeoutException exc)
            {
                Meldung_serial = Data_Ctrl.Msg_Text[1] + "\n\n" + exc.Message + "\n\n(MsgID: 53)";
                result = 0xFF;
            }
            catch (IOException exc)
            {
                Meldung_serial = Data_Ctrl.Msg_Text[1] + "\n\n" + exc.Message + "\n\n(MsgID: 54)";
                result = 0xFF;
            }

            timer1.Enabled = old_timer1_state;
            return (result);
        }

        /// <summary>
        /// Sends Fail_Save_Dir, Fail_Save_Time, ESC_Timeout and the write_ee flag (5 bytes in all),
        /// then expects 0xC9 followed by the echo of those four bytes.
        /// </summary>
        public int Send_Command_0x49(bool write_ee)
        {
            byte[] buf = null;
            int i, result = -1;

            buf = new byte[8];

            bool old_timer1_state = timer1.Enabled;
            timer1.Enabled = false;

            result = 0xFF;

            serialPort1.DiscardInBuffer();

            buf[0] = 0x49;
            buf[1] = Data_Ctrl.Fail_Save_Dir;
            buf[2] = Data_Ctrl.Fail_Save_Time;
            buf[3] = Data_Ctrl.ESC_Timeout;

            if (write_ee) buf[4] = 1;
            else buf[4] = 0;

            try
            {
                serialPort1.Write(buf, 0, 5);
                result = serialPort1.ReadByte();

                if (result == 0xC9)
                {
                    for (i = 1; i <= 4; i++)
                    {
                        if (buf[i] != serialPort1.ReadByte())
                        {
                            Meldung_serial = Data_Ctrl.Msg_Text[7] + "\n\n(MsgID: 50)";
                            result = 0xFE;
                        }
                    }
                }
                else
                {
                    Meldung_serial = Data_Ctrl.Msg_Text[7] + "\n\n(MsgID: 51)";
                    result = 0xFE;
                }
                if (result == (0xC9))
                {
                    buf[0] = 0;
                }
                else
                {
                    buf[0] = 0xFF;
                }
                serialPort1.Write(buf, 0, 1);
                serialPort1.DiscardInBuffer();
            }
            catch (TimeoutException exc)
            {
                Meldung_serial = Data_Ctrl.Msg_Text[1] + "\n\n" + exc.Message + "\n\n(MsgID: 52)";
                result = 0xFF;
            }
            catch (IOException exc)
            {
                Meldung_serial = Data_Ctrl.Msg_Text[1] + "\n\n" + exc.Message + "\n\n(MsgID: 53)";
                result = 0xFF;
            }

            timer1.Enabled = old_timer1_state;
            return (result);
        }

        /// <summary>
        /// Sends nothing, leaves timer1 alone and discards no input. It reads the next two waiting
        /// bytes as a high-first value from 0 to 65535, so 0x01, 0x2C give 300. Returns -1 when
        /// fewer than two bytes are waiting, with nothing consumed, -2 on a timeout and -3 on an
        /// I/O error.
        /// </summary>
        public int Command_Raw_Data()
        {
            int result = -1;

            if (serialPort1.BytesToRead >= 2)
            {
                try
                {
                    result = serialPort1.ReadByte() << 8;
                    result = result + serialPort1.ReadByte();
                }
                catch (TimeoutException e)
                {
                    Meldung_serial = Data_Ctrl.Msg_Text[1] + "\n\n" + e.Message + "\n\n(MsgID: 24)";
                    result = -2;
                }
                catch (IOException e)
                {
                    Meldung_serial = Data_Ctrl.Msg_Text[1] + "\n\n" + e.Message + "\n\n(MsgID: 25)";
                    result = -3;
                }
            }
            else
            {
                result = -1;
            }

            return (result);
        }

        /// <summary>
        /// Copies Anz waiting bytes into puf, which needs room for Anz bytes. Returns Anz on
        /// success and 0 when fewer bytes are waiting, with nothing read. Unlike Command_Raw_Data,
        /// -1 here means a timeout, and -2 an I/O error.
        /// </summary>
        public int Command_Raw_Data2(int Anz, byte[] puf)
        {
            int result = -1, n;

            if (serialPort1.BytesToRead >= Anz)
            {
                try
                {
                    for (n = 0; n < Anz; n++)
                    {
                        puf[n] = (byte)(serialPort1.ReadByte());
                    }
                    result = Anz;

                }
                catch (TimeoutException e)
                {
                    Meldung_serial = Data_Ctrl.Msg_Text[1] + "\n\n" + e.Message + "\n\n(MsgID: 24)";
                    result = -1;
                }
                catch (IOException e)
                {
                    Meldung_serial = Data_Ctrl.Msg_Text[1] + "\n\n" + e.Message + "\n\n(MsgID: 25)";
                    result = -2;
                }
            }
            else
            {
                result = 0;
            }

            return (result);
        }

        #endregion

        public void Reset_Device()
        {
            // old_Port is stored for timer2_Tick. Clearing selected_Port makes the next timer1
            // tick scan all ports again.
            old_Port = selected_Port;
            selected_Port = "";
            Controller_Status = 0;
            // Close has no effect if the port is already closed. The port is then opened at 1200
            // baud, held open across the Module1.Sleep(30) call, and closed. The earlier baud rate
            // is restored so later opens use it again.
            serialPort1.Close();
            int old_baud = serialPort1.BaudRate;
            serialPort1.BaudRate = 1200;
            serialPort1.Open();
            Module1.Sleep(30);
            serialPort1.Close();
            serialPort1.BaudRate = old_baud;

            // Zeroed so the 150-tick limit in timer2_Tick counts from this reset; timer2 itself is
            // not started here.
            timer2_ticks = 0;
        }

        /// <summary>
        /// Shows Min, Mid and Max of the first channel (index 0) from Data_Ctrl in a message box.
        /// </summary>
        public void show_data()
        {
            String str;

            str = "Daten Kanal 1:\nMin: " + Data_Ctrl.Kanal_Min[0];
            str = str + "\nMid: " + Data_Ctrl.Kanal_Mid[0];
            str = str + "\nMax: " + Data_Ctrl.Kanal_Max[0];
            MessageBox.Show(str, "Communication:");
        }

        /// <summary>
        /// Runs every 750 ms and waits for Data_Ctrl, since Check_Ports reads its message texts
        /// from there.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if (Data_Ctrl != null)
            {
                Check_Ports();
            }
        }

        /// <summary>
        /// Two-phase search driven by timer2_mode. The first phase waits until old_Port leaves the
        /// port list; the second waits for any name not in old_serialPorts. A find or the tick
        /// limit switches timer2 off and resets the phase to true for the next search.
        /// </summary>
        private void timer2_Tick(object sender, EventArgs e)
        {
            bool found;

            timer2_ticks++;
            if (timer2_mode)
            {
                // While old_Port is still listed, nothing changes apart from the tick count.
                serialPorts = SerialPort.GetPortNames();
                found = false;
                foreach (String pname in serialPorts)
                {
                    if (pname == old_Port) found = true;
                }
                if (!found)
                {
                    timer2_mode = false;
                }
            }
            else
            {
                // Any listed name missing from old_serialPorts counts as new. If several names are
                // new, the last one in the list wins, because the loop keeps going after a find.
                serialPorts = SerialPort.GetPortNames();
                foreach (String pname in serialPorts)
                {
                    found = false;
                    foreach (String old_pname in old_serialPorts)
                    {
                        if (pname == old_pname) found = true;
                    }
                    if (!found)
                    {
                        bootloader_Port = pname;
                        // Resetting timer2_ticks here keeps the limit check below from overwriting
                        // the found name on this same tick.
                        timer2.Enabled = false;
                        timer2_mode = true;
                        timer2_ticks = 0;
                    }
                }
            }

            // After 151 ticks without a find, in either phase, bootloader_Port becomes "Err".
            if (timer2_ticks > 150)
            {
                bootloader_Port = "Err";
                timer2.Enabled = false;
                timer2_mode = true;
            }
        }
    }
}
