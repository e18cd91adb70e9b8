using System.Runtime.CompilerServices;

namespace GreenyMail.Tests
{
    internal static class LogConfiguration
    {
        /// <summary>
        /// Under Mono, System.Web's first use (HttpUtility, which the library calls) swaps the
        /// configuration system, and the log4net section of the add-in's .config is no longer found.
        /// The host starts the add-in, which configures log4net, before any mail is cleaned; the
        /// tests run in any order, so the same configuration is read before any test runs.
        /// </summary>
        [ModuleInitializer]
        internal static void Configure()
        {
            log4net.Config.XmlConfigurator.Configure();
        }
    }
}

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}
