/*
 * Finds the folder that holds the running assembly as a plain directory path. GetExecutePath
 * returns an empty string on failure and puts the exception text in ErrorMessage, which it clears
 * on each call.
 */
using System;
using System.Reflection;
using System.Text.RegularExpressions;

namespace RebootAutoRunSample.Helper
{
    class CommonHelper
    {
        private static CommonHelper _Instance = null;
        public static CommonHelper Instance
        {
            get
            {
                if (_Instance == null)
                {
                    lock (_SyncObject)
                    {
                        _Instance = new CommonHelper();
                    }
                }

                return _Instance;
            }
        }

        private static object _SyncObject = new object();

        ///<summary>ErrorMessage</summary> 
        public string ErrorMessage = string.Empty;

        /// <summary>
        /// 실행 경로 얻기
        /// </summary>
        public string GetExecutePath()
        {
            ErrorMessage = string.Empty;
            string retVal = string.Empty;
            try
            {
                retVal = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().CodeBase);
                // The group keeps everything after file:\, so file:\C:\App becomes C:\App. A value
                // without that prefix is returned unchanged.
                Match match = new Regex(@"^file:\\(.+)$", RegexOptions.IgnoreCase).Match(retVal);
                if (match.Success)
                    retVal = match.Groups[1].Value;
            }
            catch (Exception e1)
            {
                retVal = string.Empty;
                ErrorMessage = e1.Message;
            }

            return retVal;
        }

        public CommonHelper()
        {
        }
    }
}
