// Replaces AdsDataReader, AdsExtendedReader and AdsBookmark of the Advantage .NET provider
// (Advantage.Data.Provider). A reader holds the rows of its statement in memory; an extended reader over one
// table is an updatable cursor that writes each change straight to the table file (by SQLite rowid), with
// index tags (kept in a table __ads_index inside the .adt), Seek, bookmarks and record locks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using Mono.Data.Sqlite;

namespace Advantage.Data.Provider
{
	public class AdsDataReader : DbDataReader
	{
		internal sealed class Row { internal long Id; internal object[] V; }
		internal string[] Names = new string[0];
		internal string[] Types = new string[0];
		internal List<Row> Rows = new List<Row>();
		internal int Pos = -1;
		internal int Affected = -1;
		internal AdsConnection Connection;
		internal string Folder;
		internal bool CloseConnection;
		bool closed;

		internal Row Current => Pos >= 0 && Pos < Rows.Count ? Rows[Pos] : throw new AdsException("There is no current record.");

		public override bool Read()
		{
			if (Pos < Rows.Count) Pos++;
			return Pos < Rows.Count;
		}

		public override void Close()
		{
			closed = true;
			if (CloseConnection) Connection?.Close();
		}

		public override bool HasRows => Rows.Count > 0;
		public override bool IsClosed => closed;
		public override int FieldCount => Names.Length;
		public override int RecordsAffected => Affected;
		public override int Depth => 0;
		public override bool NextResult() => false;
		public override string GetName(int ordinal) => Names[ordinal];
		public override string GetDataTypeName(int ordinal) => Types[ordinal];
		/// <summary>
		/// The type comes from the first non-null value among the loaded rows, or is object when
		/// all values are null or there are no rows, whereas a real provider reports the column's
		/// declared type.
		/// </summary>
		public override Type GetFieldType(int ordinal) => Rows.Select(r => r.V[ordinal]).FirstOrDefault(v => !(v is DBNull))?.GetType() ?? typeof(object);

		public override int GetOrdinal(string name)
		{
			int i = IndexOf(name);
			return i >= 0 ? i : throw new IndexOutOfRangeException("Column not found: " + name);
		}

		internal int IndexOf(string name) => Array.FindIndex(Names, n => string.Equals(n, name?.Trim(), StringComparison.OrdinalIgnoreCase));

		public override object GetValue(int ordinal) => Current.V[ordinal];
		public override object this[int ordinal] => GetValue(ordinal);
		public override object this[string name] => GetValue(GetOrdinal(name));

		public override int GetValues(object[] values)
		{
			int n = Math.Min(values.Length, FieldCount);
			Array.Copy(Current.V, values, n);
			return n;
		}

		public override bool IsDBNull(int ordinal) => GetValue(ordinal) is DBNull;
		public override bool GetBoolean(int ordinal) => Convert.ToBoolean(GetValue(ordinal));
		public override byte GetByte(int ordinal) => Convert.ToByte(GetValue(ordinal));
		public override char GetChar(int ordinal) => Convert.ToChar(GetValue(ordinal));
		public override DateTime GetDateTime(int ordinal) => Convert.ToDateTime(GetValue(ordinal));
		public override decimal GetDecimal(int ordinal) => Convert.ToDecimal(GetValue(ordinal));
		public override double GetDouble(int ordinal) => Convert.ToDouble(GetValue(ordinal));
		public override float GetFloat(int ordinal) => Convert.ToSingle(GetValue(ordinal));
		public override Guid GetGuid(int ordinal) => (Guid)GetValue(ordinal);
		public override short GetInt16(int ordinal) => Convert.ToInt16(GetValue(ordinal));
		public override int GetInt32(int ordinal) => Convert.ToInt32(GetValue(ordinal));
		public override long GetInt64(int ordinal) => Convert.ToInt64(GetValue(ordinal));
		public override string GetString(int ordinal) => Convert.ToString(GetValue(ordinal));
		public override IEnumerator GetEnumerator() => new DbEnumerator(this);

		public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
		{
			object v = GetValue(ordinal);
			byte[] data = v as byte[] ?? (v is DBNull ? new byte[0] : Encoding.Default.GetBytes(v.ToString()));
			if (buffer == null) return data.Length;
			int n = (int)Math.Max(0, Math.Min(length, data.Length - dataOffset));
			Array.Copy(data, dataOffset, buffer, bufferOffset, n);
			return n;
		}

		public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
		{
			string s = GetString(ordinal);
			if (buffer == null) return s.Length;
			int n = (int)Math.Max(0, Math.Min(length, s.Length - dataOffset));
			s.CopyTo((int)dataOffset, buffer, bufferOffset, n);
			return n;
		}

		// SQLite value -> what the program reads: Int32 numbers, DateTime dates, DBNull for empty blobs.
		internal static object FromDb(object v)
		{
			if (v == null || v is byte[] b && b.Length == 0) return DBNull.Value;
			if (v is long l && l >= int.MinValue && l <= int.MaxValue) return (int)l;
			return v;
		}

		internal static bool IsDate(string type) => Regex.IsMatch(type ?? "", "DATE|TIME", RegexOptions.IgnoreCase);

		// A value the program writes -> what the column of the declared type stores.
		internal static object ToDb(object v, string type)
		{
			if (v == null || v is DBNull) return DBNull.Value;
			string t = (type ?? "").ToUpperInvariant();
			string s = v as string;
			if (t.Contains("INT"))
			{
				if (s != null) return s.Trim().Length == 0 ? DBNull.Value : (object)long.Parse(s.Trim(), CultureInfo.CurrentCulture);
				return v is bool f ? (f ? 1L : 0L) : Convert.ToInt64(v);
			}
			if (IsDate(t))
			{
				if (s != null && s.Trim().Length == 0) return DBNull.Value;
				DateTime d = s != null ? DateTime.Parse(s, CultureInfo.CurrentCulture) : Convert.ToDateTime(v);
				return d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
			}
			if (t.Contains("BLOB")) return v is byte[] b ? (b.Length == 0 ? DBNull.Value : (object)b) : Encoding.Default.GetBytes(v.ToString());
			string text = (v is byte[] bytes ? Encoding.Default.GetString(bytes) : Convert.ToString(v, CultureInfo.CurrentCulture)).TrimEnd();
			Match m = Regex.Match(t, @"CHAR\s*\(\s*(\d+)");
			if (m.Success && text.Length > int.Parse(m.Groups[1].Value))
				throw new AdsException("The value is longer than the field (" + m.Groups[1].Value + " characters).");
			return text;
		}
	}

	public class AdsBookmark
	{
		internal readonly long Id;
		internal AdsBookmark(long id) { Id = id; }
	}

	public class AdsExtendedReader : AdsDataReader
	{
		public enum SeekType { HardSeek, SoftSeek }
		public enum FilterOption { IgnoreFilters, RespectFilters }

		static readonly Dictionary<long, WeakReference> handles = new Dictionary<long, WeakReference>();
		static long lastHandle;
		readonly string table, list;
		readonly Dictionary<string, string> columns;
		readonly HashSet<long> locked = new HashSet<long>();
		readonly Dictionary<int, byte[]> blobs = new Dictionary<int, byte[]>();
		string[] indexKey;
		long handle;

		internal AdsExtendedReader(int affected) { Affected = affected; }

		internal AdsExtendedReader(SqliteDataReader r, string table, string list, Dictionary<string, string> columns)
		{
			this.table = table;
			this.list = list;
			this.columns = columns;
			int skip = table != null ? 1 : 0;
			Names = new string[r.FieldCount - skip];
			Types = new string[Names.Length];
			for (int i = 0; i < Names.Length; i++)
			{
				Names[i] = r.GetName(i + skip);
				Types[i] = columns != null && columns.TryGetValue(Names[i], out string t) ? t : r.GetDataTypeName(i + skip);
			}
			while (r.Read())
			{
				var row = new Row { Id = skip == 1 ? r.GetInt64(0) : Rows.Count, V = new object[Names.Length] };
				for (int i = 0; i < Names.Length; i++) row.V[i] = FromDb(r.GetValue(i + skip));
				Rows.Add(row);
			}
		}

		T Run<T>(Func<Store, T> f)
		{
			if (table == null) throw new AdsException("The cursor cannot be updated.");
			return Store.Run(Folder, "[" + table + "]", f);
		}

		/// <summary>
		/// Setting a column here writes it to the table at once through SetValue.
		/// </summary>
		public new object this[string name] { get => base[name]; set => SetValue(name, value); }

		public void SetValue(int ordinal, object value) => SetValue(Names[ordinal], value);

		public void SetValue(string column, object value)
		{
			Row row = Current;
			column = column.Trim();
			string type = null;
			columns?.TryGetValue(column, out type);
			object v = ToDb(value, type ?? "");
			Run(s => s.Exec("UPDATE [" + table + "] SET [" + column + "] = :v WHERE rowid = :id", ":v", v, ":id", row.Id));
			int i = IndexOf(column);
			if (i >= 0) row.V[i] = FromDb(v is string d && IsDate(type) ? DateTime.ParseExact(d, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) : v);
		}

		// Blob written in chunks: stored when the last chunk (offset + length = total) arrives.
		public void SetBytes(int ordinal, long dataOffset, int totalLength, byte[] buffer, int bufferOffset, int length)
		{
			if (!blobs.TryGetValue(ordinal, out byte[] data) || dataOffset == 0 || data.Length != totalLength)
				blobs[ordinal] = data = new byte[totalLength];
			Array.Copy(buffer, bufferOffset, data, dataOffset, length);
			if (dataOffset + length >= totalLength)
			{
				blobs.Remove(ordinal);
				SetValue(ordinal, data);
			}
		}

		public void AppendRecord()
		{
			long id = Run(s => { s.Exec("INSERT INTO [" + table + "] DEFAULT VALUES"); return (long)s.Query("SELECT last_insert_rowid()")[0][0]; });
			Pos = Load(id);
		}

		// (Re)reads one row of the table into the cursor; returns its position.
		int Load(long id)
		{
			var fresh = Run(s =>
			{
				using (var c = s.Command("SELECT rowid AS __rid, " + list + " FROM [" + table + "] WHERE rowid = :id", ":id", id))
				using (var r = c.ExecuteReader())
					return new AdsExtendedReader(r, table, list, columns);
			});
			int i = Rows.FindIndex(r => r.Id == id);
			if (fresh.Rows.Count == 0) return i;
			if (i >= 0) Rows[i] = fresh.Rows[0];
			else { Rows.Add(fresh.Rows[0]); i = Rows.Count - 1; }
			return i;
		}

		/// <summary>
		/// This does nothing because SetValue, and so SetBytes, already writes each change to the
		/// table, whereas in the Advantage provider WriteRecord stores the pending changes of the
		/// current record.
		/// </summary>
		public void WriteRecord() { }
		/// <summary>
		/// The lock is only noted in this reader's own set, so other readers and programs never see
		/// it, unlike an Advantage record lock; the row is then reloaded from the table.
		/// </summary>
		public void LockRecord() { locked.Add(Current.Id); Load(Current.Id); }
		public void UnlockRecord() { if (Pos >= 0 && Pos < Rows.Count) locked.Remove(Rows[Pos].Id); }
		public bool IsRecordLocked() => Pos >= 0 && Pos < Rows.Count && locked.Contains(Rows[Pos].Id);

		public void DeleteRecord()
		{
			Row row = Current;
			Run(s => s.Exec("DELETE FROM [" + table + "] WHERE rowid = :id", ":id", row.Id));
			locked.Remove(row.Id);
			Rows.RemoveAt(Pos--);
		}

		public void ZapTable()
		{
			Run(s => s.Exec("DELETE FROM [" + table + "]"));
			Rows.Clear();
			Pos = -1;
		}

		public void PackTable() => Run(s => s.Exec("VACUUM " + s.Alias(table)));

		public void CreateIndex(string tag, string expression)
		{
			Run(s =>
			{
				string a = s.Alias(table);
				string adi = Path.ChangeExtension(Store.Resolve(Folder, table, out _), ".adi");
				if (!File.Exists(adi)) File.WriteAllBytes(adi, new byte[0]);
				s.Exec("CREATE TABLE IF NOT EXISTS " + a + ".__ads_index (tag TEXT PRIMARY KEY COLLATE NOCASE, expr TEXT)");
				return s.Exec("INSERT OR REPLACE INTO " + a + ".__ads_index (tag, expr) VALUES (:t, :e)", ":t", tag.Trim(), ":e", expression);
			});
		}

		// Index tag: its ';'-separated key expression orders the cursor's rows (STR(x,..) -> x, UPPER -> upper()).
		public string ActiveIndex
		{
			get => indexKey == null ? "" : string.Join(";", indexKey);
			set
			{
				string expr = Run(s =>
				{
					var r = s.Query("SELECT expr FROM " + s.Alias(table) + ".__ads_index WHERE tag = :t", ":t", value.Trim());
					return r.Count > 0 ? (string)r[0][0] : throw new AdsException("Index tag not found: " + value);
				});
				indexKey = expr.Split(';').Select(e => Regex.Replace(e.Trim(), @"^str\s*\(\s*(\w+)[^)]*\)$", "$1", RegexOptions.IgnoreCase)).ToArray();
				long? id = Pos >= 0 && Pos < Rows.Count ? Rows[Pos].Id : (long?)null;
				Sort();
				Pos = id.HasValue ? Rows.FindIndex(r => r.Id == id.Value) : -1;
			}
		}

		Dictionary<long, object[]> Keys()
		{
			return Run(s => s.Query("SELECT rowid, " + string.Join(", ", indexKey) + " FROM [" + table + "]"))
				.ToDictionary(r => Convert.ToInt64(r[0]), r => r.Skip(1).Select(FromDb).ToArray());
		}

		static int Compare(object x, object y)
		{
			if (x is DBNull || y is DBNull) return (x is DBNull ? 0 : 1) - (y is DBNull ? 0 : 1);
			if (IsNumber(x) && IsNumber(y)) return Convert.ToDouble(x).CompareTo(Convert.ToDouble(y));
			return string.CompareOrdinal(Convert.ToString(x).TrimEnd(), Convert.ToString(y).TrimEnd());
		}

		static bool IsNumber(object o) => o is int || o is long || o is double || o is short || o is decimal;

		static int CompareKeys(object[] x, object[] y)
		{
			for (int i = 0; i < Math.Min(x.Length, y.Length); i++)
			{
				int c = Compare(x[i], y[i]);
				if (c != 0) return c;
			}
			return 0;
		}

		Dictionary<long, object[]> Sort()
		{
			var keys = Keys();
			Rows = Rows.Where(r => keys.ContainsKey(r.Id)).OrderBy(r => keys[r.Id], Comparer<object[]>.Create(CompareKeys)).ToList();
			return keys;
		}

		public bool Seek(object[] keys, SeekType type)
		{
			if (indexKey == null) throw new AdsException("No index is active.");
			var all = Sort();
			object[] key = keys.Select(k => k is string s ? (object)s.TrimEnd() : k).ToArray();
			for (Pos = 0; Pos < Rows.Count; Pos++)
			{
				int c = CompareKeys(all[Rows[Pos].Id].Take(key.Length).ToArray(), key);
				if (c == 0) { Load(Rows[Pos].Id); return true; }
				if (c > 0) break;
			}
			if (type == SeekType.HardSeek) Pos = Rows.Count;
			return false;
		}

		public AdsBookmark GetBookmark() => new AdsBookmark(Current.Id);
		public void GotoBookmark(AdsBookmark bookmark) => Pos = Load(bookmark.Id);
		public void GotoTop() => Pos = 0;
		public void GotoBottom() => Pos = Rows.Count - 1;
		/// <summary>
		/// The option is ignored, and the count is that of the rows loaded into this reader.
		/// </summary>
		public int GetRecordCount(FilterOption option) => Rows.Count;

		public IntPtr AdsHandle
		{
			get
			{
				lock (handles)
				{
					if (handle == 0) handles[handle = Interlocked.Increment(ref lastHandle)] = new WeakReference(this);
					return new IntPtr(handle);
				}
			}
		}

		internal static AdsExtendedReader FromHandle(IntPtr h)
		{
			lock (handles) return handles.TryGetValue(h.ToInt64(), out WeakReference w) ? w.Target as AdsExtendedReader : null;
		}
	}
}
