namespace SchemaExplorer
{
	/// <summary>
	/// A command of a database: one of its routines.
	/// </summary>
	public class CommandSchema
	{
		private string schema;
		private string name;

		public CommandSchema(string schema, string name)
		{
			this.schema = schema;
			this.name = name;
		}

		public string Schema
		{
			get
			{
				return schema;
			}
		}

		public string Name
		{
			get
			{
				return name;
			}
		}

		public string FullName
		{
			get
			{
				return schema + "." + name;
			}
		}

		public override string ToString()
		{
			return FullName;
		}
	}
}
