/*
 * Prefixes a category to every message and sends it to another ILogger. LoggerFactory hands out
 * these wrappers around itself, so each class's lines carry its own name. Formatting arguments
 * pass through unchanged for the inner logger to apply.
 */
namespace UnityServer.Util.Logging
{
	/// <summary>
	/// For category "iPhone", Debug("x {0}", 5) hands "iPhone : x {0}" and [5] to the inner logger.
	/// </summary>
	public class CategoryLogger : ILogger
	{
		private string category;
		private ILogger logger;
		
		public CategoryLogger (string category, ILogger logger)
		{
			this.category = category;
			this.logger = logger;
		}

        /// <summary>
        /// The separator is " : ", with a space on each side.
        /// </summary>
        protected string PrependCategory(string message){
            return category + " : " + message;
        }
        
        /// <summary>
        /// Calls without a message still log the category followed by the separator.
        /// </summary>
        public void Info() {
            logger.Info(PrependCategory(""));
        }

        public void Info(string message) {
            logger.Info(PrependCategory(message));
        }

        public void Info(string message, params object[] paramsList) {
            logger.Info(PrependCategory(message),paramsList);
        }

        public void Debug() {
            logger.Debug(PrependCategory(""));
        }

        public void Debug(string message) {
            logger.Debug(PrependCategory(message));
        }

        public void Debug(string message, params object[] paramsList) {
            logger.Debug(PrependCategory(message),paramsList);
        }

        public void Warn() {
            logger.Warn(PrependCategory(""));
        }

        public void Warn(string message) {
            logger.Warn(PrependCategory(message));
        }

        public void Warn(string message, params object[] paramsList) {
            logger.Warn(PrependCategory(message),paramsList);
        }

        public void Error() {
            logger.Error(PrependCategory(""));
        }

        public void Error(string message) {
            logger.Error(PrependCategory(message));
        }

        public void Error(string message, params object[] paramsList) {
            logger.Error(PrependCategory(message),paramsList);
        }

        /// <summary>
        /// Does nothing. Output only happens through the level methods above.
        /// </summary>
        public void Print (string prefix, string message, object[] paramsList){
                  
        }
	}
}
