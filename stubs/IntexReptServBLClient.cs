// Stand-in for the client of the INTEX report service, the service that runs queries on the
// ERP's Oracle database and hands back a DataSet. The service can't be had here: this client runs
// the SQL text with its parameters (:name) on an SQLite database file, which stubs/INTEX.sql
// creates, and hands back the rows with numbers as decimal, as Oracle NUMBER comes back.
namespace ReflectionStudio.Core.Database
{
    using Microsoft.Data.Sqlite;
    using System;
    using System.Collections.Generic;
    using System.Data;

    public class IntexReptServBLClient
    {
        private string database;

        public IntexReptServBLClient(string database)
        {
            this.database = database;
        }

        public DataSet QueryData(string sql, Dictionary<string, object> parameters)
        {
            DataTable table = new DataTable();
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + database))
            using (SqliteCommand command = connection.CreateCommand())
            {
                connection.Open();
                command.CommandText = sql;
                foreach (KeyValuePair<string, object> parameter in parameters)
                {
                    command.Parameters.AddWithValue(":" + parameter.Key, parameter.Value ?? DBNull.Value);
                }
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        // A declared NUMBER column, or a computed one that gives numbers.
                        bool number = reader.GetDataTypeName(i) == "NUMBER" || reader.GetFieldType(i) != typeof(string);
                        table.Columns.Add(reader.GetName(i), number ? typeof(decimal) : typeof(string));
                    }
                    while (reader.Read())
                    {
                        object[] values = new object[reader.FieldCount];
                        reader.GetValues(values);
                        table.Rows.Add(values);
                    }
                }
            }
            DataSet set = new DataSet();
            set.Tables.Add(table);
            return set;
        }
    }
}
