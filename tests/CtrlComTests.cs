/*
 * Integration tests of Ctrl_Com against StandIn processes, each on its own port name and mostly
 * bound through a full FCS_Main. They cover firmware selection, dropping and rebinding a device,
 * writing and reading settings, raw test data, the bootloader reset and show_data. A command
 * returns 0xFF when the device is silent. The success codes expected here are the command number
 * plus 0x80, plus any channel, sequence or special-channel index passed.
 */
using System;
using System.IO.Ports;
using System.Linq;
using NUnit.Framework;
using FahrwerksControllerSetup;

namespace FahrwerksControllerSetup.Tests
{
    [TestFixture]
    public class CtrlComTests
    {
        [SetUp]
        public void SetUp()
        {
            Ui.CloseBoxes();
        }

        private static bool Shown(string text, string caption)
        {
            // A captured box is {text, caption}. The text only has to contain the given part,
            // while the caption must match exactly.
            return Ui.Boxes.Any(b => b[0].Contains(text) && b[1] == caption);
        }

        [Test]
        public void Firmware20IsNeverBoundAndFirmware10IsBoundWithWarning()
        {
            using (StandIn v20 = new StandIn("/dev/ttyUSB1", "--version 2.0.0"))
            using (FCS_Main main = new FCS_Main())
            {
                main.Show();
                // Pump returns false only after the full 2.5 s, so this proves a 2.0.0 device
                // stays unbound for that long.
                Assert.IsFalse(Ui.Pump(() => main.Controller_Com.Controller_Status == 1, 2500));
                using (StandIn v10 = new StandIn("/dev/ttyUSB2", "--version 1.0.0"))
                {
                    // A 1.0.0 device added while the scan runs is bound, and its port is chosen
                    // over the 2.0.0 one.
                    Assert.IsTrue(Ui.Pump(() => main.Controller_Com.Controller_Status == 1, 5000));
                    Assert.AreEqual(v10.Port, main.Controller_Com.selected_Port);
                    Assert.IsTrue(Ui.Pump(() => Shown(main.Data_Ctrl.Msg_Text[28], main.Data_Ctrl.Msg_Titel[13]), 2000));
                    // firmware 1.0 takes 4 switch positions
                    Assert.AreEqual(0x89, main.Controller_Com.Send_Command_0x09());
                }
            }
        }

        [Test]
        public void SilentControllerIsDroppedAndBoundAgain()
        {
            using (StandIn dev = new StandIn("/dev/ttyUSB3"))
            using (FCS_Main main = Ui.Main(dev))
            {
                Ctrl_Com com = main.Controller_Com;
                // SIGSTOP freezes the process while its port stays listed, so the link meets
                // silence rather than a vanished port.
                dev.Signal("STOP");
                // Each silent exchange returns 0xFF and leaves a MsgID in Meldung_serial: 4 for
                // command 0x01, and 6c at the end for 0x06.
                Assert.AreEqual(0xFF, com.Send_Command_0x01());
                StringAssert.Contains("(MsgID: 4)", com.Meldung_serial);
                Assert.AreEqual(0xFF, com.Send_Command_0x06());
                StringAssert.EndsWith("(MsgID: 6c)", com.Meldung_serial);
                // Within 3 s the link falls to status 0 and shows a box titled Msg_Titel[1] with
                // MsgID 2.
                Assert.IsTrue(Ui.Pump(() => com.Controller_Status == 0, 3000));
                Assert.IsTrue(Ui.Pump(() => Shown("(MsgID: 2)", main.Data_Ctrl.Msg_Titel[1]), 2000));
                dev.Signal("CONT");
                Assert.IsTrue(Ui.Pump(() => com.Controller_Status == 1, 10000), "not bound again after pause");
            }
        }

        [Test]
        public void VanishedPortIsDroppedAndBoundAgain()
        {
            // This StandIn is not in a using block, because it is disposed mid-test to make its
            // port disappear.
            StandIn dev = new StandIn("/dev/ttyUSB4");
            using (FCS_Main main = Ui.Main(dev))
            {
                dev.Dispose();
                Assert.IsTrue(Ui.Pump(() => main.Controller_Com.Controller_Status == 0, 3000));
                // For a vanished port, the box text is Msg_Text[1], then a blank line, then the
                // MsgID.
                Assert.IsTrue(Ui.Pump(() => Shown(main.Data_Ctrl.Msg_Text[1] + "\n\n(MsgID: 1)", main.Data_Ctrl.Msg_Titel[1]), 2000));
                using (StandIn again = new StandIn("/dev/ttyUSB4"))
                    Assert.IsTrue(Ui.Pump(() => main.Controller_Com.selected_Port == again.Port, 5000));
            }
        }

        [Test]
        public void ChannelsReadBackIntoDataX()
        {
            using (StandIn dev = new StandIn("/dev/ttyUSB5"))
            using (FCS_Main main = Ui.Main(dev))
            {
                FCS_Daten d = main.Data_Ctrl;
                Ctrl_Com com = main.Controller_Com;
                d.Kanal_Typ[0] = 1; d.Kanal_Min[0] = -50; d.Kanal_Max[0] = 80; d.Kanal_Mid[0] = 10; d.Kanal_Time[0] = 123;
                d.Kanal_Typ[1] = 2; d.Kanal_Min[1] = -100; d.Kanal_Max[1] = 100; d.Kanal_Mid[1] = -5; d.Kanal_Time[1] = 50;
                d.Kanal_Typ[2] = 0; d.Kanal_Min[2] = 20; d.Kanal_Max[2] = 30; d.Kanal_Mid[2] = 25;
                // All eight channels are sent, not only the three set above, so the unset channels
                // read back as zeros.
                for (int k = 0; k < 8; k++)
                    Assert.AreEqual(0xA0 + k, com.Send_Command_0x20(k, false));

                // Send_Command_0x06 fills com.Data_X, a separate FCS_Daten. NUnit compares the
                // arrays below element by element.
                Assert.AreEqual(0x86, com.Send_Command_0x06());
                FCS_Daten x = com.Data_X;
                Assert.AreEqual(new byte[] { 1, 2, 0, 0, 0, 0, 0, 0 }, x.Kanal_Typ);
                Assert.AreEqual(new short[] { -50, -100, 20, 0, 0, 0, 0, 0 }, x.Kanal_Min);
                Assert.AreEqual(new short[] { 80, 100, 30, 0, 0, 0, 0, 0 }, x.Kanal_Max);
                Assert.AreEqual(new short[] { 10, -5, 25, 0, 0, 0, 0, 0 }, x.Kanal_Mid);
                Assert.AreEqual(123, x.Kanal_Time[0]);
                // type 2: the per-step value, 2000 raw units * 65536 / 50 tenths, plus 1
                Assert.AreEqual(2000 * 65536 / 50 + 1, x.Kanal_TX[1]);
                // The conversion shows only in Data_X, where Kanal_Time is 0. Data_Ctrl keeps its
                // 50 and a Kanal_TX of 0.
                Assert.AreEqual(0, x.Kanal_Time[1]);
                Assert.AreEqual(50, d.Kanal_Time[1]);
                Assert.AreEqual(0, d.Kanal_TX[1]);
            }
        }

        [Test]
        public void LinkBuiltThroughAContainerBindsAndReadsChannels()
        {
            // as a designer-hosted form builds it
            using (StandIn dev = new StandIn("/dev/ttyUSB14"))
            using (System.ComponentModel.Container parts = new System.ComponentModel.Container())
            {
                // There is no FCS_Main here, only the IContainer constructor and the Data_Ctrl
                // assignment. Even so, the port is bound and commands work without any message
                // box.
                Ctrl_Com com = new Ctrl_Com(parts);
                com.Data_Ctrl = new FCS_Daten();
                Assert.IsTrue(Ui.Pump(() => com.selected_Port == dev.Port, 5000));
                Assert.AreEqual(0x86, com.Send_Command_0x06());
                Assert.IsEmpty(Ui.Boxes);
            }
        }

        [Test]
        public void WritesWithWriteEeAreAcceptedAndKeptInEeprom()
        {
            using (StandIn dev = new StandIn("/dev/ttyUSB6"))
            using (FCS_Main main = Ui.Main(dev))
            {
                FCS_Daten d = main.Data_Ctrl;
                Ctrl_Com com = main.Controller_Com;
                // Send_Command_0x07 fills a 1024-byte buffer from the EEPROM and sets Anz_EEProm
                // to 1024.
                byte[] before = new byte[1024], after = new byte[1024];
                Assert.AreEqual(0x87, com.Send_Command_0x07(before));
                Assert.AreEqual(1024, com.Anz_EEProm);

                d.Kanal_Typ[3] = 1; d.Kanal_Time[3] = 40;
                // The false argument is write_ee. The channel is accepted with 0xA3, but the
                // EEPROM image read next is unchanged.
                Assert.AreEqual(0xA3, com.Send_Command_0x20(3, false));
                com.Send_Command_0x07(after);
                Assert.AreEqual(before, after, "write_ee false must not be kept");

                d.SK_rise[2] = 5; d.SK_on[2] = 10; d.SK_double[2] = true; d.SK_Switches[2] = 3;
                // The writes below pass true wherever they take a write_ee flag; Send_Command_0x09
                // takes no flag.
                Assert.AreEqual(0x9A, com.Send_Command_0x18(2, true));
                // sequence 2: a channel step, a pause of 2.5 s (code 56 and its data), a special-channel step
                d.Seq_Command[1, 0, 0] = 0x10; d.Seq_Command[1, 0, 1] = 56; d.Seq_Com_Data[1, 0, 1] = 25; d.Seq_Command[1, 0, 2] = 0x20;
                d.Seq_Command[1, 1, 0] = 56; d.Seq_Com_Data[1, 1, 0] = 0;
                Assert.AreEqual(0xA9, com.Send_Command_0x28(1, true));
                d.Fail_Save_Dir = 1; d.Fail_Save_Time = 20; d.ESC_Timeout = 7;
                Assert.AreEqual(0xC9, com.Send_Command_0x49(true));
                d.PW_Pos[0] = 2400; d.PW_Pos[7] = 3800; d.RC_Sw_Typ = 1;
                Assert.AreEqual(0x89, com.Send_Command_0x09());

                Assert.AreEqual(0x87, com.Send_Command_0x07(after));
                Assert.AreEqual(1024, com.Anz_EEProm);
                Assert.AreNotEqual(before, after);
            }
        }

        [Test]
        public void RawDataOfAChannelTest()
        {
            using (StandIn dev = new StandIn("/dev/ttyUSB7"))
            using (FCS_Main main = Ui.Main(dev))
            {
                Ctrl_Com com = main.Controller_Com;
                main.Data_Ctrl.Kanal_Min[4] = -50; main.Data_Ctrl.Kanal_Max[4] = 20;
                Assert.AreEqual(0xA4, com.Send_Command_0x20(4, false));
                byte[] buf = new byte[16];
                Assert.AreEqual(0xB4, com.Send_Command_0x30(4, 1));
                // Right after the start no data has arrived: Command_Raw_Data gives -1 and
                // Command_Raw_Data2 gives 0 bytes.
                Assert.AreEqual(-1, com.Command_Raw_Data());
                Assert.AreEqual(0, com.Command_Raw_Data2(16, buf));

                // 16 matches Controller_Com_Command.Get_sk_cmd. The call returns 16 once a full
                // packet is there.
                Assert.IsTrue(Ui.Pump(() => com.Command_Raw_Data2(16, buf) == 16, 2000));
                for (int i = 0; i < 8; i++)
                    Assert.AreEqual(3010 + 10 * i, buf[2 * i] * 256 + buf[2 * i + 1]);
                int w = -1;
                // Later values arrive one at a time through Command_Raw_Data, starting at 3090.
                Assert.IsTrue(Ui.Pump(() => (w = com.Command_Raw_Data()) != -1, 2000));
                Assert.AreEqual(3090, w);
                int last = w;
                // Reads until the call returns 0 and keeps the last positive value, which is 3200
                // at the end of the run.
                Assert.IsTrue(Ui.Pump(() => { w = com.Command_Raw_Data(); if (w > 0) last = w; return w == 0; }, 3000));
                Assert.AreEqual(3200, last);
            }
        }

        [Test]
        public void ResetFindsTheBootloaderPortOrGivesErr()
        {
            using (StandIn dev = new StandIn("/dev/ttyUSB8", "--boot-port /dev/ttyACM1 --boot-seconds 3"))
            using (FCS_Main main = Ui.Main(dev))
            {
                Ctrl_Com com = main.Controller_Com;
                com.old_serialPorts = SerialPort.GetPortNames();
                com.Reset_Device();
                com.timer2.Enabled = true;
                // Waits until timer2 sets bootloader_Port, which becomes the boot port named in
                // the arguments. After the 3 boot seconds the controller must be bound again.
                Assert.IsTrue(Ui.Pump(() => com.bootloader_Port != "", 5000));
                Assert.AreEqual("/dev/ttyACM1", com.bootloader_Port);
                Assert.IsTrue(Ui.Pump(() => com.selected_Port == dev.Port, 10000), "controller not back");
            }
            using (StandIn dev = new StandIn("/dev/ttyUSB8", "--boot-port \"\" --boot-seconds 3"))
            using (FCS_Main main = Ui.Main(dev))
            {
                Ctrl_Com com = main.Controller_Com;
                com.old_serialPorts = SerialPort.GetPortNames();
                // In the second run no boot port is given and timer2 runs at a 10 ms interval;
                // bootloader_Port ends as "Err".
                com.timer2.Interval = 10;
                com.Reset_Device();
                com.timer2.Enabled = true;
                Assert.IsTrue(Ui.Pump(() => com.bootloader_Port != "", 8000));
                Assert.AreEqual("Err", com.bootloader_Port);
            }
        }

        [Test]
        public void ShowDataShowsChannel1()
        {
            using (StandIn dev = new StandIn("/dev/ttyUSB9"))
            using (FCS_Main main = Ui.Main(dev))
            {
                main.Data_Ctrl.Kanal_Min[0] = -50; main.Data_Ctrl.Kanal_Mid[0] = 10; main.Data_Ctrl.Kanal_Max[0] = 80;
                main.Data_Ctrl.Kanal_Min[1] = -99;
                // Kanal_Min[1] is also set, to show that show_data lists only channel 1 (index 0),
                // in a single box.
                main.Controller_Com.show_data();
                Assert.AreEqual(1, Ui.Boxes.Count);
                Assert.AreEqual("Daten Kanal 1:\nMin: -50\nMid: 10\nMax: 80", Ui.Boxes[0][0]);
            }
        }
    }
}
