namespace FahrwerksControllerSetup
{
    /// <summary>
    /// Größe der Datenpakete, die der Controller während eines Tests sendet (in Bytes).
    /// </summary>
    public enum Controller_Com_Command
    {
        Get_sk_cmd = 16,    // Kanaltest: 8 Worte
        Fw_sk_cmd = 16,     // Sequenztest: 8 Worte
        Fw_Seq_cmd = 96     // alle Sequenzen: 8 Blöcke zu 12 Bytes
    }
}
