/*
 * StandIn runs a Python process that opens a port name and answers as the controller. It reads RC
 * pulse widths from a file and is paused, resumed or ended with kill signals. Ui pumps WinForms
 * messages while waiting on a condition, records and closes message boxes, and opens FCS_Main
 * until the controller is bound.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;
using FahrwerksControllerSetup;

namespace FahrwerksControllerSetup.Tests
{
    /// <summary>The stand-in controller (stubs/fcs_device.py) on a port of its own.</summary>
    public class StandIn : IDisposable
    {
        public readonly string Port;
        public readonly string RcFile;
        private Process proc;

        public StandIn(string port, string extra = "")
        {
            Port = port;
            // GetTempFileName creates the file, which is deleted at once so that it exists only
            // after Rc first writes to it.
            RcFile = Path.GetTempFileName();
            File.Delete(RcFile);
            proc = Process.Start(new ProcessStartInfo("python3",
                Ui.Root + "/stubs/fcs_device.py --port " + port + " --rc " + RcFile + " " + extra) { UseShellExecute = false });
            // Waits up to 5 s for the port name to be listed before any test uses it.
            Assert.IsTrue(Ui.Pump(() => Exists(true), 5000), "stand-in did not link " + port);
        }

        public bool Exists(bool present)
        {
            // Relational operators bind tighter than equality, so this is (index >= 0) == present,
            // and Exists(false) is true once the port is gone.
            return Array.IndexOf(SerialPort.GetPortNames(), Port) >= 0 == present;
        }

        public void Rc(uint pwm1, uint pwm2)
        {
            File.WriteAllText(RcFile, pwm1 + " " + pwm2);
        }

        public void Signal(string sig)
        {
            Process.Start("kill", "-" + sig + " " + proc.Id).WaitForExit();
        }

        public void Dispose()
        {
            if (!proc.HasExited)
            {
                // CONT is sent first, so a process left stopped by Signal("STOP") can act on the
                // TERM.
                Signal("CONT");
                Signal("TERM");
                proc.WaitForExit(5000);
            }
            File.Delete(RcFile);
        }
    }

    /// <summary>Message pumping, and a WinForms timer that closes message boxes and keeps their text.</summary>
    public static class Ui
    {
        public static readonly string Root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(Ui).Assembly.Location), "../.."));
        public static readonly List<string[]> Boxes = new List<string[]>();
        private static System.Windows.Forms.Timer closer;

        public static bool Pump(Func<bool> done, int ms)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            // done is checked before the deadline, so a condition that is already true returns at
            // once. Otherwise it polls about every 10 ms, running DoEvents so WinForms timers fire
            // on this thread, and returns false after ms milliseconds.
            while (!done())
            {
                if (DateTime.Now > end) return false;
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return true;
        }

        public static void CloseBoxes()
        {
            Boxes.Clear();
            // The handler and the timer are installed once per process; later calls only clear the
            // list.
            if (closer != null) return;
            // an exception in an event handler is kept as a box too, instead of Mono's modal exception dialog
            Application.ThreadException += (s, e) => Boxes.Add(new string[] { e.Exception.ToString(), "Exception" });
            closer = new System.Windows.Forms.Timer();
            closer.Interval = 50;
            closer.Tick += delegate
            {
                // OpenForms is copied first, because closing a form removes it from the
                // collection.
                foreach (Form f in new List<Form>(Application.OpenForms.Cast()))
                {
                    if (f.GetType().Name != "MessageBoxForm") continue;
                    // The box text is read from the private field msgbox_text by reflection and
                    // stored with the caption.
                    string text = (string)f.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(f);
                    Boxes.Add(new string[] { text, f.Text });
                    f.Close();
                }
            };
            closer.Start();
        }

        /// <summary>
        /// FormCollection is non-generic; this yields its items typed as Form.
        /// </summary>
        private static IEnumerable<Form> Cast(this FormCollection forms)
        {
            foreach (Form f in forms) yield return f;
        }

        /// <summary>The main window as Program starts it, once timer1's scan has bound the stand-in.</summary>
        public static FCS_Main Main(StandIn dev)
        {
            FCS_Main main = new FCS_Main();
            main.Show();
            // the buttons follow the status line's timer
            Assert.IsTrue(Pump(() => main.button_Test.Enabled, 10000), "controller not bound");
            // Also proves that the link was bound to this StandIn's port and not another one.
            Assert.AreEqual(dev.Port, main.Controller_Com.selected_Port);
            return main;
        }
    }
}
