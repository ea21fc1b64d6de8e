/*
 * Turns an XML schema file into an assembly. The schema is read and compiled, each global
 * element's type mapping is exported as CodeDOM types into one namespace, and that compile unit is
 * compiled.
 */
using System.CodeDom;
using System.CodeDom.Compiler;
using System.IO;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace CodeSmith.Console.Xsd
{
    public static class XsdHelper
    {
        /// <summary>
        /// Generates the types of the schema's elements into the namespace and compiles them with
        /// the language's CodeDOM provider into &lt;directory&gt;/&lt;assembly&gt;.dll.
        /// </summary>
        public static CompilerResults CompileAssemblyFromSchema(SchemaArguments arguments)
        {
            XmlSchema schema;
            using (StreamReader reader = File.OpenText(arguments.Schema))
            {
                schema = XmlSchema.Read(reader, null);
            }
            XmlSchemas schemas = new XmlSchemas();
            schemas.Add(schema);
            schemas.Compile(null, true);

            CodeNamespace codeNamespace = new CodeNamespace(arguments.Namespace);
            XmlSchemaImporter importer = new XmlSchemaImporter(schemas);
            XmlCodeExporter exporter = new XmlCodeExporter(codeNamespace);
            // Only global elements get a mapping, and all exported types share the one namespace.
            foreach (XmlSchemaElement element in schema.Elements.Values)
            {
                exporter.ExportTypeMapping(importer.ImportTypeMapping(element.QualifiedName));
            }
            CodeCompileUnit unit = new CodeCompileUnit();
            unit.Namespaces.Add(codeNamespace);

            // Creates any missing directories and does nothing if they already exist.
            Directory.CreateDirectory(arguments.Directory);
            // References only System.dll and System.Xml.dll. For example, /o:out with /a:People
            // gives out/People.dll.
            CompilerParameters parameters = new CompilerParameters(new string[] { "System.dll", "System.Xml.dll" }, Path.Combine(arguments.Directory, arguments.Assembly + ".dll"));
            using (CodeDomProvider provider = CodeDomProvider.CreateProvider(arguments.Language))
            {
                // Compile errors come back in the results rather than being thrown, so the caller
                // must check them.
                return provider.CompileAssemblyFromDom(parameters, unit);
            }
        }
    }
}
