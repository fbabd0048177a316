/*
 * Gender values, with Unknown for when none applies.
 */
using UnityEngine;


namespace Prime31
{
	public enum FlurryGender
	{
		Male,
		Female,
		Unknown
	}
}
