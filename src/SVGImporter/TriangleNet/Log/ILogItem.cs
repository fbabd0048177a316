namespace SVGImporter.TriangleNet.Log
{
	using System;

	/// <summary>
	/// Defines the interface for a log item.
	/// </summary>
	public interface ILogItem
	{
		/// <summary>
		/// Implementers decide whether Time is local or UTC.
		/// </summary>
		DateTime Time { get; }

		LogLevel Level { get; }

		string Message { get; }

		string Info { get; }
	}
}
