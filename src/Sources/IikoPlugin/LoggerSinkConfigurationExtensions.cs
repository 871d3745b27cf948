/*
 * Adds WriteTo.IikoSink(), which registers IikoSink with a Verbose minimum so the sink itself does
 * no level filtering and maps levels to the host log.
 */
namespace Plugin.Extensions
{
    using System;

    using global::Serilog;
    using global::Serilog.Configuration;
    using global::Serilog.Core;
    using global::Serilog.Events;


    public static class LoggerSinkConfigurationExtensions
    {
        public static LoggerConfiguration IikoSink(
            this LoggerSinkConfiguration loggerConfiguration,
            IFormatProvider formatProvider = null)
        {
            return loggerConfiguration.Sink(
                new LogEventSinks.IikoSink(formatProvider),
                LogEventLevel.Verbose,
                null);
        }
    }
}
