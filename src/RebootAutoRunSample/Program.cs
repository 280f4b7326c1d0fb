using System;
using System.IO;
using RebootAutoRunSample.Helper;

namespace RebootAutoRunSample
{
    /// <summary>
    /// Makes itself run again after a restart: the first run leaves a batch file and a logon task
    /// that starts it, then restarts; the run after the restart removes both.
    /// </summary>
    class Program
    {
        const string TASK_NAME = "RebootAutoRunSample";

        static void Main(string[] args)
        {
            string folder = CommonHelper.Instance.GetExecutePath();
            if (!string.IsNullOrEmpty(CommonHelper.Instance.ErrorMessage))
            {
                Console.WriteLine(CommonHelper.Instance.ErrorMessage);
                return;
            }
            string batchFile = Path.Combine(folder, "RebootAutoRun.bat");

            if (File.Exists(batchFile))
            {
                if (!Execute("schtasks", "/delete /tn " + TASK_NAME + " /f"))
                    return;
                if (!FileHelper.Instance.DeleteFile(batchFile))
                {
                    Console.WriteLine(FileHelper.Instance.ErrorMessage);
                    return;
                }
                Console.WriteLine("Auto run after the restart is done.");
            }
            else
            {
                string text = string.Format("cd /d \"{0}\"\r\nstart \"\" \"RebootAutoRunSample.exe\"\r\n", folder);
                if (!FileHelper.Instance.CreateFile(batchFile, text))
                {
                    Console.WriteLine(FileHelper.Instance.ErrorMessage);
                    return;
                }
                if (!Execute("schtasks", string.Format("/create /tn {0} /tr \"{1}\" /sc onlogon /rl highest /f", TASK_NAME, batchFile)))
                    return;
                Execute("shutdown", "/r /t 5");
            }
        }

        /// <summary>
        /// Prints the command's output; false when it could not be run.
        /// </summary>
        static bool Execute(string command, string arguments)
        {
            Console.WriteLine(CMDHelper.Instance.Execute(command, arguments));
            if (string.IsNullOrEmpty(CMDHelper.Instance.ErrorMessage))
                return true;
            Console.WriteLine(CMDHelper.Instance.ErrorMessage);
            return false;
        }
    }
}
