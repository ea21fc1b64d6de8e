using System;

namespace CodeSmith.Engine
{
    public static class Feedback
    {
        /// <summary>
        /// Reports, with the application's name, any exception that escapes to the AppDomain.
        /// </summary>
        /// <param name="applicationName">The name the report starts with.</param>
        /// <param name="showDialog">Whether a window should show the report; console programs pass false, and the report always goes to the console.</param>
        public static void MonitorUnhandledExceptions(string applicationName, bool showDialog)
        {
            AppDomain.CurrentDomain.UnhandledException += delegate(object sender, UnhandledExceptionEventArgs e)
            {
                System.Console.Error.WriteLine("{0}: unhandled exception", applicationName);
                System.Console.Error.WriteLine("  {0}", e.ExceptionObject);
            };
        }
    }
}
