/*
 * Plugins attach to a logger repository and shut down on request; IPluginFactory creates them.
 */
using log4net.Repository;

namespace log4net.Plugin
{
    public interface IPlugin
    {
        string Name
        {
            get;
        }

        void Attach(ILoggerRepository repository);

        void Shutdown();
    }

    public interface IPluginFactory
    {
        IPlugin CreatePlugin();
    }
}
