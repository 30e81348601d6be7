/*
 * Filters vote Deny (-1), Neutral (0) or Accept (1) per event; Next links them into a chain.
 */
using log4net.Core;

namespace log4net.Filter
{
    public enum FilterDecision
    {
        Deny = -1,
        Neutral = 0,
        Accept = 1
    }

    public interface IFilter : IOptionHandler
    {
        FilterDecision Decide(LoggingEvent loggingEvent);

        IFilter Next
        {
            get; set;
        }
    }
}
