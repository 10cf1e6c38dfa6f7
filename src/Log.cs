using System;
using System.IO;

namespace MacMBoxExport
{
    public static class Log
    {
        /// <summary>
        /// Appends the text, after the date and time, as one line to
        /// ~/Library/Logs/MacMBoxExport.log; it never throws.
        /// </summary>
        public static void WriteErrorLog(String strText)
        {
            try
            {
                String strLogFolder = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + "/Library/Logs";
                Directory.CreateDirectory(strLogFolder);
                File.AppendAllText(strLogFolder + "/MacMBoxExport.log", DateTime.Now.ToString() + strText + Environment.NewLine);
            }
            catch
            {
                // nowhere left to report it
            }
        }
    }
}
