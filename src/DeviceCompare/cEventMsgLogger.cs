/*
 * Writes timestamped messages to the console and, once LoggerInit has opened a writer, to a file
 * in a debuglog folder on the Windows system drive. LoggerInit chooses the file. If a LogFile
 * folder under the startup path already holds files, the debuglog file of the same name is
 * reopened for appending. Otherwise a new timestamped file is created, together with an empty file
 * of the same name in LogFile, so a later init can find and reuse it. Outputter writes through the
 * shared static writer, and LoggerClose releases it.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace DeviceCompare
{
    class cEventMsgLogger
    {
        static StreamWriter SWriter = null;
        static string LogFile = "";
        static string LogFileFlag;
        public static bool LoggerInit(string fileName)
        {
            try
            {
                DirectoryInfo dr = new DirectoryInfo(MainForm.STARTUP_PATH + "\\" + "LogFile");
                string windows_driver = Path.GetPathRoot(Environment.GetFolderPath(Environment.SpecialFolder.Windows));
                string log_path = Path.Combine(windows_driver, "Cyralio\\DeviceCompare");

                if (dr.Exists && (dr.GetFiles().Length != 0))
                {
                    foreach (FileInfo file1 in dr.GetFiles()) //開啟資料夾中文字檔
                    {
                        // Each pass closes the previous writer, so only the last file listed
                        // remains open.
                        LoggerClose();
                        SWriter = new StreamWriter(log_path + @"\" + @"debuglog\" + file1.Name, true);
                    }
                }
                else
                {
                    if (Directory.Exists(log_path +  @"\debuglog"))
                        Outputter(MethodBase.GetCurrentMethod().Name + " --> " + "Folder existed!" + "\n");
                    else
                        Directory.CreateDirectory(log_path + @"\debuglog");

                    // For example, fileName "run" yields a name of the form
                    // run_yyyyMMdd_HHmmss.log.
                    LogFileFlag = string.Format(@"{0}_{1:yyyyMMdd_HHmmss}.log", fileName, DateTime.Now);
                    LogFile = string.Format(log_path + @"\" + @"debuglog\" + LogFileFlag);
                    LoggerClose();
                    if (File.Exists(LogFile))
                    {
                        // A file with the same name from the same second is removed, so the new
                        // writer starts empty.
                        File.Delete(LogFile);
                    }
                    SWriter = new StreamWriter(LogFile);

                    // The empty file in LogFile acts as the marker that the reuse branch reads on
                    // the next init.
                    dr.Create();
                    FileInfo file = new FileInfo(dr.FullName + @"\" + LogFileFlag);
                    StreamWriter sw = file.CreateText();
                    sw.Dispose();
                }
                return true;

            }
            catch(Exception ex)
            {
                Console.WriteLine(string.Format(">>> Failed to init log file!!! {0}\n", ex.ToString()));
                return false;
            }
        }

        public static void LoggerClose()
        {
            if (SWriter != null)
            {
                SWriter.Close();
                SWriter = null;
            }
        }

        public static void Outputter(string format, params object[] args)
        {
            // The format string and its args are expanded first, then passed to the single-string
            // overload.
            Outputter(string.Format(format, args));
        }

        public static void Outputter(string msg)
        {
            // The console always receives the line, even when no writer is open or the file write
            // fails.
            string s = string.Format("{0:yyyy/MM/dd HH:mm:ss} {1}", DateTime.Now, msg);

            if (SWriter != null)
            {
                try
                {
                    SWriter.WriteLine(s);
                    // Flushing after every line keeps the file current if the process ends without
                    // LoggerClose.
                    SWriter.Flush();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(string.Format(">>> Failed to write log message!!! {0}\n", ex.ToString()));
                }
            }

            Console.WriteLine(s);
        }
    }
}
