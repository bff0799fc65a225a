/*
 * Exposes a serialized array of path transforms for other components to read.
 */
using UnityEngine;

public class PathHelper2D : Helper
{
	public Transform[] paths;
}
