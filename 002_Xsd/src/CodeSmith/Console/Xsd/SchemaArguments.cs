/*
 * Five string fields, all required by Parser. The usage names each field by its lowercased field
 * name, so Directory shows as /o:<directory>.
 */
using CodeSmith.Engine.CommandLine;

namespace CodeSmith.Console.Xsd
{
    /// <summary>
    /// The arguments of csxsd.exe, filled by Parser.ParseArguments.
    /// </summary>
    public class SchemaArguments
    {
        [Argument(null, "The XML schema file to build.")]
        public string Schema;

        [Argument("o", "The directory the assembly is written to.")]
        public string Directory;

        [Argument("a", "The assembly's name, without .dll.")]
        public string Assembly;

        [Argument("n", "The namespace of the schema's types.")]
        public string Namespace;

        /// <summary>
        /// Passed to CodeDomProvider.CreateProvider, so it must name a language that the provider
        /// knows.
        /// </summary>
        [Argument("l", "The language the types are compiled in, such as C# or VB.")]
        public string Language;
    }
}
