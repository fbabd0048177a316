/*
 * Gradient usage policy: always, automatic or never.
 */
using UnityEngine;

namespace SVGImporter
{
	public enum SVGUseGradients
	{
		Always,
		Auto,
		Never
	}
}
