/*
 * Tests csxsd end to end by invoking its assembly's entry point with console output captured. The
 * cases are a valid schema built into a loadable assembly, arguments that do not fit, and a schema
 * whose element refers to an undeclared type.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

public class XsdTests
{
    private const string People = "<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema'>"
        + "<xs:element name='Person'><xs:complexType><xs:sequence><xs:element name='Name' type='xs:string'/></xs:sequence></xs:complexType></xs:element>"
        + "<xs:element name='Address'><xs:complexType><xs:attribute name='City' type='xs:string'/></xs:complexType></xs:element></xs:schema>";

    /// <summary>
    /// xUnit makes a new instance for each test, so each test writes into its own fresh directory
    /// under the temp path.
    /// </summary>
    private readonly string directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

    // Runs csxsd's Main as the program does, with its console output captured.
    private int Run(out string output, params string[] args)
    {
        TextWriter console = Console.Out;
        StringWriter writer = new StringWriter();
        Console.SetOut(writer);
        try
        {
            // The args array is wrapped in an object[] so that it is passed as Main's single
            // string[] parameter. Main's return value is taken as the exit code.
            return (int)typeof(CodeSmith.Console.Xsd.EntryPoint).Assembly.EntryPoint.Invoke(null, new object[] { args });
        }
        finally
        {
            // Restored in finally so that a throwing Main does not leave the console redirected
            // for later tests.
            Console.SetOut(console);
            output = writer.ToString();
        }
    }

    private string WriteSchema(string text)
    {
        Directory.CreateDirectory(directory);
        string path = Path.Combine(directory, "schema.xsd");
        File.WriteAllText(path, text);
        return path;
    }

    [Fact]
    public void BuildsTheSchemasTypesIntoTheAssembly()
    {
        string output;
        Assert.Equal(0, Run(out output, WriteSchema(People), "/o:" + directory, "/a:People", "/n:People.Model", "/l:C#"));
        Assert.Contains("built into " + Path.Combine(directory, "People.dll") + " successfully.", output);
        // Loaded from bytes rather than from the path, which leaves the file itself unlocked.
        Assembly assembly = Assembly.Load(File.ReadAllBytes(Path.Combine(directory, "People.dll")));
        Assert.NotNull(assembly.GetType("People.Model.Person"));
        Assert.NotNull(assembly.GetType("People.Model.Address"));
    }

    /// <summary>
    /// Each case expects exit code 1 and the usage. In the third case /o has no colon, so Parser
    /// sets Directory to null and reports it missing. The usage pads "/n:&lt;namespace&gt;" (14
    /// characters) to 16 and adds a space, which gives three spaces before its description.
    /// </summary>
    [Theory]
    [InlineData("Missing argument: <schema>", new string[0])]
    [InlineData("Unknown argument: /x:1", new[] { "a.xsd", "/x:1" })]
    [InlineData("Missing argument: /o:<directory>", new[] { "a.xsd", "/o", "/a:A", "/n:N", "/l:C#" })]
    public void ArgumentsThatDoNotFitShowTheUsage(string reason, string[] args)
    {
        string output;
        Assert.Equal(1, Run(out output, args));
        Assert.Contains(reason, output);
        Assert.Contains("/n:<namespace>   The namespace of the schema's types.", output);
    }

    /// <summary>
    /// A schema whose element uses the undeclared type 'Missing' is expected to give exit code 2
    /// and to report the schema error.
    /// </summary>
    [Fact]
    public void AnInvalidSchemaReportsItsErrors()
    {
        string output;
        string schema = WriteSchema("<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema'><xs:element name='A' type='Missing'/></xs:schema>");
        Assert.Equal(2, Run(out output, schema, "/o:" + directory, "/a:A", "/n:N", "/l:C#"));
        Assert.Contains("Errors building", output);
        Assert.Contains("'Missing' is not declared", output);
    }
}
