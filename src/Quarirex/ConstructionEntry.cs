/*
 * Serializable record of a construction's id, prefab name and transform, with position and
 * rotation each kept as three float fields behind a Vector3 property that splits or rebuilds the
 * vector on every access.
 */
using UnityEngine;

namespace Quarirex
{
	[System.Serializable]
	public class ConstructionEntry
	{
		public string Id;
		public string prefabName;

		[SerializeField]
		float posX;
		[SerializeField]
		float posY;
		[SerializeField]
		float posZ;

		[SerializeField]
		float eulX;
		[SerializeField]
		float eulY;
		[SerializeField]
		float eulZ;

		public Vector3 position
		{
			get
			{
				return new Vector3( posX, posY, posZ );
			}
			set
			{
				posX = value.x;
				posY = value.y;
				posZ = value.z;
			}
		}

		public Vector3 eulerAngles
		{
			get
			{
				return new Vector3( eulX, eulY, eulZ );
			}
			set
			{
				eulX = value.x;
				eulY = value.y;
				eulZ = value.z;
			}
		}
	}
}
