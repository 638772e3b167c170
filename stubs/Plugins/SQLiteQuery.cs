// Stand-in for SQLiteQuery, the statement class of the SQLite plug-in the Unity project used (whose
// code the project does not hold): one SQL statement on an open SQLiteDB, stepped row by row, over
// Microsoft.Data.Sqlite.
using System;
using Microsoft.Data.Sqlite;

public class SQLiteQuery
{
	// SQLite's result code for a call made on a closed database.
	private const int SqliteMisuse = 21;

	private readonly SQLiteDB db;
	private readonly string sql;
	private SqliteCommand command;
	private SqliteDataReader reader;
	private bool started;
	private bool onRow;
	private bool released;

	/// <summary>
	/// Takes the statement to run on db. Nothing runs until the first Step, so errors in the SQL
	/// are thrown by Step.
	/// </summary>
	public SQLiteQuery(SQLiteDB db, string sql)
	{
		if (db == null)
		{
			throw new ArgumentNullException("db");
		}
		this.db = db;
		this.sql = sql;
	}

	/// <summary>
	/// The first call runs the statement. A statement that gives rows (a SELECT) is then on its
	/// first row, and each later call moves to the next; the result says whether there was one.
	/// Any other statement is carried out once, by the first call, and Step returns false. A
	/// failing statement, or one on a closed database, throws SqliteException.
	/// </summary>
	public bool Step()
	{
		if (released)
		{
			throw new InvalidOperationException("SQLiteQuery.Step after Release.");
		}
		onRow = false;
		try
		{
			if (!started)
			{
				started = true;
				SqliteConnection connection = db.Connection;
				if (connection == null)
				{
					throw new SqliteException("SQLiteQuery: the database is not open: " + sql, SqliteMisuse);
				}
				command = connection.CreateCommand();
				command.CommandText = sql;
				reader = command.ExecuteReader();
			}
			if (reader == null)
			{
				return false;
			}
			if (reader.Read())
			{
				onRow = true;
				return true;
			}
			// Done: disposing the reader carries out any statements that follow in the same text,
			// so their errors too come from Step.
			SqliteDataReader finished = reader;
			reader = null;
			finished.Dispose();
			return false;
		}
		catch
		{
			Finish();
			throw;
		}
	}

	/// <summary>
	/// The named column of the current row as an integer (a real is truncated, text is read as
	/// SQLite reads it); NULL gives 0. The name is matched without regard to case.
	/// </summary>
	public int GetInteger(string column)
	{
		int ordinal = Ordinal(column);
		if (reader.IsDBNull(ordinal))
		{
			return 0;
		}
		return unchecked((int)reader.GetInt64(ordinal));
	}

	/// <summary>
	/// The named column of the current row as text; NULL gives null. The name is matched without
	/// regard to case.
	/// </summary>
	public string GetString(string column)
	{
		int ordinal = Ordinal(column);
		if (reader.IsDBNull(ordinal))
		{
			return null;
		}
		return reader.GetString(ordinal);
	}

	/// <summary>
	/// Finishes the statement. Releasing twice, or after the database was closed, does nothing.
	/// </summary>
	public void Release()
	{
		released = true;
		onRow = false;
		Finish();
	}

	private int Ordinal(string column)
	{
		if (!onRow)
		{
			throw new InvalidOperationException("SQLiteQuery: no current row to read " + column + " from.");
		}
		for (int i = 0; i < reader.FieldCount; i++)
		{
			if (string.Equals(reader.GetName(i), column, StringComparison.OrdinalIgnoreCase))
			{
				return i;
			}
		}
		throw new IndexOutOfRangeException("SQLiteQuery: the result has no column " + column + ".");
	}

	// Like sqlite3_finalize, whose result nobody reads here: finishing never throws.
	private void Finish()
	{
		SqliteDataReader r = reader;
		SqliteCommand c = command;
		reader = null;
		command = null;
		try
		{
			if (r != null)
			{
				r.Dispose();
			}
		}
		catch (SqliteException)
		{
		}
		catch (InvalidOperationException)
		{
			// Also ObjectDisposedException: the database was closed first.
		}
		try
		{
			if (c != null)
			{
				c.Dispose();
			}
		}
		catch (SqliteException)
		{
		}
		catch (InvalidOperationException)
		{
		}
	}
}
