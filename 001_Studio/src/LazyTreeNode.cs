/*
 * Base for tree nodes that fill their children on demand: EnsurePopulated calls the subclass's
 * PopulateNodes once, until IsPopulated is set back to false.
 */
using System.Windows.Forms;

internal abstract class LazyTreeNode : TreeNode
{
	private bool autoExpand = false;
	private bool isPopulated = false;
	
	public abstract void PopulateNodes();
	
	public bool AutoExpand
	{
		get
		{
			return autoExpand;
		}
		set
		{
			autoExpand = value;
		}
	}
	
	public bool IsPopulated
	{
		get
		{
			return isPopulated;
		}
		set
		{
			isPopulated = value;
		}
	}
	
	protected void AddLoadingNode()
	{
		base.Nodes.Add(new TreeNode(StringDecoder.a("\u001E/77#\u00145>?")));
	}
	
	public void EnsurePopulated()
	{
		if (!this.IsPopulated)
		{
			this.PopulateNodes();
			// The flag is set only after populating, so a PopulateNodes that throws is retried on
			// the next call.
			this.IsPopulated = true;
		}
	}
}
