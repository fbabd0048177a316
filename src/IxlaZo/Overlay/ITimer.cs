/*
 * Schedules a callback after some seconds; the returned int is the handle that Stop takes.
 */
using System;

namespace IxlaZo.Overlay
{
	/// <summary>
	/// Timer.
	/// </summary>
	public interface ITimer
	{
		int WaitSeconds (float seconds, Action onTimeOver);
		
		void Stop (int id);
	}
}
