namespace IxlaZo.Overlay
{
	/// <summary>
	/// Interface for a simple logging class.
	/// </summary>
	public interface ILogger 
	{
		/// <summary>
		/// Toggles logging mode of logger on or off.
		/// </summary>
		/// <param name="enabled">Set to true to enable logging, false otherwise.</param>
		void Toggle(bool enabled);

		/// <summary>
		/// Log a simple log message.
		/// </summary>
		/// <param name="logMessage">Message to log.</param>
		void Log(string logMessage); 
	}
}
