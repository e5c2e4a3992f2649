// Stand-in for the Access OLE DB provider, which does not exist here: the System.Data.OleDb
// classes, with only the members that QCPartDatabase calls, handing the work to Mono.Data.Sqlite.
// The file named by the connection string's Data Source is an SQLite database. It is compiled into
// the program only when not building on Windows, and takes precedence over the framework's classes.
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public class OleDbConnection
    {
        internal readonly SqliteConnection Connection;

        public OleDbConnection(string ConnectionString)
        {
            DbConnectionStringBuilder Given = new DbConnectionStringBuilder();
            Given.ConnectionString = ConnectionString;

            // A backslash counts as a separator, and a missing file fails to open, as in Access.
            DbConnectionStringBuilder Sqlite = new DbConnectionStringBuilder();
            Sqlite["Data Source"] = ((string)Given["Data Source"]).Replace('\\', Path.DirectorySeparatorChar);
            Sqlite["FailIfMissing"] = "True";
            Connection = new SqliteConnection(Sqlite.ConnectionString);
        }

        public void Open()
        {
            Connection.Open();
        }

        public void Close()
        {
            Connection.Close();
        }
    }

    public class OleDbCommand
    {
        internal readonly SqliteCommand Command;

        public OleDbCommand(string CommandText, OleDbConnection Connection)
        {
            Command = new SqliteCommand(CommandText, Connection.Connection);
        }

        public SqliteParameterCollection Parameters
        {
            get { return Command.Parameters; }
        }
    }

    public class OleDbDataAdapter
    {
        readonly SqliteDataAdapter Adapter;
        OleDbCommand Insert;
        OleDbCommand Change;
        OleDbCommand Remove;

        public OleDbDataAdapter(string SelectCommandText, OleDbConnection Connection)
        {
            Adapter = new SqliteDataAdapter(SelectCommandText, Connection.Connection);
        }

        public OleDbCommand InsertCommand
        {
            get { return Insert; }
            set { Insert = value; Adapter.InsertCommand = value.Command; }
        }

        public OleDbCommand UpdateCommand
        {
            get { return Change; }
            set { Change = value; Adapter.UpdateCommand = value.Command; }
        }

        public OleDbCommand DeleteCommand
        {
            get { return Remove; }
            set { Remove = value; Adapter.DeleteCommand = value.Command; }
        }

        public int Fill(DataSet DataSet, string SrcTable)
        {
            return Adapter.Fill(DataSet, SrcTable);
        }

        public int Update(DataTable DataTable)
        {
            return Adapter.Update(DataTable);
        }
    }
}
