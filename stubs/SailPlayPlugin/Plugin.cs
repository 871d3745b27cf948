// Stand-in for the SailPlay loyalty core, which this source doesn't hold.
namespace SailPlayPlugin
{
    using System;
    using System.Collections.Generic;
    using Serilog;

    public static class Plugin
    {
        public static void Run(
            Stack<IDisposable> subscriptions,
            string projectName,
            string releaseType,
            string releaseVersion)
        {
            Log.Information(
                "SailPlay core runs for {ProjectName} {ReleaseVersion} ({ReleaseType})",
                projectName,
                releaseVersion,
                releaseType);
        }

        public static void Stop()
        {
            Log.Information("SailPlay core stops");
        }
    }

    public static class PluginContext
    {
        public static void Initialize()
        {
        }
    }
}
