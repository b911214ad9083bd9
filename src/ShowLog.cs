/*
 * Appends timestamped entries to two text files, Log.txt through WriteLogE and Printed.txt through
 * WriteLogP, opening and closing the file on each call.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Forms;

namespace PrinterSupport
{
    class ShowLog
    {
        public static void  WriteLogE(string content, string message)
        {
            // The relative file name resolves against the current working directory. Each entry is
            // followed by an extra blank line.
            using (TextWriter tw = new StreamWriter("Log.txt", true))
            {
                tw.WriteLine("=>{0} - {1} - Message: {2}{3}", DateTime.Now, content, message, Environment.NewLine);
            }
        }
        public static void WriteLogP(string content, string message)
        {
            using (TextWriter tw = new StreamWriter("Printed.txt", true))
            {
                tw.WriteLine("=>{0} - {1} - Message: {2}{3}", DateTime.Now, content, message, Environment.NewLine);
            }
        }
    }
}
