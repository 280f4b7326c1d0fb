/*
 * Writes text to a file and deletes files, reporting failure through a bool result and the
 * ErrorMessage field instead of throwing. Both methods clear ErrorMessage on entry, so it only
 * describes the latest call on the instance returned by Instance.
 */
using System;
using System.IO;

namespace RebootAutoRunSample.Helper
{
    class FileHelper
    {
        private static FileHelper _Instance = null;
        public static FileHelper Instance
        {
            get
            {
                if (_Instance == null)
                {
                    lock (_SyncObject)
                    {
                        _Instance = new FileHelper();
                    }
                }

                return _Instance;
            }
        }

        private static object _SyncObject = new object();

        ///<summary>ErrorMessage</summary> 
        public string ErrorMessage = string.Empty;

        /// <summary>
        /// 파일 생성
        /// </summary>
        public bool CreateFile(string path, string text)
        {
            ErrorMessage = string.Empty;
            bool retVal = false;

            try
            {
                // The folder comes from the full path, so a relative name such as log.txt resolves
                // against the current directory before any missing parent folder is created.
                string folderPath = Path.GetDirectoryName(Path.GetFullPath(path));
                if (!Directory.Exists(folderPath))
                    Directory.CreateDirectory(folderPath);

                // File.CreateText overwrites an existing file, and the using block closes it
                // before success is reported.
                using (StreamWriter sw = File.CreateText(path))
                {
                    sw.Write(text);
                }

                retVal = true;
            }
            catch (Exception e1)
            {
                ErrorMessage = e1.Message;
            }

            return retVal;
        }

        /// <summary>
        /// 파일 삭제
        /// </summary>
        public bool DeleteFile(string path)
        {
            ErrorMessage = string.Empty;

            // A file that does not exist counts as deleted, so the result is false only when
            // File.Delete throws.
            bool retVal = true;
            if (File.Exists(path))
            {
                try
                {
                    File.Delete(path);
                }
                catch (Exception e1)
                {
                    ErrorMessage = e1.Message;
                    retVal = false;
                }
            }

            return retVal;
        }

        public FileHelper()
        {
        }
    }
}
