using System;
using System.Diagnostics;

namespace RebootAutoRunSample.Helper
{
    /// <summary>
    /// Singleton wrapper that runs a program and hands back its standard output, with failures
    /// reported through ErrorMessage.
    /// </summary>
    class CMDHelper
    {
        private static CMDHelper _Instance = null;
        public static CMDHelper Instance
        {
            get
            {
                if (_Instance == null)
                {
                    lock (_SyncObject)
                    {
                        _Instance = new CMDHelper();
                    }
                }
                return _Instance;
            }
        }

        private static object _SyncObject = new object();

        ///<summary>ErrorMessage</summary> 
        public string ErrorMessage = string.Empty;

        /// <summary>
        /// 명령 실행
        /// </summary>
        public string Execute(string command, string arguments = "")
        {
            // Cleared on every call, so ErrorMessage describes only the latest Execute.
            ErrorMessage = string.Empty;

            string retVal = "";
            var p = new Process
            {
                StartInfo =
                {
                    FileName = command
                    ,Arguments = arguments, UseShellExecute = false, RedirectStandardInput = true,
                    RedirectStandardOutput = true, RedirectStandardError = true, CreateNoWindow = false,
                    Verb = "runas"
                }
            };

            try
            {
                p.Start();
                // Standard error is read aside and dropped, so a full error pipe cannot block the
                // program. Blocks until the process closes its output stream and exits. Only
                // standard output is returned. On failure the result stays empty and ErrorMessage
                // holds the exception text.
                p.BeginErrorReadLine();
                retVal = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
            }
            catch (Exception e1)
            {
                ErrorMessage = e1.Message;
            }
            finally
            {
                p.Dispose();
            }

            return retVal;
        }

        public CMDHelper()
        {
        }
    }
}
