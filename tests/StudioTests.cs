/*
 * Tests three parts of the Studio. The first is DatabaseNode's filling from a live PostgreSQL
 * database. The second is CacheEntry's round trip through DictionaryEntry. The third is the
 * outlining nodes that a Document finds when it is lexed and parsed with TemplateSyntaxLanguage.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ActiproSoftware.SyntaxEditor;
using CodeSmith.Studio;
using Npgsql;
using SchemaExplorer;
using Xunit;

public class DatabaseNodeTests
{
    // The database that the Studio's App.config names; .ci/run makes it.
    private const string ConnectionString = "Host=localhost;Database=forgeworks;Username=forgeworks;Password=forgeworks";

    [Fact]
    public void EnsurePopulatedListsTheCommandsSortedOnce()
    {
        // Creates two schemas and three routines out of name order, so the expected order has to
        // come from the node and not from creation. CREATE OR REPLACE and IF NOT EXISTS let the
        // test run again on the same database.
        using (NpgsqlConnection connection = new NpgsqlConnection(ConnectionString))
        {
            connection.Open();
            new NpgsqlCommand("CREATE SCHEMA IF NOT EXISTS test_b; CREATE SCHEMA IF NOT EXISTS test_a;"
                + " CREATE OR REPLACE FUNCTION test_b.f() RETURNS int LANGUAGE sql AS 'SELECT 1';"
                + " CREATE OR REPLACE PROCEDURE test_a.g() LANGUAGE sql AS 'SELECT 1';"
                + " CREATE OR REPLACE FUNCTION test_a.f() RETURNS int LANGUAGE sql AS 'SELECT 1';", connection).ExecuteNonQuery();
        }
        DatabaseNode node = new DatabaseNode(new DatabaseSchema(ConnectionString));
        // The child present before populating is expected to be gone afterwards.
        string dummy = node.Nodes[0].Text;

        // Called twice. The expected names hold each routine once, so a second call must not add
        // the commands again.
        node.EnsurePopulated();
        node.EnsurePopulated();

        string[] names = node.Nodes.Cast<TreeNode>().Select(child => child.Text).ToArray();
        Assert.DoesNotContain(dummy, names);
        // Only test_ names are compared, since the database may hold other routines.
        Assert.Equal(new[] { "test_a.f", "test_a.g", "test_b.f" }, names.Where(name => name.StartsWith("test_")));
    }
}

public class CacheEntryTests
{
    [Fact]
    public void ConvertsToAndFromDictionaryEntry()
    {
        EntryValue value = new EntryValue();
        // The round trip must keep the key equal and the value as the very same instance.
        DictionaryEntry entry = CacheEntry.ToDictionaryEntry(CacheEntry.FromDictionaryEntry(new DictionaryEntry("key", value)));
        Assert.Equal("key", entry.Key);
        Assert.Same(value, entry.Value);
    }

    [Fact]
    public void NullsPassThroughAndOtherTypesThrow()
    {
        // A default DictionaryEntry has a null key and value, and both are expected to survive the
        // round trip. A key that is not a string, or a value that is not an EntryValue, is
        // expected to throw InvalidCastException.
        CacheEntry empty = CacheEntry.FromDictionaryEntry(new DictionaryEntry());
        Assert.Null(empty.Key);
        Assert.Null(empty.Value);
        DictionaryEntry entry = CacheEntry.ToDictionaryEntry(empty);
        Assert.Null(entry.Key);
        Assert.Null(entry.Value);
        Assert.Throws<InvalidCastException>(() => CacheEntry.FromDictionaryEntry(new DictionaryEntry(1, null)));
        Assert.Throws<InvalidCastException>(() => CacheEntry.FromDictionaryEntry(new DictionaryEntry("key", "value")));
    }
}

public class TemplateSyntaxLanguageTests
{
    /// <summary>
    /// Language is set before Text because setting Text is what lexes and parses the document.
    /// </summary>
    private static Document Open(string text)
    {
        Document document = new Document();
        document.Language = new TemplateSyntaxLanguage();
        document.Text = text;
        return document;
    }

    [Fact]
    public void OutlinesTheMultiLineTemplateConstructs()
    {
        // template.txt is read from the test's output directory. Lines in the assertion count from
        // 0, since OffsetToPosition gives the index of the last line that starts at or before an
        // offset.
        Document document = Open(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "template.txt")));

        // Lines from-to: the directives, the comment, the script block, the long code block.
        Assert.Equal(new[] { "0-2 ...", "3-4 ...", "5-10 ...", "11-13 ..." }, document.OutliningNodes.Select(node =>
            document.OffsetToPosition(node.StartOffset).Line + "-" + document.OffsetToPosition(node.EndOffset).Line + " " + node.CollapsedText));
    }

    /// <summary>
    /// "Text\n" is 5 characters long, so offset 5 is where the first &lt;%@ begins. Both directives
    /// must form a single node that starts there.
    /// </summary>
    [Fact]
    public void ADirectiveRunBelowTheFirstLineStartsAtItsOwnLine()
    {
        // The trailing blank line makes the run's walk read past the last token.
        Assert.Equal(5, Assert.Single(Open("Text\n<%@ A %>\n<%@ B %>\n").OutliningNodes).StartOffset);
    }
}
