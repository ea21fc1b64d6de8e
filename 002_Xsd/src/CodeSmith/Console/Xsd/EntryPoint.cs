/*
 * Compiles an XSD schema into an assembly from the command line. Arguments are parsed into a
 * SchemaArguments object, which XsdHelper then uses to build the assembly, and the outcome is
 * printed. The exit code tells callers what happened: 0 on success, 1 when the arguments fail to
 * parse (usage help is printed), and 2 when compilation reports errors or any exception is thrown.
 */
using System;

using CodeSmith.Engine;
using CodeSmith.Engine.CommandLine;

namespace CodeSmith.Console.Xsd
{
    public class EntryPoint
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        private static int Main(string[] args)
        {
            Feedback.MonitorUnhandledExceptions("Xsd Console", false);
            OutputHeader();

            try
            {
                SchemaArguments arguments = new SchemaArguments();

                // A false result stops here with exit code 1, so no compile is ever attempted with
                // incomplete arguments.
                if (!Parser.ParseArguments(args, arguments))
                {
                    OutputUsageHelp();
                    return 1;
                }

                System.CodeDom.Compiler.CompilerResults results = XsdHelper.CompileAssemblyFromSchema(arguments);
                // Any entry in Errors counts as failure, so compiler warnings listed in the
                // collection also yield exit code 2.
                if (results.Errors.Count > 0)
                {
                    System.Console.WriteLine("Errors building {0} into {1}", arguments.Schema, results.PathToAssembly);
                    foreach (System.CodeDom.Compiler.CompilerError error in results.Errors)
                    {
                        System.Console.WriteLine("  {0}", error.ToString());
                        System.Console.WriteLine();
                    }
                    return 2;
                }

                System.Console.WriteLine("Schema {0} built into {1} successfully.", arguments.Schema, results.PathToAssembly);
                return 0;
            }
            catch (Exception ex)
            {
                // Exceptions from parsing or compiling land here, and only the message is printed,
                // without a stack trace.
                System.Console.WriteLine("Errors building assembly");
                System.Console.WriteLine("  {0}", ex.Message);
                return 2;
            }
        }

        /// <summary>
        /// Outputs the header for the console application.
        /// </summary>
        private static void OutputHeader()
        {
            System.Console.WriteLine("Forgeworks Schema Console v" + ThisAssembly.AssemblyInformationalVersion + "\r\n" + ThisAssembly.AssemblyCopyright + "\r\n");
        }

        /// <summary>
        /// Outputs the usage instructions for the console application.
        /// </summary>
        private static void OutputUsageHelp()
        {
            System.Console.WriteLine(@"csxsd.exe <schema>.xsd /o:<directory> /a:<assembly> /n:<namespace> /l:<language>");
            System.Console.WriteLine("     - OPTIONS -");
            System.Console.WriteLine();
            // The option list is built from SchemaArguments itself, so it follows that type's
            // members rather than the fixed summary line above.
            System.Console.WriteLine(Parser.ArgumentsUsage(typeof(SchemaArguments)));
        }
    }
}
