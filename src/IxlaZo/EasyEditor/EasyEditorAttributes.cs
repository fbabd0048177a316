/*
 * Declares two data-less, serializable marker attributes. Each can be placed at most once on a
 * field or a method, and code that reflects over members can detect them by type.
 */
using System;

#pragma warning disable 1591

namespace  IxlaZo.EasyEditor
{
	[Serializable]
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Method, AllowMultiple = false)]
	public class BeginHorizontalAttribute : Attribute
	{
		public BeginHorizontalAttribute() { }
	}

	[Serializable]
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Method, AllowMultiple = false)]
	public class BeginVerticalAttribute : Attribute
	{
		public BeginVerticalAttribute() { }
	}
}
