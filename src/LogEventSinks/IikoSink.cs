/*
 * Serilog sink that renders each event's message and passes it to the host plugin log. It maps
 * Serilog levels onto the host's Error, Info and Warn calls.
 */
using System;
using Resto.Front.Api;
using Serilog.Core;
using Serilog.Events;

namespace Plugin.LogEventSinks
{
    public class IikoSink : ILogEventSink
    {
        private readonly IFormatProvider _formatProvider;

        public IikoSink(IFormatProvider formatProvider)
        {
            _formatProvider = formatProvider;
        }

        public void Emit(LogEvent logEvent)
        {
            var message = logEvent.RenderMessage(_formatProvider);
            switch (logEvent.Level)
            {
                case LogEventLevel.Error when logEvent.Exception != null:
                    PluginContext.Log.Error(message, logEvent.Exception);
                    break;
                case LogEventLevel.Error:
                    PluginContext.Log.Error(message);
                    break;
                case LogEventLevel.Information:
                    PluginContext.Log.Info(message);
                    break;
                // Warning, Fatal and any lower level that passes the logger's minimum all end up
                // here as Warn. Only the message text is passed on.
                default:
                    PluginContext.Log.Warn(message);
                    break;
            }
        }
    }
}
