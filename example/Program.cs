using System;
using Resto.Front.Api;

namespace Example
{
    /// <summary>
    /// Does the terminal program's part: hands in its log and host details, loads the plugin,
    /// and disposes it on closing. Usage: Example terminal-name restaurant-name department-code
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            PluginContext.Log = new ConsoleLog();
            PluginContext.Operations = new HostOperations(args);

            var plugin = new Plugin.EntryPoint();
            Console.ReadLine();
            plugin.Dispose();
        }
    }

    internal sealed class ConsoleLog : ILog
    {
        public void Info(string message) => Console.WriteLine($"INFO {message}");

        public void Warn(string message) => Console.WriteLine($"WARN {message}");

        public void Error(string message) => Console.WriteLine($"ERROR {message}");

        public void Error(string message, Exception exception) => Console.WriteLine($"ERROR {message}{Environment.NewLine}{exception}");
    }

    internal sealed class HostOperations : IOperationService
    {
        private readonly string[] _args;
        private readonly Guid _terminalId = Guid.NewGuid();

        public HostOperations(string[] args)
        {
            _args = args;
        }

        // Read when the plugin asks, so a missing argument fails inside the plugin's own call.
        public Terminal GetHostTerminal() => new Terminal { Id = _terminalId, Name = _args[0] };

        public Restaurant GetHostRestaurant() => new Restaurant { Name = _args[1], DepartmentCode = _args[2] };
    }
}
