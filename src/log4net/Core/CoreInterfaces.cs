/*
 * Core log4net contracts. They cover loggers that log events and report whether a level is
 * enabled, and attaching and looking up appenders. They also cover error handlers, option
 * activation, repository selection and creation, triggering evaluators, and the plain data behind
 * a logging event.
 */
using System;
using System.Reflection;
using log4net.Appender;
using log4net.Repository;
using log4net.Util;

namespace log4net.Core
{
    public enum ErrorCode
    {
        /// <summary>
        /// GenericFailure is 0 and the rest follow in order from 1.
        /// </summary>
        GenericFailure = 0,
        WriteFailure,
        FlushFailure,
        CloseFailure,
        FileOpenFailure,
        MissingLayout,
        AddressParseFailure
    }

    public interface IAppenderAttachable
    {
        void AddAppender(IAppender appender);

        AppenderCollection Appenders
        {
            get;
        }

        IAppender GetAppender(string name);

        void RemoveAllAppenders();

        IAppender RemoveAppender(IAppender appender);

        IAppender RemoveAppender(string name);
    }

    public interface IErrorHandler
    {
        void Error(string message, Exception e, ErrorCode errorCode);

        void Error(string message, Exception e);

        void Error(string message);
    }

    public interface IFixingRequired
    {
        object GetFixedObject();
    }

    public interface ILogger
    {
        string Name
        {
            get;
        }

        /// <summary>
        /// The type passed first marks the boundary in the call stack above which the caller's
        /// location is taken.
        /// </summary>
        void Log(Type callerStackBoundaryDeclaringType, Level level, object message, Exception exception);

        void Log(LoggingEvent logEvent);

        /// <summary>
        /// Lets callers skip building a message when the level is off.
        /// </summary>
        bool IsEnabledFor(Level level);

        ILoggerRepository Repository
        {
            get;
        }
    }

    public interface ILoggerWrapper
    {
        ILogger Logger
        {
            get;
        }
    }

    public interface IOptionHandler
    {
        void ActivateOptions();
    }

    /// <summary>
    /// Maps assemblies or names to repositories and creates them from a given repository type.
    /// </summary>
    public interface IRepositorySelector
    {
        ILoggerRepository GetRepository(Assembly assembly);

        ILoggerRepository GetRepository(string repositoryName);

        ILoggerRepository CreateRepository(Assembly assembly, Type repositoryType);

        ILoggerRepository CreateRepository(string repositoryName, Type repositoryType);

        bool ExistsRepository(string repositoryName);

        ILoggerRepository[] GetAllRepositories();

        event LoggerRepositoryCreationEventHandler LoggerRepositoryCreatedEvent;
    }

    public interface ITriggeringEventEvaluator
    {
        bool IsTriggeringEvent(LoggingEvent loggingEvent);
    }

    public delegate void LoggerRepositoryCreationEventHandler(object sender, LoggerRepositoryCreationEventArgs e);

    /// <summary>
    /// A value type of public fields, so assigning it copies each field value.
    /// </summary>
    public struct LoggingEventData
    {
        public string LoggerName;
        public Level Level;
        public string Message;
        public string ThreadName;
        public DateTime TimeStamp;
        public LocationInfo LocationInfo;
        public string UserName;
        public string Identity;
        public string ExceptionString;
        public string Domain;
        public PropertiesDictionary Properties;
    }

    /// <summary>
    /// Builds the wrapper object for a given ILogger.
    /// </summary>
    public delegate ILoggerWrapper WrapperCreationHandler(ILogger logger);
}
