/*
 * A tree node labelled with the command's schema.name, its FullName.
 */
using System.Windows.Forms;
using SchemaExplorer;

internal class CommandNode : TreeNode
{
	public CommandNode(CommandSchema command) : base(command.FullName)
	{
	}
}
