/*
 * Handles command-line verbs in one of two ways: it forwards them as custom window messages to an
 * instance that is already running, or it carries them out in a fresh instance. When another
 * process with the same name has a main window, the first argument picks the message, and the
 * message goes to the window found by that process's title. Otherwise, no argument just opens
 * MainForm. SYNC and START open MainForm while a background task waits for this process's window
 * and sends the command to it. RESET and OUTPUT call MainForm's static methods without showing a
 * form.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace DeviceCompare
{
    class Program
    {
        [DllImport("User32.dll", EntryPoint = "FindWindow", SetLastError = true)]
        static extern IntPtr FindWindowByCaption(IntPtr ZeroOnly, string lpWindowName);

        [System.Runtime.InteropServices.DllImport("User32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern uint SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Custom codes are offsets from WM_USER, so they stay clear of system-defined message
        /// numbers; the receiving form must use the same values.
        /// </summary>
        const int WM_USER = 1024;
        internal const int DC_RESET = WM_USER + 1;
        internal const int DC_SYNC = WM_USER + 2;
        internal const int DC_START = WM_USER + 3;
        internal const int DC_STOP = WM_USER + 4;
        internal const int DC_CLOSE = WM_USER + 6;
        internal const int DC_SCAN = WM_USER + 7;

        [STAThread]
        static void Main(string[] args)
        {
            // Any non-null result is another instance, because this process has no window yet at
            // this point.
            Process process = checkApplicationAlreadyRunning();
            if (process != null)
            {
                if (args.Length > 0)
                {
                    // The target window is looked up again by caption rather than taken from the
                    // process's own handle.
                    IntPtr handle = FindWindowByCaption(IntPtr.Zero, process.MainWindowTitle);

                    switch (args[0].ToUpper())
                    {
                        case "RESET":
                            SendMessage(handle,  DC_RESET, IntPtr.Zero, IntPtr.Zero);
                            break;
                        case "SYNC":
                            SendMessage(handle, DC_SYNC, IntPtr.Zero, IntPtr.Zero);
                            break;
                        case "START": 
                            // The delay travels in lParam, and zero means no delay. For example,
                            // "START 30" sends 30, while "START 0", "START abc" or "START 70000"
                            // fail the parse or the check and send zero.
                            IntPtr delayTime = IntPtr.Zero;
                            if (1 < args.Length)
                            {
                                ushort delay = 0;
                                if (ushort.TryParse(args[1].Trim(), out delay))
                                    if (delay > 0)
                                        delayTime = (IntPtr)delay;
                            }
                            SendMessage(handle, DC_START, IntPtr.Zero, delayTime);
                            break;
                        case "STOP":
                            SendMessage(handle, DC_STOP, IntPtr.Zero, IntPtr.Zero);
                            break;
                        // OUTPUT is not forwarded; this second process writes the log output
                        // itself through the static method.
                        case "OUTPUT":
                            if (1 < args.Length)
                            {
                                MainForm.OutputLogFiles(args[1].Trim());
                            }                            
                            break;
                        case "CLOSE":
                            SendMessage(handle, DC_CLOSE, IntPtr.Zero, IntPtr.Zero);
                            break;
                        case "SCAN":
                            SendMessage(handle, DC_SCAN, IntPtr.Zero, IntPtr.Zero);
                            break;
                        default:
                            // Unknown verbs end silently here, whereas the fresh-instance path
                            // prints an error.
                            return;
                    }
                }
            }
            else
            {
                if (args.Length < 1)
                {
                    Application.EnableVisualStyles();
                    Application.Run(new MainForm());
                }
                else
                {
                    switch (args[0].ToUpper())
                    {
                        case "RESET":
                            MainForm.ResetAll();
                            break;
                        case "SYNC":
                            // The task starts before Application.Run blocks this thread, so it can
                            // poll for the form's window once the form is up, then deliver SYNC to
                            // it.
                            var t = new Task(() => WaitForDCProcess(DC_SYNC, IntPtr.Zero));
                            t.Start();

                            Application.EnableVisualStyles();
                            Application.Run(new MainForm());
                            break;
                        case "START":
                            IntPtr delayTime = IntPtr.Zero;
                            if (1 < args.Length)
                            {
                                ushort delay = 0;
                                if (ushort.TryParse(args[1].Trim(), out delay))
                                    if (delay > 0)
                                    {
                                        delayTime = (IntPtr)delay;

                                        //寫入Delay Time到TXT檔中
                                        MainForm.WriteToTxt(delay.ToString(), Path.Combine(Application.StartupPath, "DelayTime.txt"), false);
                                        // The short pause gives the delay file time to be written
                                        // before the form starts and may read it.
                                        Thread.Sleep(500);
                                    }
                            }
                            // The delay is captured in the closure and sent as lParam once the
                            // window appears; it is zero when no valid positive delay was given.
                            var t2 = new Task(() => WaitForDCProcess(DC_START, delayTime));
                            t2.Start();

                            Application.EnableVisualStyles();
                            Application.Run(new MainForm());
                            break;
                        case "OUTPUT":
                            if (1 < args.Length)
                                MainForm.OutputLogFiles(args[1].Trim());
                            break;
                        default:
                            Console.WriteLine("Error: unknown argument was specified!\n");
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first same-named process that owns a main window. The scan only runs when
        /// more than one such process exists, so a lone instance gets null.
        /// </summary>
        static Process checkApplicationAlreadyRunning()
        {
            String curr_proc_name = Process.GetCurrentProcess().ProcessName;
            if (Process.GetProcessesByName(curr_proc_name).Length > 1)
            {
                Process[] procList = Process.GetProcessesByName(curr_proc_name);
                for (int i = 0; i < procList.Length; ++i)
                {
                    if (IntPtr.Zero != procList[i].MainWindowHandle)
                    {
                        return procList[i];
                    }
                }
            }
            return null;
        }

        private static void WaitForDCProcess(int cmd, IntPtr value)
        {
            // The search starts after an initial two-second wait, then makes up to five attempts
            // two seconds apart, which is roughly twelve seconds in all.
            Thread.Sleep(2000);
            String curr_proc_name = Process.GetCurrentProcess().ProcessName;
            var objProcs = Process.GetProcessesByName(curr_proc_name);

            var count = 5;
            while (0 < count)
            {
                if (objProcs.Length > 0)
                {
                    // Only the first process in the list is checked. An empty title means its
                    // window is not created or captioned yet, so that attempt is retried.
                    var title = objProcs[0].MainWindowTitle;
                    if (!string.IsNullOrEmpty(title))
                    {
                        IntPtr hWnd = FindWindowByCaption(IntPtr.Zero, objProcs[0].MainWindowTitle);
                        SendMessage(hWnd, cmd, IntPtr.Zero, value);
                        // Breaking out leaves count above zero, so the failure message below
                        // appears only after all five attempts have missed.
                        break;
                    }
                }

                Thread.Sleep(2000);
                // The list is refreshed on each pass because the form may have shown its window
                // since the last check.
                objProcs = Process.GetProcessesByName(curr_proc_name);
                count--;
            }

            if (count == 0)
            {
                MessageBox.Show("Can't start [DeviceCompare] process");
            }
        }
    }
}
