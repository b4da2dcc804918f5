namespace Mars.Common.Logging
{
	using System;

	/// <summary>
	/// Writes each message as one line, with its level, to the console.
	/// </summary>
	public static class Log
	{
		public static void Info(string message)
		{
			Write("INFO", message);
		}

		public static void Debug(string message)
		{
			Write("DEBUG", message);
		}

		public static void DebugFormat(string format, params object[] args)
		{
			Write("DEBUG", string.Format(format, args));
		}

		private static void Write(string level, string message)
		{
			Console.WriteLine("{0:HH:mm:ss.fff} {1} {2}", DateTime.Now, level, message);
		}
	}
}
