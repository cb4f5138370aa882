/*
 * Finds the nearest and second-nearest FlowDirector to a point by squared distance, using the
 * positions each director cached at Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlowDirectorContainer : MonoBehaviour
{
	public FlowDirector[] dirs;

	public FlowDirector GetClosest(Vector3 pos)
	{
		var closest = float.MaxValue;
		FlowDirector ret = null;
		for (var i = 0; i < dirs.Length; i++)
		{
			var d = (dirs[i].pos - pos).sqrMagnitude;
			// The strict comparison keeps the earlier entry on ties; an empty array returns null.
			if (d < closest)
			{
				closest = d;
				ret = dirs[i];
			}
		}
		return ret;
	}
	public FlowDirector GetSecond(Vector3 pos, FlowDirector first)
	{
		var list = new List<FlowDirector>();
		foreach (var d in dirs)
			if (d != first)
				list.Add(d);
		var closest = float.MaxValue;
		FlowDirector ret = null;
		for (var i = 0; i < list.Count; i++)
		{
			var d = (list[i].pos - pos).sqrMagnitude;
			if (d < closest)
			{
				closest = d;
				ret = list[i];
			}
		}
		return ret;
	}
}
