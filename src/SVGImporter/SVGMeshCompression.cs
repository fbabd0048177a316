/*
 * Mesh compression levels, from Off (0) through High (3).
 */
using UnityEngine;

namespace SVGImporter
{
	public enum SVGMeshCompression
	{
		Off,
		Low,
		Medium,
		High
	}
}
