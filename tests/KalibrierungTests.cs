/*
 * Drives the RC calibration dialog against a StandIn whose two pulse widths are set through its
 * file. The dialog keeps its data under a test registry key that SetUp deletes. The tests measure,
 * store, refuse, save, reload and restore switch positions, load the older registry value names,
 * and check that a failed exchange closes the dialog. Controls are found by name, and label clicks
 * are raised through reflection.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using NUnit.Framework;
using FahrwerksControllerSetup;

namespace FahrwerksControllerSetup.Tests
{
    [TestFixture]
    public class KalibrierungTests
    {
        private const string Key = "Software\\FahrwerksControllerSetup\\Tests\\RC_Data";
        /// <summary>
        /// Colours are compared as ARGB ints, because Color equality also compares names.
        /// </summary>
        private static readonly int Green = Color.FromArgb(128, 255, 128).ToArgb();

        [SetUp]
        public void SetUp()
        {
            Ui.CloseBoxes();
            Registry.CurrentUser.DeleteSubKeyTree(Key, false);
        }

        /// <summary>The dialog as FCS_Main's "RC-Kalibrierung" button sets it up, on a test key.</summary>
        private static PWM_Kalibrierung Open(FCS_Main main)
        {
            PWM_Kalibrierung dlg = new PWM_Kalibrierung();
            dlg.Controller_Com = main.Controller_Com;
            dlg.Data_Ctrl = main.Data_Ctrl;
            dlg.rk_RC_Data = Key;
            // Show is used instead of ShowDialog, so the test keeps running while the dialog is
            // open.
            dlg.Show();
            Application.DoEvents();
            return dlg;
        }

        private static T Find<T>(Form dlg, string name) where T : Control
        {
            // Searches nested controls too. A missing name throws at [0], and a wrong type throws
            // at the cast.
            return (T)dlg.Controls.Find(name, true)[0];
        }

        private static void Click(Form dlg, int button)
        {
            // Label has no PerformClick, so the protected OnClick of ctrl_Sw<n> is invoked by
            // reflection.
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(Find<Label>(dlg, "ctrl_Sw" + button), new object[] { EventArgs.Empty });
        }

        private static void Signal(StandIn dev, Form dlg, uint pwm1, uint pwm2, string percent)
        {
            dev.Rc(pwm1, pwm2);
            // Waits up to 3 s for textBox3 to show the expected percentage, which means the dialog
            // has read the new values.
            Assert.IsTrue(Ui.Pump(() => Find<TextBox>(dlg, "textBox3").Text == percent, 3000), "bar never showed " + percent);
        }

        [Test]
        public void MeasureStoreAndSavePositions()
        {
            using (StandIn dev = new StandIn("/dev/ttyUSB10"))
            using (FCS_Main main = Ui.Main(dev))
            {
                FCS_Daten d = main.Data_Ctrl;
                PWM_Kalibrierung dlg = Open(main);
                Button ok = Find<Button>(dlg, "button_OK");
                // With no saved key the count is 0, and OK is allowed.
                Assert.AreEqual(0, d.Anz_RC_Sw, "no key: count 0");
                Assert.IsTrue(ok.Enabled);
                Find<ComboBox>(dlg, "comboBox_Anz").SelectedIndex = 3;
                dlg.comboBox_RCTyp.SelectedIndex = 1;
                // Index 3 later saves as Anz_RC_Sw 3. With three positions still unset, OK is
                // blocked.
                Assert.IsFalse(ok.Enabled);

                dlg.button3.PerformClick();
                // In these pairs the percentage follows the second value: 3000 gives 0%, and each
                // 100 above or below adds or takes 10%. So 3800 gives 80% and 2600 gives -40%.
                Signal(dev, dlg, 2400, 3800, "80%");
                Assert.AreEqual(80, Find<TrackBar>(dlg, "trackBar1").Value);
                Assert.AreEqual(Green, Find<Label>(dlg, "indicator_fw_ein").BackColor.ToArgb());
                Signal(dev, dlg, 3300, 2600, "-40%");
                Assert.AreEqual(Green, Find<Label>(dlg, "indicator_fw_aus").BackColor.ToArgb());
                Assert.AreNotEqual(Green, Find<Label>(dlg, "indicator_fw_ein").BackColor.ToArgb());

                Click(dlg, 1);
                Signal(dev, dlg, 3300, 3000, "0%");
                Click(dlg, 2);
                // A click stores the second value of the current pair: button 1 kept 2600 from the
                // -40% pair, and button 2 kept 3000.
                Assert.AreEqual(new uint[] { 2600, 3000, 0, 0, 0, 0, 0, 0 }, d.PW_Pos);
                Assert.IsTrue(Find<Label>(dlg, "indicator_sw_1").Visible);
                Assert.IsFalse(ok.Enabled);

                // too close to button 2's position: refused with the clicked button's number
                Signal(dev, dlg, 3300, 3100, "10%");
                // 3100 is only 100 away from button 2's 3000.
                Click(dlg, 3);
                Assert.AreEqual(0, d.PW_Pos[2]);
                // Single also asserts that this is the only box so far.
                Assert.AreEqual(string.Format(d.Msg_Text[20], "3"), Ui.Boxes.Single()[0]);
                Assert.AreEqual(d.Msg_Titel[5], Ui.Boxes.Single()[1]);
                // a set button is cleared by a click
                Click(dlg, 2);
                Assert.AreEqual(0, d.PW_Pos[1]);
                Assert.IsFalse(Find<Label>(dlg, "indicator_sw_1").Visible);
                // With button 2 cleared, 3100 is accepted for button 3, and then 3600 goes to
                // button 2, which fills all three positions.
                Click(dlg, 3);
                Signal(dev, dlg, 3300, 3600, "60%");
                Click(dlg, 2);
                Assert.IsTrue(ok.Enabled);

                // OK saves to the test key and closes the dialog. The data is then cleared, so the
                // reload can only come from the registry.
                ok.PerformClick();
                Assert.IsTrue(dlg.IsDisposed);
                Array.Clear(d.PW_Pos, 0, 8);
                d.Anz_RC_Sw = 0; d.RC_Sw_Typ = 0;
                dlg = Open(main);
                Assert.AreEqual(3, d.Anz_RC_Sw);
                Assert.AreEqual(1, d.RC_Sw_Typ);
                Assert.AreEqual(new uint[] { 2600, 3600, 3100, 0, 0, 0, 0, 0 }, d.PW_Pos);
                Assert.IsTrue(Find<Button>(dlg, "button_OK").Enabled);

                // Abbruch after changes restores the registry's values
                Find<ComboBox>(dlg, "comboBox_Anz").SelectedIndex = 1;
                // Lowering the count to 1 clears the positions beyond it in Data_Ctrl at once.
                Assert.AreEqual(0, d.PW_Pos[1]);
                Find<Button>(dlg, "button_Abort").PerformClick();
                Assert.AreEqual(3, d.Anz_RC_Sw);
                Assert.AreEqual(new uint[] { 2600, 3600, 3100, 0, 0, 0, 0, 0 }, d.PW_Pos);
            }
        }

        [Test]
        public void OlderRegistryFormatIsLoaded()
        {
            using (StandIn dev = new StandIn("/dev/ttyUSB11"))
            using (FCS_Main main = Ui.Main(dev))
            {
                using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(Key))
                {
                    rk.SetValue("SW_Mode", 2, RegistryValueKind.DWord);
                    rk.SetValue("Pos_A1", 2200, RegistryValueKind.DWord);
                    rk.SetValue("Pos_A2", 2700, RegistryValueKind.DWord);
                    rk.SetValue("Pos_B1", 3300, RegistryValueKind.DWord);
                    rk.SetValue("Pos_B2", 3800, RegistryValueKind.DWord);
                }
                // These are preset to show that loading overwrites them, since both end as 0.
                main.Data_Ctrl.PW_Pos[6] = 1234;
                main.Data_Ctrl.RC_Sw_Typ = 1;
                PWM_Kalibrierung dlg = Open(main);
                Assert.AreEqual(4, main.Data_Ctrl.Anz_RC_Sw);
                // Pos_A1, A2, B1 and B2 fill PW_Pos in that order and set the count to 4.
                Assert.AreEqual(new uint[] { 2200, 2700, 3300, 3800, 0, 0, 0, 0 }, main.Data_Ctrl.PW_Pos);
                Assert.AreEqual(0, main.Data_Ctrl.RC_Sw_Typ);
                Assert.AreEqual("4", Find<ComboBox>(dlg, "comboBox_Anz").Text);
                Assert.IsTrue(Find<Label>(dlg, "ctrl_Sw4").Visible);
                Assert.IsFalse(Find<Label>(dlg, "ctrl_Sw5").Visible);
                Assert.IsTrue(Find<Button>(dlg, "button_OK").Enabled);
                dlg.Dispose();
            }
        }

        [Test]
        public void FailedExchangeEndsMeasurementAndClosesDialog()
        {
            using (StandIn dev = new StandIn("/dev/ttyUSB12"))
            using (FCS_Main main = Ui.Main(dev))
            {
                PWM_Kalibrierung dlg = Open(main);
                dlg.button3.PerformClick();
                Signal(dev, dlg, 3300, 3800, "80%");
                // Stopping the process mid-measurement makes an exchange fail, and the dialog must
                // then close itself within 3 s.
                dev.Signal("STOP");
                Assert.IsTrue(Ui.Pump(() => dlg.IsDisposed, 3000), "dialog not closed");
                string[] box = Ui.Boxes.First();
                StringAssert.EndsWith(main.Data_Ctrl.Msg_Text[2], box[0]);
                StringAssert.Contains("(MsgID: 8)", box[0]);
                Assert.AreEqual(main.Data_Ctrl.Msg_Titel[1], box[1]);
            }
        }
    }
}
