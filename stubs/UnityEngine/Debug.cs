// Stand-in for UnityEngine.Debug: every log line goes to EngineLoop.logSink; drawing helpers do nothing.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		static void Write(string line)
		{
			Action<string> sink = EngineLoop.logSink;
			if (sink != null)
			{
				sink(line);
			}
		}

		static string Text(object message)
		{
			return message == null ? "Null" : message.ToString();
		}

		public static void Log(object message)
		{
			Write(Text(message));
		}

		/// <summary>
		/// The context object is ignored in this stub; Unity uses it to link the console entry to
		/// that object.
		/// </summary>
		public static void Log(object message, Object context)
		{
			Write(Text(message));
		}

		public static void LogWarning(object message)
		{
			Write("[warn] " + Text(message));
		}

		public static void LogWarning(object message, Object context)
		{
			Write("[warn] " + Text(message));
		}

		public static void LogError(object message)
		{
			Write("[error] " + Text(message));
		}

		public static void LogError(object message, Object context)
		{
			Write("[error] " + Text(message));
		}

		public static void LogException(Exception exception)
		{
			Write("[exception] " + exception);
		}

		public static void LogException(Exception exception, Object context)
		{
			Write("[exception] " + exception);
		}

		public static void DrawLine(Vector3 start, Vector3 end)
		{
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
		{
		}

		public static void DrawRay(Vector3 start, Vector3 dir)
		{
		}
	}
}
