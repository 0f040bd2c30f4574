/*
 * Holds one controller configuration in fixed-size arrays: 8 channels, 4 special channels, and 8
 * sequences of two 12-step lists. It also holds sparse message and title tables indexed by message
 * number. FCS_Main passes the same instance to Ctrl_Com and to both dialogs, so a change made in
 * one place is seen in all of them. The tests also read a second instance, Ctrl_Com.Data_X, which
 * Send_Command_0x06 fills from the controller.
 */
using System;

namespace FahrwerksControllerSetup
{
    /// <summary>
    /// Einstellungen des Fahrwerks-Controllers und die Meldungstexte des Programms.
    /// </summary>
    public class FCS_Daten
    {
        // Kanäle
        public byte[] Kanal_Typ;
        public short[] Kanal_Min;
        public short[] Kanal_Max;
        public short[] Kanal_Mid;
        public ushort[] Kanal_Time;
        public int[] Kanal_TX;
        public byte[] Kanal_Esw_min;
        public byte[] Kanal_Esw_max;
        public string[] K_Bezeichnung;

        // Sonderkanäle
        public byte[] SK_rise;
        public byte[] SK_on;
        public byte[] SK_fall;
        public byte[] SK_off;
        public byte[] SK_Switches;
        public bool[] SK_double;
        public string[] SK_Bezeichnung;

        // Sequenzen: [Sequenz, Liste (0 einfahren, 1 ausfahren), Schritt]
        public byte[,,] Seq_Command;
        /// <summary>
        /// Seq_Com_Data holds the data byte for the command at the same index in Seq_Command. For
        /// example, the tests store 25 next to the pause code 56 for a 2.5 s pause.
        /// </summary>
        public byte[,,] Seq_Com_Data;

        // RC-Schalter
        public uint[] PW_Pos;
        public byte Anz_RC_Sw;
        public byte RC_Sw_Typ;

        // Failsafe
        public byte Fail_Save_Dir;
        public byte Fail_Save_Time;
        public byte ESC_Timeout;

        // Meldungen
        public string[] Msg_Text;
        public string[] Msg_Titel;

        public FCS_Daten()
        {
            Kanal_Typ = new byte[8];
            Kanal_Min = new short[8];
            Kanal_Max = new short[8];
            Kanal_Mid = new short[8];
            Kanal_Time = new ushort[8];
            Kanal_TX = new int[8];
            Kanal_Esw_min = new byte[8];
            Kanal_Esw_max = new byte[8];
            K_Bezeichnung = new string[8];
            // Default names count from 1: index 0 gets "K1" and index 7 gets "K8".
            for (int i = 0; i < 8; i++)
                K_Bezeichnung[i] = "K" + (i + 1);

            SK_rise = new byte[4];
            SK_on = new byte[4];
            SK_fall = new byte[4];
            SK_off = new byte[4];
            SK_Switches = new byte[4];
            SK_double = new bool[4];
            SK_Bezeichnung = new string[4];
            for (int i = 0; i < 4; i++)
                SK_Bezeichnung[i] = "SK" + (i + 1);

            Seq_Command = new byte[8, 2, 12];
            Seq_Com_Data = new byte[8, 2, 12];

            PW_Pos = new uint[8];

            // Only the indices assigned below hold text. All other entries stay null, so callers
            // must use a filled index.
            Msg_Text = new string[29];
            Msg_Text[1] = "Keine Verbindung zum Fahrwerks-Controller.";
            Msg_Text[2] = "Die Messung wurde beendet.";
            Msg_Text[7] = "Die Failsafe-Einstellungen wurden nicht übernommen.";
            Msg_Text[8] = "Falsche Antwort beim Lesen der RC-Signale.";
            Msg_Text[9] = "Die Schalterstellungen wurden nicht übernommen.";
            Msg_Text[10] = "Die Einstellungen wurden nicht übernommen: Sonderkanal";
            Msg_Text[11] = "Die Einstellungen wurden nicht übernommen: Kanal";
            Msg_Text[12] = "Die Einstellungen wurden nicht übernommen: Sequenz";
            Msg_Text[17] = "Der Test konnte nicht gestartet werden: Kanal";
            Msg_Text[18] = "Der Test konnte nicht gestartet werden: Sequenz";
            Msg_Text[19] = "Schalten bzw. Start nicht möglich: Sonderkanal/Sequenzen";
            // Entry 20 is a format string. Its {0} takes the number of the clicked switch button
            // through string.Format.
            Msg_Text[20] = "Dieses Signal ist bereits für eine andere Schalterstellung gespeichert (Taste {0}).";
            Msg_Text[28] = "Der Controller hat die Firmware 1.0. Ein Update wird empfohlen.";

            // Titles are numbered separately from Msg_Text. For example, the tests see Msg_Text[2]
            // shown under Msg_Titel[1].
            Msg_Titel = new string[14];
            Msg_Titel[1] = "Verbindungsfehler";
            Msg_Titel[2] = "Übertragungsfehler";
            Msg_Titel[5] = "RC-Kalibrierung";
            Msg_Titel[9] = "Test";
            Msg_Titel[13] = "Firmware-Version";
        }
    }
}
