/*
 * Host-loaded plugin entry that configures Serilog, initializes the view session and starts the
 * inner plugin, passing it the subscriptions stack that Dispose later empties. Dispose reverses
 * the start: it stops the inner plugin, pops and disposes the subscriptions, shuts the view
 * session down and flushes the logger. A startup exception is caught and written to the host log,
 * so a failed start leaves the plugin loaded but only partly initialized.
 */
namespace Plugin
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using Awesome.Iiko.ViewSession;
    using Plugin.Extensions;
    using Resto.Front.Api;
    using Resto.Front.Api.Attributes;
    using Serilog;
    using Serilog.Sinks.Http;


    #region Public Classes

    [PluginLicenseModuleId(Consts.PluginLicenseModuleId)]
    public sealed class EntryPoint : IFrontPlugin, IDisposable
    {
        /// <summary>
        /// Popped on Dispose, so the last disposable pushed is the first torn down.
        /// </summary>
        private readonly Stack<IDisposable> subscriptions;

        #region Public Constructors

        public EntryPoint()
        {
            this.subscriptions = new Stack<IDisposable>();

            try
            {
                // The logger is built first so the Log.Warning below reaches the configured sinks.
                this.InitializeComponents();

                ViewSession.Initialize();
                SailPlayPlugin.Plugin.Run(
                    this.subscriptions,
                    Consts.ProjectName,
                    Consts.ReleaseType,
                    Consts.ReleaseVersion);

                Log.Warning(
                    "Start project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}",
                    Consts.ProjectName,
                    Consts.ReleaseVersion,
                    Consts.ReleaseType);
            }
            catch (Exception exception)
            {
                // The host log is used here because the Serilog logger may be the part that failed
                // to build.
                PluginContext.Log.Error(exception.Message, exception);
            }
        }

        #endregion

        /// <inheritdoc />
        public void Dispose()
        {
            try
            {
                // COM objects that are no longer valid at shutdown are ignored; other errors are
                // logged and teardown continues.
                SailPlayPlugin.Plugin.Stop();
            }
            catch (InvalidComObjectException)
            {
                // ignored
            }
            catch (Exception exception)
            {
                PluginContext.Log.Error(exception.Message, exception);
            }

            // Each Dispose has its own try block, so one failing subscription does not stop the
            // rest from being disposed.
            while (this.subscriptions.Any())
            {
                try
                {
                    this.subscriptions.Pop().Dispose();
                }
                catch (InvalidComObjectException)
                {
                    // ignored
                }
                catch (Exception exception)
                {
                    PluginContext.Log.Error(exception.Message, exception);
                }
            }

            try
            {
                ViewSession.Shutdown();
            }
            catch (Exception exception)
            {
                PluginContext.Log.Error(exception.Message, exception);
            }

            // Flushes buffered events to the sinks; it must run after every step above that may
            // still log.
            Log.CloseAndFlush();
            PluginContext.Log.Info("Plugin stopped.");
        }

        private void InitializeComponents()
        {
            InitializeLogger();
            SailPlayPlugin.PluginContext.Initialize();
        }

        private static void InitializeLogger()
        {
            // Events go to three sinks (HTTP endpoint, Sentry and the host log through IikoSink),
            // each carrying the four enrichment properties.
            Log.Logger = new LoggerConfiguration()
                .Enrich.WithProperty(
                    "ProjectName",
                    Consts.ProjectName)
                .Enrich.WithProperty(
                    "SourceName",
                    Consts.SourceName)
                .Enrich.WithProperty(
                    "ReleaseVersion",
                    Consts.ReleaseVersion)
                .Enrich.WithProperty(
                    "ReleaseType",
                    Consts.ReleaseType)
                .WriteTo.Http(
                    Consts.ElkUrl,
                    null)
                .WriteTo.Sentry(item =>
                {
                    item.Dsn = Consts.SentryDsn;
                    item.SendDefaultPii = true;
                    item.StackTraceMode = Sentry.StackTraceMode.Enhanced;
                    item.MaxBreadcrumbs = 100;
                    item.Environment = Consts.ReleaseType;
                    item.Release = Consts.ReleaseVersion;
                    item.MinimumBreadcrumbLevel = Serilog.Events.LogEventLevel.Information;
                    // Information and above become breadcrumbs, but only Warning and above are
                    // sent as Sentry events, so the startup Log.Warning is itself sent.
                    item.MinimumEventLevel = Serilog.Events.LogEventLevel.Warning;
                    item.DefaultTags.Add("ProjectName", Consts.ProjectName);
                    item.DefaultTags.Add("SourceName", Consts.SourceName);
                    item.DefaultTags.Add("ReleaseVersion", Consts.ReleaseVersion);
                    item.DefaultTags.Add("ReleaseType", Consts.ReleaseType);
                    AddIikoTags(item);
                })
                .WriteTo.IikoSink()
                .CreateLogger();
        }

        private static void AddIikoTags(
            Sentry.Serilog.SentrySerilogOptions item)
        {
            // Reads host terminal and restaurant while the logger is being configured; a throw
            // here aborts the whole constructor try block before the plugin starts.
            var terminal = PluginContext.Operations.GetHostTerminal();
            item.DefaultTags.Add("TerminalId", terminal.Id.ToString());
            item.DefaultTags.Add("TerminalName", terminal.Name);
            var restaurant = PluginContext.Operations.GetHostRestaurant();
            item.DefaultTags.Add("RestaurantName", restaurant.Name);
            item.DefaultTags.Add("DepartmentCode", restaurant.DepartmentCode);
        }
    }

    #endregion
}
