/*
 * Entry point that the host creates and disposes. The constructor builds the global Serilog
 * logger, which writes to an HTTP endpoint, to Sentry and to the host's own log. It then starts
 * the view session and the plugin, handing the plugin a stack of disposable subscriptions. Startup
 * exceptions are logged to the host log and do not leave the constructor. Dispose tears down in
 * reverse: it stops the plugin, disposes subscriptions newest first, shuts the view session down,
 * then flushes the logger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Plugin.Extensions;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Resto.Front.Api.Attributes.JetBrains;
using Serilog;
using Serilog.Events;

namespace Plugin
{
    [PluginLicenseModuleId(Consts.PluginLicenseModuleId)]
    public sealed class EntryPoint : IFrontPlugin
    {
        /// <summary>
        /// Passed to the plugin's Run. Because it is a stack, Dispose releases entries in the
        /// reverse order they were pushed.
        /// </summary>
        [NotNull]
        private readonly Stack<IDisposable> subscriptions;
        
        public EntryPoint()
        {
            subscriptions = new Stack<IDisposable>();

            try
            {
                // The logger is set up first so that the view session and plugin startup below
                // already log through the configured sinks.
                InitializeComponents();
                
                Awesome.Iiko.ViewSession.ViewSession.Initialize();
                SailPlayPlugin.Plugin.Run(subscriptions, Consts.ProjectName, Consts.ReleaseType, Consts.ReleaseVersion);
                
                // At Warning level this start notice becomes a Sentry event, because Sentry's
                // minimum event level below is Warning.
                Log.Warning("Start project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}", Consts.ProjectName, Consts.ReleaseVersion, Consts.ReleaseType);
            }
            catch (Exception e)
            {
                // Goes to the host log directly, since the Serilog logger may not exist yet if
                // setup itself failed.
                PluginContext.Log.Error(e.Message, e);
            }
        }

        private void InitializeComponents()
        {
            InitializeLogger();

            SailPlayPlugin.PluginContext.Initialize();
        }

        private static void InitializeLogger()
        {
            Log.Logger = new LoggerConfiguration()
                .Enrich.WithProperty("ProjectName", Consts.ProjectName)
                .Enrich.WithProperty("SourceName", Consts.SourceName)
                .Enrich.WithProperty("ReleaseVersion",  Consts.ReleaseVersion)
                .Enrich.WithProperty("ReleaseType", Consts.ReleaseType)
                .WriteTo.Http(Consts.ElkUrl, queueLimitBytes: null)
                .WriteTo.Sentry(item =>
                {
                    item.Dsn = Consts.SentryDsn;
                    item.SendDefaultPii = true;
                    item.StackTraceMode = Sentry.StackTraceMode.Enhanced;
                    item.MaxBreadcrumbs = 100;
                    item.Environment = Consts.ReleaseType;
                    item.Release = Consts.ReleaseVersion;
                    item.MinimumBreadcrumbLevel = LogEventLevel.Information;
                    // Information and above is kept as breadcrumbs. Only Warning and above is sent
                    // as a Sentry event.
                    item.MinimumEventLevel = LogEventLevel.Warning;
                    item.DefaultTags.Add("ProjectName", Consts.ProjectName);
                    item.DefaultTags.Add("SourceName", Consts.SourceName);
                    item.DefaultTags.Add("ReleaseVersion",  Consts.ReleaseVersion);
                    item.DefaultTags.Add("ReleaseType", Consts.ReleaseType);
                    // Reads the host terminal and restaurant while the logger is being configured.
                    // A failure here ends startup through the constructor's catch.
                    AddIikoTags(item);
                })
                .WriteTo.IikoSink()
                .CreateLogger();
        }
        
        private static void AddIikoTags(Sentry.Serilog.SentrySerilogOptions item)
        {
            var host = PluginContext.Operations.GetHostTerminal();
            
            item.DefaultTags.Add("TerminalId", host.Id.ToString());
            item.DefaultTags.Add("TerminalName", host.Name);
            
            var restaurant = PluginContext.Operations.GetHostRestaurant();
            item.DefaultTags.Add("RestaurantName", restaurant.Name);
            item.DefaultTags.Add("DepartmentCode", restaurant.DepartmentCode);
        }

        public void Dispose()
        {
            try
            {
                // Each teardown step is caught separately. InvalidComObjectException from detached
                // COM wrappers is ignored silently, and other errors are logged.
                SailPlayPlugin.Plugin.Stop();
            }
            catch (InvalidComObjectException)
            {
                // skip this
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }

            while (subscriptions.Any())
            {
                try
                {
                    // Pop removes the entry before Dispose runs, so a throwing subscription cannot
                    // make the loop repeat. The remaining entries are still disposed.
                    subscriptions.Pop().Dispose();
                }
                catch (InvalidComObjectException)
                {
                    // skip this
                }
                catch (Exception e)
                {
                    PluginContext.Log.Error(e.Message, e);
                }
            }
            
            try
            {
                Awesome.Iiko.ViewSession.ViewSession.Shutdown();
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }
            
            // Flushes events still queued for the sinks. After this, Serilog logging is discarded,
            // so the final message uses the host log.
            Log.CloseAndFlush();

            PluginContext.Log.Info("Plugin stopped.");
        }
    }
}
