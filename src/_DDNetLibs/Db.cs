/*
 * Writes log lines to Console.Out. Each public method only picks a level label and passes it on to
 * Write, which builds the line.
 */
using System;

namespace _DDNetLibs
{
	/// <summary>
	/// The game's log: every line goes to the console, prefixed with "[Db] " and its level.
	/// </summary>
	public static class Db
	{
		public static void Log(string message, UnityEngine.Object context = null)
		{
			Write(string.Empty, message, context);
		}

		public static void LogWarning(string message, UnityEngine.Object context = null)
		{
			Write("Warning: ", message, context);
		}

		public static void LogError(string message, UnityEngine.Object context = null)
		{
			Write("Error: ", message, context);
		}

		public static void LogException(string message, Exception exception, UnityEngine.Object context = null)
		{
			// A null exception adds nothing; otherwise its ToString text follows on a new line.
			Write("Exception: ", message + (exception != null ? Environment.NewLine + exception : string.Empty), context);
		}

		private static void Write(string level, string message, UnityEngine.Object context)
		{
			// For example, LogWarning("x", obj) prints "[Db] Warning: x (name)" using obj's name,
			// and a null context adds nothing.
			Console.Out.WriteLine("[Db] " + level + message + (context != null ? " (" + context.name + ")" : string.Empty));
		}
	}
}
