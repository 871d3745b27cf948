// Replacement for Serilog.Sinks.Http, which no registry serves: POSTs each batch that Serilog's batching
// hands it as one JSON array; Serilog reports a failed post to SelfLog.
namespace Serilog.Sinks.Http
{
    using System.Collections.Generic;
    using System.IO;
    using System.Net.Http;
    using System.Text;
    using System.Threading.Tasks;
    using Serilog.Core;
    using Serilog.Events;
    using Serilog.Formatting.Json;

    public class HttpSink : IBatchedLogEventSink
    {
        private readonly HttpClient client = new HttpClient();
        private readonly JsonFormatter formatter = new JsonFormatter();
        private readonly string requestUri;

        public HttpSink(string requestUri)
        {
            this.requestUri = requestUri;
        }

        public async Task EmitBatchAsync(IReadOnlyCollection<LogEvent> batch)
        {
            var json = new StringWriter();
            var delimiter = "[";
            foreach (var logEvent in batch)
            {
                json.Write(delimiter);
                this.formatter.Format(logEvent, json);
                delimiter = ",";
            }

            json.Write("]");
            var content = new StringContent(json.ToString(), Encoding.UTF8, "application/json");
            var response = await this.client.PostAsync(this.requestUri, content);
            response.EnsureSuccessStatusCode();
        }

        public Task OnEmptyBatchAsync()
        {
            return Task.CompletedTask;
        }
    }
}

namespace Serilog
{
    using Serilog.Configuration;
    using Serilog.Sinks.Http;

    public static class HttpSinkExtensions
    {
        public static LoggerConfiguration Http(
            this LoggerSinkConfiguration sinkConfiguration,
            string requestUri,
            long? queueLimitBytes)
        {
            // queueLimitBytes is ignored here, so the queue follows Serilog's default
            // BatchingOptions; Serilog.Sinks.Http uses it to cap the bytes of events held in
            // memory, and null there means no limit.
            return sinkConfiguration.Sink(new HttpSink(requestUri), new BatchingOptions());
        }
    }
}
