/*
 * Routes each log level to Print with a level prefix and fills numbered placeholders itself. Calls
 * without a message pass an empty string, and calls with a message alone pass a null argument
 * list. Print does nothing here, so subclasses decide where output goes, and they use BuildString
 * to format.
 */
using System;
using System.Text;

namespace UnityServer.Util.Logging{
    public class ConsoleLogger : ILogger {
        public void Info() {
            Info("");
        }

        public void Info(string message) {
            // The null binds to the params array itself, so BuildString later returns the message
            // untouched.
            Info(message, null);
        }

        public void Info(string message, params object[] paramsList) {
            Print("INFO", message, paramsList);
        }

        public void Debug() {
            Debug("");
        }

        public void Debug(string message) {
            Debug(message, null);
        }

        public void Debug(string message, params object[] paramsList) {
            Print("DEBUG", message, paramsList);
        }

        public void Warn() {
            Warn("");
        }

        public void Warn(string message) {
            Warn(message, null);
        }

        public void Warn(string message, params object[] paramsList) {
            Print("WARN", message, paramsList);
        }

        public void Error() {
            Error("");
        }

        public void Error(string message) {
            Error(message, null);
        }

        public void Error(string message, params object[] paramsList) {
            Print("ERROR", message, paramsList);
        }
        
        /// <summary>
        /// A null list leaves literal braces in the message. Otherwise each "{i}" is replaced by
        /// its argument as text. For example, "a {0} b {1}" with [1, "x"] becomes "a 1 b x". Tokens
        /// with format specifiers such as "{0:N}" are not replaced.
        /// </summary>
        protected string BuildString(string message, params object[] paramsList) {
            if(paramsList == null) {
                return message;
            }
            StringBuilder finalMessage = new StringBuilder(message);
            
            for(int i = 0; i < paramsList.Length; i++) {
                finalMessage.Replace("{" + i + "}", Convert.ToString(paramsList[i]));
            }
            
            return finalMessage.ToString();
        }
        
        public virtual void Print (string prefix, string message, object[] paramsList){
        }
    }
}
