/*
 * Runs the plug-in as a console program: Main builds one object from the command-line arguments
 * and installs it in PluginContext as log and operation service. It then creates the plug-in's
 * entry point, waits for a line on standard input and disposes the plug-in. The same object
 * answers as terminal and restaurant and prints each log message with a level prefix.
 */
namespace FrontHost
{
    using System;
    using Resto.Front.Api;

    // Plays iikoFront's part: its log, terminal and restaurant, and loading and unloading the plug-in.
    public sealed class Program : ILog, IOperationService, ITerminal, IRestaurant
    {
        private readonly string[] args;

        private Program(string[] args)
        {
            this.args = args;
        }

        public Guid Id { get; } = Guid.NewGuid();

        /// <summary>
        /// The terminal name, restaurant name and department code are the first three arguments;
        /// reading one that was not given throws IndexOutOfRangeException.
        /// </summary>
        string ITerminal.Name => this.args[0];

        string IRestaurant.Name => this.args[1];

        public string DepartmentCode => this.args[2];

        public static void Main(string[] args)
        {
            var host = new Program(args);
            PluginContext.Log = host;
            PluginContext.Operations = host;

            var plugin = new Plugin.EntryPoint();
            Console.ReadLine();
            plugin.Dispose();
        }

        public void Info(string message) => Console.WriteLine("Info: " + message);

        public void Warn(string message) => Console.WriteLine("Warn: " + message);

        public void Error(string message) => Console.WriteLine("Error: " + message);

        public void Error(string message, Exception exception) => this.Error(message + Environment.NewLine + exception);

        public ITerminal GetHostTerminal() => this;

        public IRestaurant GetHostRestaurant() => this;
    }
}
