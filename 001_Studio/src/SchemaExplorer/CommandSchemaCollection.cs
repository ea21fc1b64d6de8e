/*
 * A list of commands, either empty or copied from a given sequence.
 */
using System.Collections.Generic;

namespace SchemaExplorer
{
	public class CommandSchemaCollection : List<CommandSchema>
	{
		public CommandSchemaCollection()
		{
		}

		public CommandSchemaCollection(IEnumerable<CommandSchema> commands) : base(commands)
		{
		}
	}
}
