using System;
using System.Configuration;
using System.IO;
using System.Windows.Forms;
using ActiproSoftware.SyntaxEditor;
using CodeSmith.Studio;
using SchemaExplorer;

internal static class Program
{
	/// <summary>
	/// Opens the main window: the schema explorer on the database that the Database connection
	/// string names, and the template editor on the file that the first argument names.
	/// </summary>
	[STAThread]
	private static void Main(string[] args)
	{
		TreeView explorer = new TreeView();
		explorer.Dock = DockStyle.Left;
		explorer.Width = 300;
		explorer.BeforeExpand += delegate(object sender, TreeViewCancelEventArgs e)
		{
			LazyTreeNode node = e.Node as LazyTreeNode;
			if (node != null)
				node.EnsurePopulated();
		};
		DatabaseNode database = new DatabaseNode(new DatabaseSchema(ConfigurationManager.ConnectionStrings["Database"].ConnectionString));
		explorer.Nodes.Add(database);
		if (database.AutoExpand)
			database.Expand();

		SyntaxEditor editor = new SyntaxEditor();
		editor.Dock = DockStyle.Fill;
		editor.Document.Language = new TemplateSyntaxLanguage();
		if (args.Length > 0)
			editor.Text = File.ReadAllText(args[0]);

		Form window = new Form();
		window.Text = "Forgeworks Studio";
		window.Width = 900;
		window.Height = 600;
		window.Controls.Add(editor);
		window.Controls.Add(explorer);
		Application.Run(window);
	}
}
