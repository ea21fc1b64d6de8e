/*
 * Shows a database's commands as lazily loaded children: the constructor adds only a placeholder
 * child, and PopulateNodes replaces it with one CommandNode per command, sorted by a
 * PropertyComparer.
 */
using System;
using System.Windows.Forms;
using SchemaExplorer;

internal class DatabaseNode : LazyTreeNode
{
	private DatabaseSchema database;
	
	public DatabaseNode(DatabaseSchema database)
	{
		base.Text = StringDecoder.a("\u0019577;4>)");
		base.ImageIndex = 12;
		base.SelectedImageIndex = 12;
		this.database = database;
		this.AutoExpand = true;
		this.AddLoadingNode();
	}
	
	public DatabaseSchema Database
	{
		get
		{
			return database;
		}
	}
	
	public override void PopulateNodes()
	{
		// Clearing removes the placeholder child and any children from an earlier fill.
		base.Nodes.Clear();
		CommandSchemaCollection commands = new CommandSchemaCollection(this.Database.Commands);
		commands.Sort(new PropertyComparer(StringDecoder.a("\u001C/66\u0014;7?")));
		for (int i = 0; i < commands.Count; i++)
		{
			base.Nodes.Add(new CommandNode(commands[i]));
		}
	}
}
