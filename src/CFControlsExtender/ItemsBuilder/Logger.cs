using CFControlsExtender.Helpers;

namespace CFControlsExtender.ItemsBuilder
{
    /// <summary>
    /// The renderer's log, over InvokerHelper: Log messages are traced (and so written nowhere),
    /// Error messages go to the CFTools error log.
    /// </summary>
    public class Logger
    {
        private static readonly Logger currentLogger = new Logger();

        public static Logger CurrentLogger
        {
            get { return currentLogger; }
        }

        public void Log(string message)
        {
            InvokerHelper.Trace(message);
        }

        public void Error(string message)
        {
            InvokerHelper.TraceError(message);
        }

        public void Error(string message, string exception)
        {
            InvokerHelper.Trace(message, exception);
        }
    }
}
