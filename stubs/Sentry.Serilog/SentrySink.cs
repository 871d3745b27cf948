// Replacement for Sentry.Serilog, which no registry serves: hands Serilog events on to the Sentry SDK.
namespace Sentry.Serilog
{
    using System;
    using global::Serilog.Core;
    using global::Serilog.Events;

    public class SentrySerilogOptions : SentryOptions
    {
        /// <summary>
        /// Left unset, both levels here are Verbose, so every event is captured as a Sentry event;
        /// Sentry.Serilog defaults them to Information for breadcrumbs and Error for events.
        /// </summary>
        public LogEventLevel MinimumBreadcrumbLevel { get; set; }

        public LogEventLevel MinimumEventLevel { get; set; }
    }

    public class SentrySink : ILogEventSink, IDisposable
    {
        private readonly SentrySerilogOptions options;
        private readonly IDisposable sdk;

        public SentrySink(SentrySerilogOptions options)
        {
            this.options = options;
            this.sdk = SentrySdk.Init(options);
        }

        public void Emit(LogEvent logEvent)
        {
            // Serilog's Debug is 1, Sentry's is 0 (-1 for breadcrumbs); the rest follow in the same order.
            var level = Math.Max((int)logEvent.Level - 1, 0);
            if (logEvent.Level >= this.options.MinimumEventLevel)
            {
                SentrySdk.CaptureEvent(new SentryEvent(logEvent.Exception)
                {
                    Message = logEvent.RenderMessage(),
                    Level = (SentryLevel)level,
                });
            }
            else if (logEvent.Level >= this.options.MinimumBreadcrumbLevel)
            {
                SentrySdk.AddBreadcrumb(logEvent.RenderMessage(), level: (BreadcrumbLevel)(level - 1));
            }
        }

        public void Dispose()
        {
            this.sdk.Dispose();
        }
    }
}

namespace Serilog
{
    using System;
    using Serilog.Configuration;
    using global::Sentry.Serilog;

    public static class SentrySinkExtensions
    {
        public static LoggerConfiguration Sentry(
            this LoggerSinkConfiguration sinkConfiguration,
            Action<SentrySerilogOptions> configure)
        {
            var options = new SentrySerilogOptions();
            configure(options);
            return sinkConfiguration.Sink(new SentrySink(options));
        }
    }
}
