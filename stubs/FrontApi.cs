// Stand-in for the plugin API of the POS terminal program that loads this plugin. That program
// can't run here and no registry serves its API, so this holds only what the plugin uses. The
// host sets PluginContext.Log and PluginContext.Operations before it creates the plugin.
using System;

namespace Resto.Front.Api
{
    /// <summary>
    /// The host creates the plugin on load and disposes it on closing.
    /// </summary>
    public interface IFrontPlugin : IDisposable
    {
    }

    public static class PluginContext
    {
        public static ILog Log { get; set; }

        public static IOperationService Operations { get; set; }
    }

    /// <summary>
    /// The terminal's own log.
    /// </summary>
    public interface ILog
    {
        void Info(string message);

        void Warn(string message);

        void Error(string message);

        void Error(string message, Exception exception);
    }

    public interface IOperationService
    {
        Terminal GetHostTerminal();

        Restaurant GetHostRestaurant();
    }

    public sealed class Terminal
    {
        public Guid Id { get; set; }

        public string Name { get; set; }
    }

    public sealed class Restaurant
    {
        public string Name { get; set; }

        public string DepartmentCode { get; set; }
    }
}

namespace Resto.Front.Api.Attributes
{
    /// <summary>
    /// Names the licence module that the host checks before it loads the plugin.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId)
        {
            ModuleId = moduleId;
        }

        public int ModuleId { get; }
    }
}

namespace Resto.Front.Api.Attributes.JetBrains
{
    /// <summary>
    /// Annotation only: marks a value that is never null.
    /// </summary>
    public sealed class NotNullAttribute : Attribute
    {
    }
}
