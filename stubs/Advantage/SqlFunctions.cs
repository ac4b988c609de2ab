// Replaces Advantage SQL functions SQLite lacks: CONTAINS (full-text condition with * and "phrases"),
// EMPTY, and a culture-aware UPPER in place of SQLite's ASCII-only one.
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace Advantage.Data.Provider
{
	internal static class SqlFunctions
	{
		internal static void Register()
		{
			SqliteFunction.RegisterFunction(typeof(ContainsFunction));
			SqliteFunction.RegisterFunction(typeof(EmptyFunction));
			SqliteFunction.RegisterFunction(typeof(UpperFunction));
		}

		static string Text(object v) => v is byte[] b ? Encoding.Default.GetString(b) : v is DBNull || v == null ? "" : Convert.ToString(v, CultureInfo.InvariantCulture);

		// Words are ANDed unless OR stands between them; NOT negates the next word. "*x*" = anywhere,
		// "x*" = word beginning, "*x" = word end, "x" = whole word, "a b" in quotes = the phrase.
		internal static bool Contains(object field, object condition)
		{
			string text = Text(field).ToUpper(CultureInfo.CurrentCulture);
			bool result = true, negate = false, or = false;
			foreach (Match m in Regex.Matches(Text(condition).ToUpper(CultureInfo.CurrentCulture), "\"[^\"]*\"?|\\S+"))
			{
				string t = m.Value;
				if (t == "AND" || t == "OR") { or = t == "OR"; continue; }
				if (t == "NOT") { negate = true; continue; }
				t = t.Trim('"');
				bool start = t.StartsWith("*"), end = t.EndsWith("*");
				t = t.Trim('*');
				string pattern = (start ? "" : @"(?<!\w)") + Regex.Replace(Regex.Escape(t), @"(\\ )+|\s+", @"\s+") + (end ? "" : @"(?!\w)");
				bool hit = (t.Length == 0 || Regex.IsMatch(text, pattern)) != negate;
				result = or ? result || hit : result && hit;
				negate = or = false;
			}
			return result;
		}

		[SqliteFunction(Name = "contains", Arguments = 2, FuncType = FunctionType.Scalar)]
		sealed class ContainsFunction : SqliteFunction
		{
			public override object Invoke(object[] args) => Contains(args[0], args[1]) ? 1 : 0;
		}

		[SqliteFunction(Name = "empty", Arguments = 1, FuncType = FunctionType.Scalar)]
		sealed class EmptyFunction : SqliteFunction
		{
			public override object Invoke(object[] args) => Text(args[0]).Trim().Length == 0 ? 1 : 0;
		}

		[SqliteFunction(Name = "upper", Arguments = 1, FuncType = FunctionType.Scalar)]
		sealed class UpperFunction : SqliteFunction
		{
			public override object Invoke(object[] args) => args[0] is string s ? s.ToUpper(CultureInfo.CurrentCulture) : args[0];
		}
	}
}
