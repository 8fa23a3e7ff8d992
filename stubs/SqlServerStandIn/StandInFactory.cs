// Stand-in for SQL Server as reached through ADO.NET (System.Data.SqlClient): an ADO.NET provider,
// registered in a program's config under DbProviderFactories, that hands each statement to
// PostgreSQL through Npgsql after rewriting the T-SQL that PostgreSQL does not take (TSqlBatch.cs).
// It takes the SQL Server connection string (Server=host[,port];Database=;UID=;PWD=), answers
// FOR XML AUTO, ELEMENTS queries with the XML built from the rows, and reports the row counts of
// ExecuteNonQuery as SQL Server does.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Text;
using System.Xml;
using Npgsql;

namespace SqlServerStandIn
{
    /// <summary>
    /// The provider factory that DbProviderFactories hands out
    /// </summary>
    public sealed class StandInFactory : DbProviderFactory
    {
        /// <summary>The instance DbProviderFactories looks for</summary>
        public static readonly StandInFactory Instance = new StandInFactory();

        public override DbConnection CreateConnection()
        {
            return new StandInConnection();
        }
    }

    /// <summary>
    /// A connection to the PostgreSQL database named by a SQL Server connection string
    /// </summary>
    public sealed class StandInConnection : DbConnection
    {
        internal readonly NpgsqlConnection Inner = new NpgsqlConnection();
        private string connectionString = "";

        /// <summary>
        /// Server=host or host,port; Database; UID; PWD
        /// </summary>
        public override string ConnectionString
        {
            get { return connectionString; }
            set
            {
                DbConnectionStringBuilder given = new DbConnectionStringBuilder();
                given.ConnectionString = value;
                NpgsqlConnectionStringBuilder pg = new NpgsqlConnectionStringBuilder();
                string[] server = ((string)given["Server"]).Split(',');
                pg.Host = server[0].Trim();
                if (server.Length > 1)
                {
                    pg.Port = int.Parse(server[1].Trim(), CultureInfo.InvariantCulture);
                }
                pg.Database = (string)given["Database"];
                pg.Username = (string)given["UID"];
                pg.Password = (string)given["PWD"];
                Inner.ConnectionString = pg.ConnectionString;
                connectionString = value;
            }
        }

        public override string Database { get { return Inner.Database; } }

        public override string DataSource { get { return Inner.DataSource; } }

        public override string ServerVersion { get { return Inner.ServerVersion; } }

        public override ConnectionState State { get { return Inner.State; } }

        public override void Open()
        {
            Inner.Open();
        }

        public override void Close()
        {
            Inner.Close();
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException();
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            throw new NotSupportedException();
        }

        protected override DbCommand CreateDbCommand()
        {
            StandInCommand command = new StandInCommand();
            command.Connection = this;
            return command;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Inner.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// A T-SQL batch run on the connection's PostgreSQL database
    /// </summary>
    public sealed class StandInCommand : DbCommand
    {
        /// <summary>The column name SQL Server gives a FOR XML result</summary>
        private const string FOR_XML_COLUMN = "XML_F52E2B61-18A1-11d1-B105-00805F49916B";

        public override string CommandText { get; set; }

        public override int CommandTimeout { get; set; }

        public override CommandType CommandType { get; set; }

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource { get; set; }

        protected override DbConnection DbConnection { get; set; }

        protected override DbTransaction DbTransaction { get; set; }

        protected override DbParameterCollection DbParameterCollection
        {
            get { throw new NotSupportedException(); }
        }

        private NpgsqlConnection Inner
        {
            get { return ((StandInConnection)Connection).Inner; }
        }

        /// <summary>
        /// Runs the batch: BEGIN TRANSACTION and COMMIT TRANSACTION, IF (condition) BEGIN … END
        /// and the statements. Returns the rows that its INSERT, UPDATE and DELETE statements
        /// touched, or -1 when none of them ran.
        /// </summary>
        public override int ExecuteNonQuery()
        {
            int rows = -1;
            NpgsqlTransaction transaction = null;
            try
            {
                Run(TSqlBatch.Parse(CommandText), ref rows, ref transaction);
            }
            finally
            {
                // A transaction the batch left open goes back, as when SQL Server closes the
                // connection.
                if (transaction != null)
                {
                    transaction.Rollback();
                }
            }
            return rows;
        }

        private void Run(List<TSqlBatch.Node> nodes, ref int rows, ref NpgsqlTransaction transaction)
        {
            foreach (TSqlBatch.Node node in nodes)
            {
                if (node.Kind == TSqlBatch.NodeKind.BeginTransaction)
                {
                    transaction = Inner.BeginTransaction();
                }
                else if (node.Kind == TSqlBatch.NodeKind.CommitTransaction)
                {
                    transaction.Commit();
                    transaction = null;
                }
                else if (node.Kind == TSqlBatch.NodeKind.If)
                {
                    using (NpgsqlCommand condition = new NpgsqlCommand("SELECT " + TSqlBatch.Rewrite(node.Tokens), Inner, transaction))
                    {
                        if ((bool)condition.ExecuteScalar())
                        {
                            Run(node.Body, ref rows, ref transaction);
                        }
                    }
                }
                else
                {
                    using (NpgsqlCommand statement = new NpgsqlCommand(TSqlBatch.Rewrite(node.Tokens), Inner, transaction))
                    {
                        int touched = statement.ExecuteNonQuery();
                        if (node.Tokens[0].Is("INSERT") || node.Tokens[0].Is("UPDATE") || node.Tokens[0].Is("DELETE"))
                        {
                            rows = Math.Max(rows, 0) + touched;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs one SELECT. With FOR XML AUTO, ELEMENTS the result is one text column holding an
        /// element per row, named after the table, with an element per column that is not NULL,
        /// named as in the select list; no rows give no result row.
        /// </summary>
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            List<TSqlBatch.Node> nodes = TSqlBatch.Parse(CommandText);
            if (nodes.Count != 1 || nodes[0].Kind != TSqlBatch.NodeKind.Statement)
            {
                throw new NotSupportedException("A reader runs one statement: " + CommandText);
            }
            List<TSqlBatch.Token> tokens = nodes[0].Tokens;
            int forXml = TSqlBatch.FindForXml(tokens);
            if (forXml < 0)
            {
                return new NpgsqlCommand(TSqlBatch.Rewrite(tokens), Inner).ExecuteReader(behavior);
            }

            List<TSqlBatch.Token> query = tokens.GetRange(0, forXml);
            string table;
            List<string> columns = TSqlBatch.SelectNames(query, out table);
            StringBuilder xml = new StringBuilder();
            int count = 0;
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.OmitXmlDeclaration = true;
            settings.ConformanceLevel = ConformanceLevel.Fragment;
            using (NpgsqlCommand select = new NpgsqlCommand(TSqlBatch.Rewrite(query), Inner))
            using (NpgsqlDataReader reader = select.ExecuteReader())
            using (XmlWriter writer = XmlWriter.Create(xml, settings))
            {
                while (reader.Read())
                {
                    writer.WriteStartElement(table);
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        if (!reader.IsDBNull(i))
                        {
                            writer.WriteElementString(columns[i], Convert.ToString(reader.GetValue(i), CultureInfo.InvariantCulture));
                        }
                    }
                    writer.WriteEndElement();
                    count++;
                }
            }
            DataTable result = new DataTable();
            result.Columns.Add(FOR_XML_COLUMN, typeof(string));
            if (count > 0)
            {
                result.Rows.Add(xml.ToString());
            }
            return result.CreateDataReader();
        }

        public override object ExecuteScalar()
        {
            throw new NotSupportedException();
        }

        public override void Prepare()
        {
            throw new NotSupportedException();
        }

        public override void Cancel()
        {
            throw new NotSupportedException();
        }

        protected override DbParameter CreateDbParameter()
        {
            throw new NotSupportedException();
        }
    }
}
