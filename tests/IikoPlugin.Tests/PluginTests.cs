/*
 * Tests the plug-in's entry point and the IikoSink logger extension against a fake host. The
 * constructor puts a recording log and a fake terminal and restaurant into the static
 * PluginContext. xUnit builds a new class instance for each test, so each test starts with no
 * recorded lines and the failure flag off. The recorded lines keep the level prefix, so tests can
 * check the start line, the final stop line, a start failure and which host log method each
 * Serilog level reaches.
 */
namespace Plugin.Tests
{
    using System;
    using System.Collections.Generic;
    using Plugin.Extensions;
    using Resto.Front.Api;
    using Serilog;
    using Serilog.Events;
    using Xunit;

    public class PluginTests
    {
        private readonly RecordingLog log = new RecordingLog();
        private readonly HostOperations host = new HostOperations();

        public PluginTests()
        {
            PluginContext.Log = this.log;
            PluginContext.Operations = this.host;
        }

        [Fact]
        public void StartWritesStartLineAtWarn()
        {
            using (new EntryPoint())
            {
                Assert.Contains(
                    "Warn: Start project:\"iiko-sailplay\", version:\"9.4.14\", env:\"dev\"",
                    this.log.Lines);
                Assert.DoesNotContain(this.log.Lines, line => line.StartsWith("Error"));
            }
        }

        [Fact]
        public void StopWritesPluginStoppedLast()
        {
            new EntryPoint().Dispose();

            Assert.Equal("Info: Plugin stopped.", this.log.Lines[this.log.Lines.Count - 1]);
        }

        [Fact]
        public void StartFailureReachesHostLogWithException()
        {
            // Set before construction, because the entry point asks the host for the restaurant
            // while it starts.
            this.host.RestaurantFails = true;

            new EntryPoint();

            // Exactly one line: the failure stops the start before any start line is written, and
            // the logged text is the exception's message.
            Assert.Equal("Error: no restaurant", Assert.Single(this.log.Lines));
            Assert.Equal("no restaurant", this.log.Exception.Message);
        }

        /// <summary>
        /// Error maps to Error, Information to Info and Fatal to Warn; only the Error level hands
        /// the exception on, so at Fatal it is dropped, as the last assertion checks.
        /// </summary>
        [Theory]
        [InlineData(LogEventLevel.Error, true, "Error: boom")]
        [InlineData(LogEventLevel.Error, false, "Error: boom")]
        [InlineData(LogEventLevel.Information, false, "Info: boom")]
        [InlineData(LogEventLevel.Fatal, true, "Warn: boom")]
        public void IikoSinkMapsLevels(LogEventLevel level, bool withException, string expected)
        {
            var exception = withException ? new InvalidOperationException() : null;
            using (var logger = new LoggerConfiguration().WriteTo.IikoSink().CreateLogger())
            {
                logger.Write(level, exception, "boom");
            }

            Assert.Equal(expected, Assert.Single(this.log.Lines));
            Assert.Same(level == LogEventLevel.Error ? exception : null, this.log.Exception);
        }

        private sealed class RecordingLog : ILog
        {
            public List<string> Lines { get; } = new List<string>();

            public Exception Exception { get; private set; }

            public void Info(string message) => this.Lines.Add("Info: " + message);

            public void Warn(string message) => this.Lines.Add("Warn: " + message);

            public void Error(string message) => this.Lines.Add("Error: " + message);

            /// <summary>
            /// Records the line through the one-argument overload and keeps only the latest
            /// exception, which the tests read.
            /// </summary>
            public void Error(string message, Exception exception)
            {
                this.Error(message);
                this.Exception = exception;
            }
        }

        private sealed class HostOperations : IOperationService, ITerminal, IRestaurant
        {
            public bool RestaurantFails { get; set; }

            public Guid Id { get; } = Guid.NewGuid();

            string ITerminal.Name => "Till1";

            string IRestaurant.Name => "Cafe";

            public string DepartmentCode => "D7";

            public ITerminal GetHostTerminal() => this;

            /// <summary>
            /// When RestaurantFails is set, this throws with the message the failure test expects;
            /// otherwise the same object serves as restaurant.
            /// </summary>
            public IRestaurant GetHostRestaurant() =>
                this.RestaurantFails ? throw new InvalidOperationException("no restaurant") : this;
        }
    }
}
