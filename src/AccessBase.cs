using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;

/// <summary>
/// An SQLite connection with helpers that hand each row to a reader function.
/// </summary>
public class AccessBase
{
	protected SqliteConnection db;

	/// <summary>
	/// A missing file is an error; it is never created empty.
	/// </summary>
	public Error Connect(string path)
	{
		try
		{
			db = new SqliteConnection("Data Source=" + path + ";FailIfMissing=True");
			db.Open();
			return null;
		}
		catch (Exception e)
		{
			db = null;
			return Error.Exception(e);
		}
	}

	public bool IsConnected()
	{
		return db != null;
	}

	public void OpenReader(string sql, Action<SqliteDataReader> read)
	{
		using (SqliteCommand cmd = db.CreateCommand())
		{
			cmd.CommandText = sql;
			using (SqliteDataReader reader = cmd.ExecuteReader())
			{
				read(reader);
			}
		}
	}

	/// <summary>
	/// Reads the first row; no row at all is a NotFound error.
	/// </summary>
	public Error GetSingle<T>(string sql, out T m, Func<SqliteDataReader, T> read)
	{
		m = default(T);
		if (!IsConnected())
		{
			return Error.NotConnected();
		}
		try
		{
			bool found = false;
			T result = default(T);
			OpenReader(sql, delegate(SqliteDataReader reader)
			{
				found = reader.Read();
				if (found)
				{
					result = read(reader);
				}
			});
			m = result;
			return found ? null : new Error(Error.Code.NotFound, "No row for: " + sql);
		}
		catch (Exception e)
		{
			return Error.Exception(e);
		}
	}

	public Error GetList<T>(string sql, out List<T> m, Func<SqliteDataReader, T> read)
	{
		m = null;
		if (!IsConnected())
		{
			return Error.NotConnected();
		}
		try
		{
			List<T> list = new List<T>();
			OpenReader(sql, delegate(SqliteDataReader reader)
			{
				while (reader.Read())
				{
					list.Add(read(reader));
				}
			});
			m = list;
			return null;
		}
		catch (Exception e)
		{
			return Error.Exception(e);
		}
	}
}
