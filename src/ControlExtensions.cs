/*
 * Extension helpers: a reflection copy of a control's writable public properties into a new
 * instance, and substring helpers for the first or last characters of a string.
 */
using System;
using System.Windows.Forms;
using System.Reflection;

namespace tManager
{
    public static class ControlExtensions
    {
        /// <summary>
        /// Clone Controls
        /// </summary>
        public static T Clone<T>(this T controlToClone)
           where T : Control
        {
            // Reads the properties of the static type T, so members found only on a more derived
            // runtime type are not copied.
            PropertyInfo[] controlProperties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            // T needs a public parameterless constructor, otherwise this throws.
            T instance = Activator.CreateInstance<T>();
            foreach (PropertyInfo propInfo in controlProperties)
            {
                if (propInfo.CanWrite)
                {
                    if (propInfo.Name != "WindowTarget")
                    {
                        try
                        {
                            // Reference-type values are shared rather than duplicated, and any
                            // property that throws on get or set is skipped silently.
                            propInfo.SetValue(instance, propInfo.GetValue(controlToClone, null), null);
                        }
                        catch { }
                    }
                }
            }
            return instance;
        }

        /// <summary>
        /// Returns the first n Characters
        /// </summary>
        public static string Truncate(this string s, int length)
        {
            if (s.Length > length)
                return s.Substring(0, length);
            else
                return s;
        }
        public static string Right(this string value, int length)
        {
            if (value != "")
            {
                // For "abcdef" and length 2 the start index is 6 - 2 = 4, giving "ef".
                return value.Substring(value.Length - length);
            }
            else
                return "";
        }
        public static string Left(this string value, int length)
        {
            if (value.Length > 0)
            {
                return value.Substring(0, length);
            }
            else
                return "";
        }
    }
}
