/*
 * Keeps a saveable list of construction entries, keyed by GameObject name, alongside the live
 * objects they describe. Register adds or updates an entry from an object's name and transform.
 * PopulateConstructions destroys the tracked objects and rebuilds one per entry.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class ConstructionsRegistry
{
	public static List<Quarirex.ConstructionEntry> Registry = new List<Quarirex.ConstructionEntry>();
	static List<GameObject> currentConstructions = new List<GameObject>();

	static int m_ConstructionCounter = 0;

	public static int ConstructionCounter
	{
		get
		{
			// Each read returns the value and then advances it: from 0, two reads give 0 and then
			// 1.
			return m_ConstructionCounter++;
		}
		set
		{
			m_ConstructionCounter = value;
		}
	}

	public static void Register( GameObject construction )
	{
		if( construction == null ) return;

		var entry = new Quarirex.ConstructionEntry();

		bool found = false;
		Registry = Registry.Where( x => x != null ).ToList();

		foreach( var o in Registry )
		{
			if( o.Id == construction.name )
			{
				entry = o;
				found = true;
			}
		}

		entry.Id = construction.name;
		// The prefab name is the text before the first '-', e.g. "Wall-12" gives "Wall".
		entry.prefabName = construction.name.Split( '-' )[0];
		entry.position = construction.transform.position;
		entry.eulerAngles = construction.transform.eulerAngles;

		if( !found )
		{
			Registry.Add( entry );
			currentConstructions.Add( construction );
		}
	}

	public static void Unregister( GameObject construction )
	{
		foreach( var o in Registry )
		{
			if( o.Id == construction.name )
			{
				Registry.Remove( o );
				// Leaving at once stops the enumeration of a list that was just changed. The
				// object stays tracked, so RegisterAll re-adds it while it still exists.
				break;
			}
		}
	}

	public static void RegisterAll()
	{
		foreach( var c in currentConstructions )
		{
			Register( c );
		}
	}

	public static void PopulateConstructions()
	{
		foreach( var c in currentConstructions )
		{
			Object.Destroy( c );
		}

		currentConstructions.Clear();

		foreach( var o in Registry )
		{
			var c = GameObject.Instantiate( Construction.GetPrefab( o.prefabName ), o.position, Quaternion.Euler( o.eulerAngles ) );
			// Restoring the name keeps later Register calls matching the existing entries.
			c.name = o.Id;
			currentConstructions.Add( c );
		}
	}
}
