/*
 * Chooses the process-wide backing logger and hands out category loggers that all point to one
 * shared factory instance. That instance sends each call to the static logger field, so loggers
 * made earlier also use any logger set later with SetLogger.
 */
using System;

namespace UnityServer.Util.Logging {
	public class LoggerFactory : ILogger {
		private static ILogger logger;
        private static ILogger instance;

		/// <summary>
		/// Reading UnityEngine.Application.isPlaying throws when the Unity engine cannot be used.
		/// In that case, the catch falls back to writing to the console.
		/// </summary>
		static LoggerFactory (){
            try{
                DetectUnity();
                logger = new UnityLogger();    
            }catch(Exception){
                logger = new SystemLogger();
            }
            instance = new LoggerFactory();
		}

        private static void DetectUnity(){
            if(UnityEngine.Application.isPlaying){
                System.Console.WriteLine("Unity detected");
            }
        }
        
        public static ILogger GetLogger (string category){
            // If SetLogger(null) was called, the next GetLogger call puts a UnityLogger back.
            if(logger == null){
                logger = new UnityLogger();
            }
            return new CategoryLogger(category, instance);
        }

        public static void SetLogger(ILogger l){
            logger = l;
        }

        public void Info() {
            logger.Info("");
        }

        public void Info(string message) {
            // Message-only calls go through the backing logger's own overload with a null list.
            // Calls with arguments go straight to its Print.
            logger.Info(message, null);
        }

        public void Info(string message, params object[] paramsList) {
            logger.Print("INFO", message, paramsList);
        }

        public void Debug() {
            logger.Debug("");
        }

        public void Debug(string message) {
            logger.Debug(message, null);
        }

        public void Debug(string message, params object[] paramsList) {
            logger.Print("DEBUG", message, paramsList);
        }

        public void Warn() {
            logger.Warn("");
        }
        
        public void Warn(string message) {
            logger.Warn(message, null);
        }

        public void Warn(string message, params object[] paramsList) {
            logger.Print("WARN", message, paramsList);
        }

        public void Error() {
            logger.Error("");
        }
        
        public void Error(string message) {
            logger.Error(message, null);
        }

        public void Error(string message, params object[] paramsList) {
            logger.Print("ERROR", message, paramsList);
        }

        /// <summary>
        /// Does nothing, because output comes from the backing logger's Print.
        /// </summary>
        public void Print (string prefix, string message, object[] paramsList){
            
        }
	}
}
