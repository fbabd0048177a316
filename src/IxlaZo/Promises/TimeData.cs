/*
 * Elapsed time and latest delta time, given to the timer's predicates.
 */
namespace IxlaZo.Promises
{
	public struct TimeData
	{
		public float elapsedTime;
		public float deltaTime;
	}
}
