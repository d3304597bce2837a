// Stand-in for Cyvivia.Common's LogInfoWriter (the maker's file logger): writes timestamped lines to the console.
using System;

namespace Cyvivia.Common
{
    public class LogInfoWriter
    {
        public enum LogLayout
        {
            Text
        }

        private readonly string name;

        private LogInfoWriter(string name)
        {
            this.name = name;
        }

        public static LogInfoWriter GetInstance()
        {
            return new LogInfoWriter("");
        }

        public static LogInfoWriter GetInstance(string name)
        {
            return new LogInfoWriter(name);
        }

        /// <summary>
        /// The file size and layout of the real writer have no use on the console.
        /// </summary>
        public static LogInfoWriter GetInstance(string name, int maxFileSize, LogLayout layout)
        {
            return new LogInfoWriter(name);
        }

        public void Info(string message)
        {
            Write("INFO", message);
        }

        public void Error(Exception ex)
        {
            Write("ERROR", ex.ToString());
        }

        public void Error(string message, Exception ex)
        {
            Write("ERROR", message + " " + ex);
        }

        private void Write(string level, string message)
        {
            Console.WriteLine("{0:yyyy-MM-dd HH:mm:ss.fff} {1} [{2}] {3}", DateTime.Now, level, name, message);
        }
    }
}
