/*
 * Forwards each Serilog event to the host plugin log, rendering the message with the sink's format
 * provider.
 */
namespace Plugin.LogEventSinks
{
    using System;
    using Resto.Front.Api;
    using Serilog.Core;
    using Serilog.Events;


    #region Public Classes

    public class IikoSink : ILogEventSink
    {
        private readonly IFormatProvider _formatProvider;

        public IikoSink(IFormatProvider formatProvider)
        {
            _formatProvider = formatProvider;
        }

        #region Public Methods and Operators

        public void Emit(LogEvent logEvent)
        {
            var message = logEvent.RenderMessage(_formatProvider);
            // An Error event that carries an exception keeps the exception; a plain Error logs the
            // text only.
            if (logEvent.Level == LogEventLevel.Error && logEvent.Exception != null)
            {
                PluginContext.Log.Error(message, logEvent.Exception);
                return;
            }

            if (logEvent.Level == LogEventLevel.Error)
            {
                PluginContext.Log.Error(message);
                return;
            }

            if (logEvent.Level == LogEventLevel.Information)
            {
                PluginContext.Log.Info(message);
                return;
            }

            // Every other level (Verbose, Debug, Warning and Fatal) is written as a warning; a
            // Fatal event, for example, appears in the host log as Warn.
            PluginContext.Log.Warn(message);
        }

        #endregion
    }

    #endregion
}
