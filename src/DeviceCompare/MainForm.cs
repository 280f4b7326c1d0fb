/*
 * Records the instance IDs of connected devices reported by pnputil into DeviceList.txt beside the
 * executable, then compares a fresh enumeration against that file, either at once or after the
 * delay in numDelay, using the form's timer. Buttons and, on Windows, window messages numbered by
 * Program's constants both lead to the same Sync, StartCompare, StopCompare, Scan and Reset
 * methods. Each pnputil call goes through RunPnputil, whose null result makes callers stop before
 * touching the list or files. Log sends each message to cEventMsgLogger and to the form's text
 * box.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace DeviceCompare
{
    public partial class MainForm : Form
    {
        public static readonly string STARTUP_PATH = Application.StartupPath;
        /// <summary>
        /// Written by Sync and read by Compare, one instance ID per line.
        /// </summary>
        static readonly string DEVICE_LIST = Path.Combine(STARTUP_PATH, "DeviceList.txt");
        /// <summary>
        /// Only read by the constructor and deleted by ResetAll; nothing in this class writes it.
        /// </summary>
        static readonly string DELAY_TIME = Path.Combine(STARTUP_PATH, "DelayTime.txt");
        const string INSTANCE_ID = "Instance ID:";

        public MainForm()
        {
            // The controls must exist before InitLogger, because its failure message goes through
            // Log into txtLog.
            InitializeComponent();
            InitLogger();

            ushort delay;
            // Text that is not a whole number from 0 to 65535 fails TryParse and leaves numDelay
            // at its default; for example "30\r\n" trims to 30. That range matches numDelay's
            // Maximum of 65535.
            if (File.Exists(DELAY_TIME) && ushort.TryParse(File.ReadAllText(DELAY_TIME).Trim(), out delay))
                numDelay.Value = delay;

            // If pnputil fails, GetDevices returns null and ShowDevices leaves the list empty.
            ShowDevices(GetDevices());
        }

        public static void WriteToTxt(string text, string path, bool append)
        {
            using (StreamWriter sw = new StreamWriter(path, append))
            {
                sw.Write(text);
            }
        }

        /// <summary>
        /// Runs without a window, so it reports on the console.
        /// </summary>
        public static void ResetAll()
        {
            // File.Delete does not throw for a missing file, so files that are already absent are
            // not an error. The first exception skips the remaining steps.
            try
            {
                File.Delete(DEVICE_LIST);
                File.Delete(DELAY_TIME);
                if (Directory.Exists(Path.Combine(STARTUP_PATH, "LogFile")))
                    Directory.Delete(Path.Combine(STARTUP_PATH, "LogFile"), true);
                cEventMsgLogger.Outputter(MethodBase.GetCurrentMethod().Name + " --> " + "Done!");
            }
            catch (Exception ex)
            {
                cEventMsgLogger.Outputter(MethodBase.GetCurrentMethod().Name + " --> " + ex.Message);
            }
        }

        /// <summary>
        /// Copies the files of the debuglog folder that cEventMsgLogger writes into path.
        /// </summary>
        public static void OutputLogFiles(string path)
        {
            try
            {
                // This is the root of the Windows folder's drive, such as "C:\". Only top-level
                // files are copied, and existing copies are overwritten.
                string windows_driver = Path.GetPathRoot(Environment.GetFolderPath(Environment.SpecialFolder.Windows));
                Directory.CreateDirectory(path);
                foreach (string file in Directory.GetFiles(Path.Combine(windows_driver, "Cyralio\\DeviceCompare\\debuglog")))
                    File.Copy(file, Path.Combine(path, Path.GetFileName(file)), true);
            }
            catch (Exception ex)
            {
                cEventMsgLogger.Outputter(MethodBase.GetCurrentMethod().Name + " --> " + ex.Message);
            }
        }

        protected override void WndProc(ref Message m)
        {
            // Only Windows delivers Program's messages. Mono sends WM_USER + 1 and WM_USER + 3 to
            // its own forms for other work, so the numbers are not acted on elsewhere.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                switch (m.Msg)
                {
                    case Program.DC_RESET:
                        Reset();
                        break;
                    case Program.DC_SYNC:
                        Sync();
                        break;
                    case Program.DC_START:
                        // LParam carries the delay in seconds; 0 keeps the value already in
                        // numDelay.
                        StartCompare((int)m.LParam);
                        break;
                    case Program.DC_STOP:
                        StopCompare();
                        break;
                    case Program.DC_CLOSE:
                        Close();
                        break;
                    case Program.DC_SCAN:
                        Scan();
                        break;
                }
            }
            base.WndProc(ref m);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            cEventMsgLogger.LoggerClose();
            base.OnFormClosed(e);
        }

        void Log(string msg)
        {
            cEventMsgLogger.Outputter(msg);
            txtLog.AppendText(msg + Environment.NewLine);
        }

        void InitLogger()
        {
            if (!cEventMsgLogger.LoggerInit("DeviceCompare"))
                Log("Can't open the log file, messages reach this window and the console only");
        }

        /// <summary>
        /// Returns null when pnputil cannot be run.
        /// </summary>
        string RunPnputil(string arguments)
        {
            try
            {
                var p = new Process
                {
                    StartInfo =
                    {
                        FileName = "pnputil", Arguments = arguments, UseShellExecute = false,
                        RedirectStandardOutput = true, CreateNoWindow = true
                    }
                };
                p.Start();
                // The output is read to the end before waiting, so pnputil cannot block on a full
                // output pipe while this waits for it to exit. A non-zero exit code still returns
                // its output; only an exception gives null.
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output;
            }
            catch (Exception ex)
            {
                Log("pnputil " + arguments + " --> " + ex.Message);
                return null;
            }
        }

        List<string> GetDevices()
        {
            string output = RunPnputil("/enum-devices /connected");
            if (output == null)
                return null;

            var devices = new List<string>();
            // Splitting on '\n' leaves a trailing '\r' on each line, and Trim removes it, so
            // "Instance ID:    ROOT\X\0000\r" yields "ROOT\X\0000". The prefix must start at
            // column 0. No matches gives an empty list, not null.
            foreach (string line in output.Split('\n'))
            {
                if (line.StartsWith(INSTANCE_ID))
                    devices.Add(line.Substring(INSTANCE_ID.Length).Trim());
            }
            return devices;
        }

        void ShowDevices(List<string> devices)
        {
            // Null means the enumeration failed, so the current list is kept; an empty list still
            // clears it.
            if (devices == null)
                return;
            lstDevices.Items.Clear();
            lstDevices.Items.AddRange(devices.ToArray());
        }

        void Sync()
        {
            List<string> devices = GetDevices();
            if (devices == null)
                return;
            // Lines are joined without a trailing newline, and ReadAllLines in Compare gets the
            // same IDs back.
            WriteToTxt(string.Join(Environment.NewLine, devices), DEVICE_LIST, false);
            ShowDevices(devices);
            Log("Sync: " + devices.Count + " devices");
        }

        void StartCompare(int delay)
        {
            // The new value is stored even if the method then returns because DeviceList.txt is
            // missing.
            if (delay > 0)
                numDelay.Value = delay;
            if (!File.Exists(DEVICE_LIST))
            {
                Log("Start: no DeviceList.txt, run SYNC first");
                return;
            }

            // A compare that is already waiting is replaced, not added to.
            timer.Stop();
            Log(string.Format("Start: compare in {0} seconds, at {1:HH:mm:ss}", numDelay.Value, DateTime.Now.AddSeconds((double)numDelay.Value)));
            // A zero delay runs the compare right here, because a Windows Forms Timer rejects an
            // Interval of 0.
            if (numDelay.Value == 0)
            {
                Compare();
                return;
            }
            // For example, 30 seconds gives 30000 ms; the 65535 maximum gives 65,535,000, which
            // still fits in an int.
            timer.Interval = (int)numDelay.Value * 1000;
            timer.Start();
        }

        void StopCompare()
        {
            // The timer's state is read before stopping it, so the message tells whether a compare
            // was cancelled.
            Log(timer.Enabled ? "Stop: the waiting compare is stopped" : "Stop: no compare is waiting");
            timer.Stop();
        }

        void Compare()
        {
            // Stopping first makes each start a one-shot: a tick runs one compare and never
            // repeats.
            timer.Stop();
            List<string> devices = GetDevices();
            if (devices == null)
                return;

            string[] saved = File.ReadAllLines(DEVICE_LIST);
            bool pass = true;
            // Except works like a set difference, so order and duplicate lines do not matter. If
            // the saved IDs are {A,B} and the current ones are {B,C}, the log shows "Missing: A",
            // "New: C" and FAIL.
            foreach (string id in saved.Except(devices))
            {
                Log("Missing: " + id);
                pass = false;
            }
            foreach (string id in devices.Except(saved))
            {
                Log("New: " + id);
                pass = false;
            }
            Log(pass ? "Compare PASS" : "Compare FAIL");
            ShowDevices(devices);
        }

        void Scan()
        {
            // The scan output is discarded; only a failure to run stops the refresh.
            if (RunPnputil("/scan-devices") == null)
                return;
            List<string> devices = GetDevices();
            if (devices == null)
                return;
            ShowDevices(devices);
            Log("Scan: " + devices.Count + " devices");
        }

        void Reset()
        {
            timer.Stop();
            // The logger stays closed while ResetAll deletes the files and folder, and InitLogger
            // reopens it last, after the text box is cleared, so its failure message stays
            // visible.
            cEventMsgLogger.LoggerClose();
            ResetAll();
            txtLog.Clear();
            // Matches the deleted DelayTime.txt, so the next start has no delay.
            numDelay.Value = 0;
            InitLogger();
        }

        private void btnSync_Click(object sender, EventArgs e)
        {
            Sync();
        }

        private void btnStart_Click(object sender, EventArgs e)
        {
            // Zero means the delay currently shown in numDelay is used.
            StartCompare(0);
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            StopCompare();
        }

        private void btnScan_Click(object sender, EventArgs e)
        {
            Scan();
        }

        private void btnReset_Click(object sender, EventArgs e)
        {
            Reset();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // Compare stops the timer, so each tick leads to at most one comparison.
            Compare();
        }
    }
}
