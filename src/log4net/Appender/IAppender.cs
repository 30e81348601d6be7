/*
 * Appenders take one logging event, or an IBulkAppender takes an array at once; Close ends the
 * appender.
 */
using log4net.Core;

namespace log4net.Appender
{
    public interface IAppender
    {
        void Close();

        void DoAppend(LoggingEvent loggingEvent);

        string Name
        {
            get; set;
        }
    }

    public interface IBulkAppender : IAppender
    {
        void DoAppend(LoggingEvent[] loggingEvents);
    }
}
