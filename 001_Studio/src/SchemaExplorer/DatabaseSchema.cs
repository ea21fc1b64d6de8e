using Npgsql;

namespace SchemaExplorer
{
	/// <summary>
	/// A PostgreSQL database, reached through its connection string.
	/// </summary>
	public class DatabaseSchema
	{
		private string connectionString;

		public DatabaseSchema(string connectionString)
		{
			this.connectionString = connectionString;
		}

		/// <summary>
		/// The database's routines (functions and procedures) outside its system schemas, read on each call.
		/// </summary>
		public CommandSchemaCollection Commands
		{
			get
			{
				CommandSchemaCollection commands = new CommandSchemaCollection();
				using (NpgsqlConnection connection = new NpgsqlConnection(connectionString))
				using (NpgsqlCommand command = new NpgsqlCommand("SELECT routine_schema, routine_name FROM information_schema.routines WHERE routine_schema NOT IN ('pg_catalog', 'information_schema')", connection))
				{
					connection.Open();
					using (NpgsqlDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
						{
							commands.Add(new CommandSchema(reader.GetString(0), reader.GetString(1)));
						}
					}
				}
				return commands;
			}
		}
	}
}
