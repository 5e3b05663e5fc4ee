// Stand-in for Prime31's common Utils class: logObject writes an object (lists and dictionaries item by item) to the log.
using System.Collections;
using System.Text;
using UnityEngine;

namespace Prime31
{
	public static class Utils
	{
		public static void logObject(object obj)
		{
			Debug.Log(Describe(obj));
		}

		static string Describe(object obj)
		{
			if (obj == null)
			{
				return "null";
			}
			if (obj is string)
			{
				return (string)obj;
			}
			StringBuilder sb = new StringBuilder();
			if (obj is IDictionary)
			{
				sb.Append("{");
				foreach (DictionaryEntry e in (IDictionary)obj)
				{
					sb.Append(" ").Append(e.Key).Append(": ").Append(Describe(e.Value)).Append(",");
				}
				sb.Append(" }");
				return sb.ToString();
			}
			if (obj is IEnumerable)
			{
				sb.Append("[");
				foreach (object item in (IEnumerable)obj)
				{
					sb.Append(" ").Append(Describe(item)).Append(",");
				}
				sb.Append(" ]");
				return sb.ToString();
			}
			return obj.ToString();
		}
	}
}
