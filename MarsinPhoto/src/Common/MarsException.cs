namespace Mars.Common.Exeptions
{
	using System;

	/// <summary>
	/// Base of the program's own exceptions.
	/// </summary>
	public class MarsException : Exception
	{
		public MarsException(string message)
			: base(message)
		{
		}
	}
}
