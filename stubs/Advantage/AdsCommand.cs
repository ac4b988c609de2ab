// Replaces AdsCommand, AdsParameter, the parameter collection, AdsFactory and AdsDataAdapter of the Advantage .NET
// provider (Advantage.Data.Provider). The Advantage SQL the program writes is translated where SQLite lacks it
// (SqlText below) and run against the attached table files; results are read in full into the reader.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace Advantage.Data.Provider
{
	public class AdsCommand : DbCommand
	{
		AdsConnection connection;
		readonly AdsParameterCollection parameters = new AdsParameterCollection();

		public AdsCommand(string commandText, AdsConnection connection) { CommandText = commandText; this.connection = connection; }

		public override string CommandText { get; set; }
		public override int CommandTimeout { get; set; }
		public override CommandType CommandType { get; set; } = CommandType.Text;
		public override bool DesignTimeVisible { get; set; }
		public override UpdateRowSource UpdatedRowSource { get; set; }
		protected override DbConnection DbConnection { get => connection; set => connection = (AdsConnection)value; }
		protected override DbParameterCollection DbParameterCollection => parameters;
		protected override DbTransaction DbTransaction { get; set; }
		/// <summary>
		/// Does nothing in this stub, whereas DbCommand.Cancel in a provider attempts to stop a
		/// running command.
		/// </summary>
		public override void Cancel() { }
		/// <summary>
		/// Prepare is empty here, so nothing is prepared on a data source; every Execute call
		/// translates and runs the text again.
		/// </summary>
		public override void Prepare() { }
		public void Unprepare() { }

		public new AdsParameter CreateParameter() => new AdsParameter();
		protected override DbParameter CreateDbParameter() => CreateParameter();
		public new AdsDataReader ExecuteReader() => ExecuteExtendedReader(CommandBehavior.Default);
		public new AdsDataReader ExecuteReader(CommandBehavior behavior) => ExecuteExtendedReader(behavior);
		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) => ExecuteExtendedReader(behavior);
		public AdsExtendedReader ExecuteExtendedReader() => ExecuteExtendedReader(CommandBehavior.Default);
		public override int ExecuteNonQuery() => ExecuteExtendedReader(CommandBehavior.Default).RecordsAffected;

		public override object ExecuteScalar()
		{
			var r = ExecuteExtendedReader(CommandBehavior.Default);
			return r.Read() && r.FieldCount > 0 ? r.GetValue(0) : null;
		}

		public AdsExtendedReader ExecuteExtendedReader(CommandBehavior behavior)
		{
			bool direct = CommandType == CommandType.TableDirect;
			var q = new SqlText(CommandText, direct);
			string folder = connection.CheckedFolder;
			q.MakeFile(folder);
			var reader = Store.Run(folder, direct ? "[" + CommandText.Trim() + "]" : CommandText, s => q.Execute(s, parameters));
			reader.Connection = connection;
			reader.Folder = folder;
			if ((behavior & CommandBehavior.CloseConnection) != 0) reader.CloseConnection = true;
			return reader;
		}
	}

	public class AdsParameter : DbParameter
	{
		public AdsParameter() { }
		public AdsParameter(string name, object value) { ParameterName = name; Value = value; }
		public override DbType DbType { get; set; } = DbType.String;
		public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
		public override bool IsNullable { get; set; } = true;
		public override string ParameterName { get; set; }
		public override int Size { get; set; }
		public override string SourceColumn { get; set; }
		public override bool SourceColumnNullMapping { get; set; }
		public override object Value { get; set; }
		public override void ResetDbType() { DbType = DbType.String; }
	}

	public class AdsParameterCollection : DbParameterCollection
	{
		readonly List<DbParameter> list = new List<DbParameter>();
		public override int Count => list.Count;
		public override object SyncRoot => list;
		public override int Add(object value) { list.Add((DbParameter)value); return list.Count - 1; }
		public override void AddRange(Array values) { foreach (object v in values) Add(v); }
		public override void Clear() => list.Clear();
		public override bool Contains(object value) => list.Contains((DbParameter)value);
		public override bool Contains(string value) => IndexOf(value) >= 0;
		public override void CopyTo(Array array, int index) => ((ICollection)list).CopyTo(array, index);
		public override IEnumerator GetEnumerator() => list.GetEnumerator();
		protected override DbParameter GetParameter(int index) => list[index];
		protected override DbParameter GetParameter(string name) => list[IndexOf(name)];
		public override int IndexOf(object value) => list.IndexOf((DbParameter)value);
		public override int IndexOf(string name) => list.FindIndex(p => string.Equals(p.ParameterName, name, StringComparison.OrdinalIgnoreCase));
		public override void Insert(int index, object value) => list.Insert(index, (DbParameter)value);
		public override void Remove(object value) => list.Remove((DbParameter)value);
		public override void RemoveAt(int index) => list.RemoveAt(index);
		public override void RemoveAt(string name) => list.RemoveAt(IndexOf(name));
		protected override void SetParameter(int index, DbParameter value) => list[index] = value;
		protected override void SetParameter(string name, DbParameter value) => list[IndexOf(name)] = value;
	}

	public sealed class AdsFactory : DbProviderFactory
	{
		public static readonly AdsFactory Instance = new AdsFactory();
		public override DbCommand CreateCommand() => new AdsCommand(null, null);
		public override DbConnection CreateConnection() => new AdsConnection();
		public override DbParameter CreateParameter() => new AdsParameter();
		public override DbDataAdapter CreateDataAdapter() => new AdsDataAdapter();
	}

	public class AdsDataAdapter : DbDataAdapter { }

	// One statement of the program in the form SQLite runs it.
	internal sealed class SqlText
	{
		const RegexOptions O = RegexOptions.IgnoreCase | RegexOptions.Singleline;
		const string Id = @"(\[[^\]]+\]|[\w$]+)";
		readonly string sql, list, a, b;
		readonly string table;   // the one table a SELECT reads, so its rows can be written back
		readonly int kind;       // 0 query, 1 other statement, 2 INSERT ... SELECT *, 3 ADD COLUMN ... AutoInc, 4 CREATE TABLE (a new file)

		internal SqlText(string text, bool tableDirect)
		{
			if (tableDirect)
			{
				table = Name(text);
				list = "*";
				sql = "SELECT rowid AS __rid, * FROM [" + table + "]";
				return;
			}
			string s = Regex.Replace(text.Trim(), @"'(?:[^']|'')*'|\[([^\]]*)\]", m => m.Groups[1].Success ? "[" + Name(m.Groups[1].Value) + "]" : m.Value);
			s = Regex.Replace(s, @"\brecno\s*\(\s*\)", "rowid", O);
			Match g;
			if ((g = Regex.Match(s, @"^update\s+" + Id + @"\s+set\s+(.*?)\s+from\s+" + Id + @"\s+inner\s+join\s+" + Id + @"\s+on\s+(.*?)(?:\s+where\s+(.*))?$", O)).Success)
			{
				s = "UPDATE " + g.Groups[1].Value + " SET " + Regex.Replace(g.Groups[2].Value, @"(^|,)\s*[^,=\s]+\.(\w+)\s*=", "$1 $2 =")
					+ " FROM " + g.Groups[4].Value + " WHERE (" + g.Groups[5].Value + ")" + (g.Groups[6].Success ? " AND (" + g.Groups[6].Value + ")" : "");
				kind = 1;
			}
			else if ((g = Regex.Match(s, @"^alter\s+table\s+" + Id + @"\s+alter\s+column\s+(\w+)\s+(\w+)", O)).Success)
			{
				s = "ALTER TABLE " + g.Groups[1].Value + " RENAME COLUMN " + g.Groups[2].Value + " TO " + g.Groups[3].Value;
				kind = 1;
			}
			else if ((g = Regex.Match(s, @"^alter\s+table\s+" + Id + @"\s+add\s+column\s+(\w+)\s+autoinc\s*$", O)).Success)
			{
				a = Name(g.Groups[1].Value); b = g.Groups[2].Value; kind = 3;
			}
			else if ((g = Regex.Match(s, @"^insert\s+into\s+" + Id + @"\s+select\s+\*\s+from\s+" + Id + @"\s*$", O)).Success)
			{
				a = Name(g.Groups[1].Value); b = Name(g.Groups[2].Value); kind = 2;
			}
			else if ((g = Regex.Match(s, @"^create\s+table\s+" + Id + @"(.*)$", O)).Success)
			{
				a = Name(g.Groups[1].Value); b = g.Groups[2].Value; kind = 4;
			}
			else if ((g = Regex.Match(s, @"^select\s+(.*?)\s+from\s+" + Id + @"(.*)$", O)).Success)
			{
				var items = SplitList(g.Groups[1].Value);
				int n = 0;
				for (int i = 0; i < items.Count; i++)
					if (items[i].Contains("(") && !Regex.IsMatch(items[i], @"\sas\s+\w+\s*$", O))
						items[i] += n++ == 0 ? " AS EXPR" : " AS EXPR_" + (n - 1);
				if (!g.Groups[1].Value.Contains("(") && !Regex.IsMatch(g.Groups[3].Value, @"^\s*(,|join\b|inner\b|left\b|group\b)", O))
				{
					table = Name(g.Groups[2].Value);
					list = g.Groups[1].Value;
				}
				s = "SELECT " + (table != null ? "rowid AS __rid, " : "") + string.Join(",", items) + " FROM " + g.Groups[2].Value + g.Groups[3].Value;
			}
			else kind = 1;
			sql = s;
		}

		// CREATE TABLE: the table's file is made empty first, so that it is attached like every other table.
		internal void MakeFile(string folder)
		{
			if (kind != 4) return;
			string file = Path.Combine(folder, Path.HasExtension(a) ? a : a + ".adt");
			if (!File.Exists(file)) File.WriteAllBytes(file, new byte[0]);
		}

		// "[dir\Texte.adt]" -> "Texte"; "Texte_LF.tmf" stays.
		internal static string Name(string s)
		{
			s = s.Trim().Trim('[', ']').Replace('\\', '/');
			s = s.Substring(s.LastIndexOf('/') + 1);
			return s.EndsWith(".adt", StringComparison.OrdinalIgnoreCase) ? s.Substring(0, s.Length - 4) : s;
		}

		static List<string> SplitList(string s)
		{
			var items = new List<string>();
			int depth = 0, start = 0;
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '(') depth++;
				else if (s[i] == ')') depth--;
				else if (s[i] == ',' && depth == 0) { items.Add(s.Substring(start, i - start)); start = i + 1; }
			}
			items.Add(s.Substring(start));
			return items;
		}

		internal AdsExtendedReader Execute(Store s, AdsParameterCollection parameters)
		{
			if (kind == 2)
			{
				var source = s.Columns(b, out _).Select(c => c.Key).ToList();
				var cols = string.Join(",", s.Columns(a, out string pk).Select(c => c.Key)
					.Where(c => c != pk && source.Contains(c, StringComparer.OrdinalIgnoreCase)).Select(c => "[" + c + "]"));
				return new AdsExtendedReader(s.Exec("INSERT INTO [" + a + "] (" + cols + ") SELECT " + cols + " FROM [" + b + "]"));
			}
			if (kind == 4)
				return new AdsExtendedReader(s.Exec("CREATE TABLE " + s.Alias(a) + ".[" + a + "]" + b));
			if (kind == 3)
			{
				string al = s.Alias(a);
				var cols = s.Columns(a, out _);
				string names = string.Join(",", cols.Select(c => "[" + c.Key + "]"));
				s.Exec("CREATE TABLE " + al + ".__new ([" + this.b + "] INTEGER PRIMARY KEY, " + string.Join(",", cols.Select(c => "[" + c.Key + "] " + c.Value)) + ")");
				s.Exec("INSERT INTO " + al + ".__new (" + names + ") SELECT " + names + " FROM " + al + ".[" + a + "]");
				s.Exec("DROP TABLE " + al + ".[" + a + "]");
				s.Exec("ALTER TABLE " + al + ".__new RENAME TO [" + a + "]");
				return new AdsExtendedReader(0);
			}
			using (SqliteCommand c = s.Command(sql))
			{
				foreach (DbParameter p in parameters)
				{
					var sp = new SqliteParameter();
					if (!string.IsNullOrEmpty(p.ParameterName)) sp.ParameterName = ":" + p.ParameterName.TrimStart(':', '@');
					sp.Value = p.Value ?? DBNull.Value;
					c.Parameters.Add(sp);
				}
				if (kind == 1) return new AdsExtendedReader(c.ExecuteNonQuery());
				var types = table == null ? null : s.Columns(table, out _).ToDictionary(k => k.Key, k => k.Value, StringComparer.OrdinalIgnoreCase);
				using (var r = c.ExecuteReader())
					return new AdsExtendedReader(r, table, list, types);
			}
		}
	}
}
