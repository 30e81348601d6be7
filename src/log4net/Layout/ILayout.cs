/*
 * Layouts write an event as text to a writer, with Header, Footer and ContentType, and say whether
 * they ignore exceptions. IRawLayout returns an object instead.
 */
using System.IO;
using log4net.Core;
using log4net.Util.TypeConverters;

namespace log4net.Layout
{
    public interface ILayout
    {
        void Format(TextWriter writer, LoggingEvent loggingEvent);

        string ContentType
        {
            get;
        }

        string Header
        {
            get;
        }

        string Footer
        {
            get;
        }

        bool IgnoresException
        {
            get;
        }
    }

    /// <summary>
    /// The attribute ties this interface to RawLayoutConverter.
    /// </summary>
    [TypeConverter(typeof(RawLayoutConverter))]
    public interface IRawLayout
    {
        object Format(LoggingEvent loggingEvent);
    }
}
