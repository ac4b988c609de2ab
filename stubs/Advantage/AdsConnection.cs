// Replaces AdsConnection of the Advantage .NET provider (Advantage.Data.Provider): the connection's
// "data source" is a folder of free tables; each <table>.adt there is an SQLite file holding that table,
// with an empty .adm companion beside it and an empty .adi once an index tag is made. Every operation opens SQLite, attaches the table files it names,
// runs and closes again, so no SQLite lock is held between calls.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace Advantage.Data.Provider
{
	public class AdsConnection : DbConnection
	{
		string connectionString = "";
		ConnectionState state = ConnectionState.Closed;
		internal string Folder;

		static AdsConnection() { SqlFunctions.Register(); }
		public AdsConnection() { }
		public AdsConnection(string connectionString) { ConnectionString = connectionString; }

		public override string ConnectionString { get => connectionString; set => connectionString = value ?? ""; }
		public override string Database => "";
		public override string DataSource => Folder;
		/// <summary>
		/// A fixed "SQLite" in this stub; the Advantage provider reports the version of the server
		/// it is connected to.
		/// </summary>
		public override string ServerVersion => "SQLite";
		public override ConnectionState State => state;

		/// <summary>
		/// Open reads only the "data source" key (case and inner spacing ignored) and checks that
		/// the folder exists; ServerType, Shared and other keys are ignored here, whereas the
		/// Advantage provider uses ServerType to connect to the server named.
		/// </summary>
		public override void Open()
		{
			string ds = null;
			foreach (string part in connectionString.Split(';'))
			{
				int i = part.IndexOf('=');
				if (i > 0 && Regex.Replace(part.Substring(0, i), @"\s+", " ").Trim().Equals("data source", StringComparison.OrdinalIgnoreCase))
					ds = part.Substring(i + 1).Trim();
			}
			string dir = (ds ?? "").Replace('\\', '/');
			if (dir.Length == 0 || !Directory.Exists(dir))
				throw new AdsException("Cannot open the data source '" + ds + "': the folder does not exist or cannot be reached.");
			Folder = dir;
			state = ConnectionState.Open;
		}

		public override void Close() { state = ConnectionState.Closed; }
		public new AdsCommand CreateCommand() => new AdsCommand(null, this);
		protected override DbCommand CreateDbCommand() => CreateCommand();
		/// <summary>
		/// Transactions throw NotSupportedException in this stub, while the Advantage provider's
		/// AdsConnection can begin them.
		/// </summary>
		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => throw new NotSupportedException();
		public override void ChangeDatabase(string databaseName) => throw new NotSupportedException();
		/// <summary>
		/// Both do nothing here; in the Advantage provider FlushConnectionPool releases pooled
		/// connections and CloseCachedTables closes tables kept open by table caching.
		/// </summary>
		public static void FlushConnectionPool() { }
		public void CloseCachedTables() { }

		internal string CheckedFolder => state == ConnectionState.Open ? Folder : throw new AdsException("The connection is not open.");
	}

	public class AdsException : DbException
	{
		public AdsException(string message) : base(message) { }
	}

	// The table files of one operation, attached to a fresh in-memory SQLite connection.
	internal sealed class Store : IDisposable
	{
		internal readonly SqliteConnection Db;
		readonly Dictionary<string, string> alias = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		Store(string folder, IEnumerable<string> names)
		{
			Db = new SqliteConnection("Data Source=:memory:");
			Db.Open();
			try
			{
				var listing = new Dictionary<string, string[]>();
				foreach (string n in names.Distinct(StringComparer.OrdinalIgnoreCase))
				{
					string table, file = Resolve(folder, n, out table, listing);
					if (file == null || alias.ContainsKey(table)) continue;
					string a = "a" + alias.Count;
					Exec("ATTACH DATABASE :f AS " + a, ":f", file);
					alias[table] = a;
					var old = Query("SELECT name FROM " + a + ".sqlite_master WHERE type='table' AND name NOT LIKE 'sqlite%' AND name <> '__ads_index'");
					if (old.Count == 1 && !string.Equals((string)old[0][0], table, StringComparison.OrdinalIgnoreCase))
						Exec("ALTER TABLE " + a + ".[" + old[0][0] + "] RENAME TO [" + table + "]");
					string c = Path.ChangeExtension(file, ".adm");
					if (Path.GetExtension(file).Equals(".adt", StringComparison.OrdinalIgnoreCase) && !File.Exists(c)) File.WriteAllBytes(c, new byte[0]);
				}
			}
			catch { Db.Dispose(); throw; }
		}

		// Runs f with every table named in the SQL text attached.
		internal static T Run<T>(string folder, string sql, Func<Store, T> f)
		{
			var names = new List<string>();
			foreach (Match m in Regex.Matches(Regex.Replace(sql, "'[^']*'", "''"), @"\[([^\]]+)\]|([A-Za-z_][\w$]*)"))
				names.Add(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value);
			using (var s = new Store(folder, names)) return f(s);
		}

		internal string Alias(string table) => alias.TryGetValue(table, out string a) ? a : throw new AdsException("Table not found: " + table);

		// "name", "name.tmf", "dir\name.adt": the file of the table and the table name the SQL uses for it.
		internal static string Resolve(string folder, string name, out string table, Dictionary<string, string[]> listing = null)
		{
			name = name.Trim().Replace('\\', '/');
			string dir = folder;
			if (name.Contains("/"))
			{
				dir = Path.Combine(folder, Path.GetDirectoryName(name));
				name = Path.GetFileName(name);
			}
			if (name.EndsWith(".adt", StringComparison.OrdinalIgnoreCase)) name = name.Substring(0, name.Length - 4);
			table = name;
			string file = Path.HasExtension(name) ? name : name + ".adt";
			if (name.Length == 0 || !Directory.Exists(dir)) return null;
			string exact = Path.Combine(dir, file);
			if (File.Exists(exact)) return exact;
			if (listing == null) listing = new Dictionary<string, string[]>();
			if (!listing.TryGetValue(dir, out string[] files)) listing[dir] = files = Directory.GetFiles(dir);
			return files.FirstOrDefault(p => Path.GetFileName(p).Equals(file, StringComparison.OrdinalIgnoreCase));
		}

		internal SqliteCommand Command(string sql, params object[] nameValue)
		{
			var c = Db.CreateCommand();
			c.CommandText = sql;
			for (int i = 0; i + 1 < nameValue.Length; i += 2)
				c.Parameters.Add(new SqliteParameter((string)nameValue[i], nameValue[i + 1] ?? DBNull.Value));
			return c;
		}

		internal int Exec(string sql, params object[] nameValue)
		{
			using (var c = Command(sql, nameValue)) return c.ExecuteNonQuery();
		}

		internal List<object[]> Query(string sql, params object[] nameValue)
		{
			var rows = new List<object[]>();
			using (var c = Command(sql, nameValue))
			using (var r = c.ExecuteReader())
				while (r.Read())
				{
					var v = new object[r.FieldCount];
					r.GetValues(v);
					rows.Add(v);
				}
			return rows;
		}

		// Column name -> declared type of a table; the INTEGER PRIMARY KEY column (AutoInc) in pk.
		internal List<KeyValuePair<string, string>> Columns(string table, out string pk)
		{
			pk = null;
			var cols = new List<KeyValuePair<string, string>>();
			foreach (var r in Query("PRAGMA " + Alias(table) + ".table_info([" + table + "])"))
			{
				cols.Add(new KeyValuePair<string, string>((string)r[1], Convert.ToString(r[2])));
				if (Convert.ToInt32(r[5]) == 1 && Convert.ToString(r[2]).ToUpperInvariant() == "INTEGER") pk = (string)r[1];
			}
			return cols;
		}

		public void Dispose() { Db.Dispose(); }
	}
}
