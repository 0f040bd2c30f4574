/*
 * Tests the channel, special-channel and sequence test dialog. Each test gets a fresh main form
 * over a device object, with channel limits and a few sequence steps filled in, and the dialog is
 * opened by clicking the form's Test button. Tests click the dialog's buttons, then check its
 * command log, its slider, its progress dialog's state and the message boxes recorded in Ui.Boxes.
 * Run and Later depend on the Windows Forms timer, which fires on the UI thread only while
 * messages are being pumped.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using NUnit.Framework;
using FahrwerksControllerSetup;

namespace FahrwerksControllerSetup.Tests
{
    [TestFixture]
    public class TestDialogTests
    {
        /// <summary>
        /// Rebuilt in SetUp for every test, so no test sees another test's device, form or dialog.
        /// </summary>
        private StandIn dev;
        private FCS_Main main;
        private Test_Dialog2 dlg;

        [SetUp]
        public void SetUp()
        {
            Ui.CloseBoxes();
            dev = new StandIn("/dev/ttyUSB13");
            main = Ui.Main(dev);
            FCS_Daten d = main.Data_Ctrl;
            // Index 1 is logged as "Kanal 2". Its range of -50 to 80 is what brings the slider to
            // 3800 when extended and to 2500 when retracted.
            d.Kanal_Min[1] = -50; d.Kanal_Max[1] = 80;
            // Index 0 ("Kanal 1") gets a time of 5. ChannelWhoseTimeRunsOut expects this channel's
            // test to end by time-out.
            d.Kanal_Typ[0] = 1; d.Kanal_Min[0] = -100; d.Kanal_Max[0] = 100; d.Kanal_Time[0] = 5;
            // Index 2 ("Kanal 3") is the channel that UserAbortsByKeyOrButton starts and then
            // aborts.
            d.Kanal_Min[2] = -150; d.Kanal_Max[2] = 150;
            // sequence 3 retract: K1, SK1, a pause of 0.5 s
            d.Seq_Command[2, 0, 0] = 0x10; d.Seq_Command[2, 0, 1] = 0x20; d.Seq_Command[2, 0, 2] = 0x38; d.Seq_Com_Data[2, 0, 2] = 5;
            // sequences 1 and 2 extend
            d.Seq_Command[0, 1, 0] = 0x18; d.Seq_Command[0, 1, 1] = 0x38; d.Seq_Com_Data[0, 1, 1] = 3;
            // The all-sequences test expects this step to be logged as "SK2 (SK2) ausfahren".
            d.Seq_Command[1, 1, 0] = 0x29;
            // The dialog is reached through main.Test_Dlg only after the Test button has opened
            // it.
            main.button_Test.PerformClick();
            dlg = main.Test_Dlg;
            Assert.IsTrue(dlg.Visible);
        }

        [TearDown]
        public void TearDown()
        {
            // The null checks cover a SetUp that failed before dlg or main was assigned.
            dev.Dispose();
            if (dlg != null) dlg.Dispose();
            if (main != null) main.Dispose();
        }

        private string Log
        {
            // Tests split this text on "\r\n" to check it line by line.
            get { return dlg.textBox_Command.Text; }
        }

        private static void Later(int ms, Action action)
        {
            Timer t = new Timer();
            t.Interval = ms;
            // The timer stops itself before running the action, so each action runs at most once.
            t.Tick += delegate { t.Stop(); action(); };
            t.Start();
        }

        /// <summary>Clicks a test button; a progress dialog still open after 15 s is closed, which logs an abort.</summary>
        private void Run(Button button)
        {
            // The progress dialog is read before the click, so the delayed close acts on this
            // exact instance.
            Test_run_Dialog run = dlg.Test_run_dlg1;
            Later(15000, () => { if (run.Visible) run.Close(); });
            button.PerformClick();
        }

        [Test]
        public void ChannelTestMovesTheSliderToItsEnd()
        {
            // Searching with true includes nested child controls.
            TrackBar slider = (TrackBar)dlg.Controls.Find("trackBar1", true)[0];
            // The first index picks the direction and the second the channel. For example, [1, 1]
            // is "Kanal 2 ausfahren" and [0, 1] is "Kanal 2 einfahren".
            Run(dlg.Ch_buttons[1, 1]);
            StringAssert.StartsWith("Test Kanal 2 ausfahren:\r\n", Log);
            StringAssert.IsMatch(@"Test Kanal 2 nach [\d.,]+ sek\. beendet", Log);
            Assert.AreEqual(3800, slider.Value);
            Assert.AreEqual(0, dlg.Test_run_dlg1.run_Test);
            Run(dlg.Ch_buttons[0, 1]);
            StringAssert.StartsWith("Test Kanal 2 einfahren:\r\n", Log);
            StringAssert.Contains("beendet", Log);
            Assert.AreEqual(2500, slider.Value);
            Assert.IsEmpty(Ui.Boxes);
        }

        [Test]
        public void ChannelWhoseTimeRunsOut()
        {
            Run(dlg.Ch_buttons[1, 0]);
            StringAssert.IsMatch(@"Test Kanal 1 nach [\d.,]+ sek\. durch Zeitüberschreitung beendet", Log);
        }

        [Test]
        public void SpecialChannelOnOffAndItsErrorPath()
        {
            dlg.SK_buttons[0, 2].PerformClick();
            dlg.SK_buttons[1, 2].PerformClick();
            Assert.IsEmpty(Ui.Boxes);
            // The STOP signal sends the next special-channel click down its error path.
            dev.Signal("STOP");
            dlg.SK_buttons[0, 2].PerformClick();
            // The condition never holds, so the pump runs until its 200 limit.
            Ui.Pump(() => false, 200);
            // Each recorded box is read as [0] text and [1] title.
            Assert.GreaterOrEqual(Ui.Boxes.Count(b => b[1] == main.Data_Ctrl.Msg_Titel[1]), 19, "the data set's messages");
            Assert.AreEqual(main.Data_Ctrl.Msg_Titel[9], Ui.Boxes.Last()[1]);
            StringAssert.Contains("(MsgID: 22)", Ui.Boxes.Last()[0]);
        }

        [Test]
        public void SequenceTestLogsEachStep()
        {
            // [0, 2] is "Sequenz 3 einfahren", the sequence that SetUp filled under index 2,
            // direction 0.
            Run(dlg.Seq_buttons[0, 2]);
            // RemoveEmptyEntries drops the empty piece after the log's final "\r\n".
            string[] lines = Log.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            Assert.AreEqual("Test Sequenz 3 einfahren:", lines[0]);
            StringAssert.EndsWith("Sequenz 3, Befehl: K1 (Ch1) einfahren gestartet", lines[1]);
            StringAssert.EndsWith("Sequenz 3, Befehl: SK1 (SK1) einfahren gestartet", lines[2]);
            StringAssert.EndsWith("gestartet", lines[3]);
            StringAssert.IsMatch(@"^Test Sequenz 3 nach [\d.,]+ sek\. beendet$", lines[4]);
            // The five lines are the header, one line for each of the three steps (K1, SK1, pause)
            // and the end line.
            Assert.AreEqual(5, lines.Length);
        }

        [Test]
        public void AllSequencesTestLogsStepsAndEnds()
        {
            Run(dlg.button_Test_extend_Seq_all);
            string[] lines = Log.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            Assert.AreEqual("Test alle Sequenzen ausfahren:", lines[0]);
            Assert.IsTrue(lines.Any(l => l.EndsWith("Sequenz 1, Befehl: K1 (Ch1) ausfahren gestartet")));
            Assert.IsTrue(lines.Any(l => l.EndsWith("Sequenz 2, Befehl: SK2 (SK2) ausfahren gestartet")));
            // Each of sequences 1 to 6 must log exactly one end line, including those with no
            // steps set.
            for (int n = 1; n <= 6; n++)
                Assert.AreEqual(1, lines.Count(l => l.StartsWith("Sequenz " + n + " nach ")), "end of sequence " + n);
            StringAssert.IsMatch(@"^Test alle Sequenzen nach [\d.,]+ sek\. beendet$", lines.Last());
        }

        [Test]
        public void UserAbortsByKeyOrButton()
        {
            // OnKeyPress is protected, so reflection raises a space key on the progress dialog 300
            // ms into the run.
            Later(300, () => typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(dlg.Test_run_dlg1, new object[] { new KeyPressEventArgs(' ') }));
            Run(dlg.Ch_buttons[1, 2]);
            StringAssert.EndsWith("Test Kanal 3 ausfahren vom Benutzer abgebrochen!\r\n", Log);
            Assert.AreEqual(0x80, main.Controller_Com.Send_Command_0x00());

            // The second abort path clicks the progress dialog's button1 instead of using a key.
            Later(300, () => dlg.Test_run_dlg1.button1.PerformClick());
            Run(dlg.Ch_buttons[0, 2]);
            StringAssert.EndsWith("Test Kanal 3 einfahren vom Benutzer abgebrochen!\r\n", Log);
            Assert.AreEqual(0x80, main.Controller_Com.Send_Command_0x00());
        }

        [Test]
        public void CloseHidesAndTheSameDialogShowsAgain()
        {
            ((Button)dlg.Controls.Find("button_close", true)[0]).PerformClick();
            Assert.IsFalse(dlg.Visible);
            main.button_Test.PerformClick();
            // The close button hides the dialog and does not dispose it, so the Test button shows
            // the same instance again.
            Assert.AreSame(dlg, main.Test_Dlg);
            Assert.IsTrue(dlg.Visible);
        }
    }
}
