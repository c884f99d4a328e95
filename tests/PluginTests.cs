/*
 * Checks the plugin's entry point and its Serilog sink against the terminal program's API. Each
 * test installs a RecordingLog and a fake host into PluginContext, creates or disposes an
 * EntryPoint or logs through the sink, then compares the recorded calls with what it expects.
 */
using System;
using System.Collections.Generic;
using Plugin.Extensions;
using Resto.Front.Api;
using Serilog;
using Xunit;

// The tests share PluginContext and Serilog's static Log.Logger.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Plugin.Tests
{
    public class PluginTests
    {
        private const string StartLine = "Start project:\"iiko-sailplay\", version:\"10.6.2\", env:\"dev\"";

        private readonly RecordingLog log = new RecordingLog();
        private readonly HostOperations host = new HostOperations();

        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with an empty log and no
        /// terminal failure.
        /// </summary>
        public PluginTests()
        {
            PluginContext.Log = log;
            PluginContext.Operations = host;
        }

        [Fact]
        public void LoadWritesStartLine()
        {
            using (new EntryPoint())
            {
                // The start line is expected at Warn level, with no exception.
                Assert.Contains(("Warn", StartLine, null), log.Calls);
            }
        }

        [Fact]
        public void LoadFailureGoesToTerminalLogAndPluginStillLoads()
        {
            var failure = new InvalidOperationException("no host terminal");
            // Makes GetHostTerminal throw, so loading takes its failure path.
            host.TerminalFailure = failure;

            using (new EntryPoint())
            {
                // The exception reaches the terminal log under its own message and no start line
                // is written, yet the constructor does not throw.
                Assert.Contains(("Error", failure.Message, failure), log.Calls);
                Assert.DoesNotContain(log.Calls, call => call.Message == StartLine);
            }
        }

        [Fact]
        public void DisposeWritesPluginStoppedLast()
        {
            new EntryPoint().Dispose();

            // Only the last call is checked, so other lines written while stopping don't matter.
            Assert.Equal(("Info", "Plugin stopped.", null), log.Calls[log.Calls.Count - 1]);
        }

        [Fact]
        public void IikoSinkMapsLevelsOntoTerminalLog()
        {
            var exception = new Exception("boom");
            // MinimumLevel.Verbose lets events of every level reach the sink.
            using (var logger = new LoggerConfiguration().MinimumLevel.Verbose().WriteTo.IikoSink().CreateLogger())
            {
                logger.Error(exception, "error {N}", 1);
                logger.Error("error {N}", 2);
                logger.Information("info");
                logger.Warning("warning");
                logger.Debug("debug");
                logger.Verbose("verbose");
                logger.Fatal("fatal");
            }

            // Error goes to Error, keeping any exception, and Information goes to Info. Every
            // other level, Fatal included, goes to Warn. Messages arrive rendered, so {N} becomes
            // its number.
            Assert.Equal(new List<(string, string, Exception)>
            {
                ("Error", "error 1", exception),
                ("Error", "error 2", null),
                ("Info", "info", null),
                ("Warn", "warning", null),
                ("Warn", "debug", null),
                ("Warn", "verbose", null),
                ("Warn", "fatal", null)
            }, log.Calls);
        }

        private sealed class RecordingLog : ILog
        {
            public List<(string Level, string Message, Exception Exception)> Calls { get; } = new List<(string, string, Exception)>();

            public void Info(string message) => Calls.Add(("Info", message, null));

            public void Warn(string message) => Calls.Add(("Warn", message, null));

            public void Error(string message) => Calls.Add(("Error", message, null));

            public void Error(string message, Exception exception) => Calls.Add(("Error", message, exception));
        }

        private sealed class HostOperations : IOperationService
        {
            public Exception TerminalFailure { get; set; }

            /// <summary>
            /// The throw expression lets one member either return a terminal or fail.
            /// </summary>
            public Terminal GetHostTerminal() => TerminalFailure == null ? new Terminal { Name = "Till 1" } : throw TerminalFailure;

            public Restaurant GetHostRestaurant() => new Restaurant { Name = "Harbour Cafe", DepartmentCode = "HC-01" };
        }
    }
}
