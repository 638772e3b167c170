// Stand-in for SQLiteDB, the connection class of the SQLite plug-in the Unity project used (whose
// code the project does not hold): one open database file at a time, over Microsoft.Data.Sqlite.
using System;
using Microsoft.Data.Sqlite;

public class SQLiteDB
{
	private SqliteConnection connection;

	/// <summary>The open connection, or null when the database is closed.</summary>
	internal SqliteConnection Connection
	{
		get { return connection; }
	}

	/// <summary>
	/// Opens the database file at path, creating an empty one when it does not exist (as
	/// sqlite3_open does). Opening again closes the connection held before. A failure throws
	/// SqliteException.
	/// </summary>
	public void Open(string path)
	{
		if (string.IsNullOrEmpty(path))
		{
			throw new ArgumentException("SQLiteDB.Open needs the path of a database file.", "path");
		}
		Close();
		SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder();
		builder.DataSource = path;
		builder.Mode = SqliteOpenMode.ReadWriteCreate;
		// Without pooling, Close really releases the file, so it can be replaced or deleted
		// (the first run copies the bundled database over it).
		builder.Pooling = false;
		SqliteConnection opened = new SqliteConnection(builder.ToString());
		try
		{
			opened.Open();
		}
		catch
		{
			opened.Dispose();
			throw;
		}
		connection = opened;
	}

	/// <summary>
	/// Closes the database. Queries not yet released are finished with it. Closing a closed
	/// database does nothing.
	/// </summary>
	public void Close()
	{
		if (connection == null)
		{
			return;
		}
		SqliteConnection closing = connection;
		connection = null;
		closing.Dispose();
	}
}
