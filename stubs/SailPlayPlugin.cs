// Stand-in for the plugin core that the entry point starts and stops. Its work is not part of
// this project: each call only writes a line, and Run pushes no subscription.
using System;
using System.Collections.Generic;
using Serilog;

namespace SailPlayPlugin
{
    public static class PluginContext
    {
        public static void Initialize()
        {
            Log.Information("Plugin core context initialized.");
        }
    }

    public static class Plugin
    {
        public static void Run(Stack<IDisposable> subscriptions, string projectName, string releaseType, string releaseVersion)
        {
            Log.Information("Plugin core started for {ProjectName}, {ReleaseType}, {ReleaseVersion}.", projectName, releaseType, releaseVersion);
        }

        public static void Stop()
        {
            Log.Information("Plugin core stopped.");
        }
    }
}
