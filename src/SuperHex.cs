using System.Collections.Generic;
using UnityEngine;
using System.Linq;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class SuperHex : MonoBehaviour
{
	public List <Hex> Hexes = new List <Hex>();

	public GameObject FarCombined;

	public enum Mode
	{
		Off, AllImposter, AllFar
	}

	Mode m_mode = Mode.Off;

	public Mode mode
	{
		get { return m_mode; }
		set
		{
			if( value == m_mode )
				return;

			if( value == Mode.Off )
			{
				FarCombined.SetActive( false );

				for( int i = 0; i < Hexes.Count; i++ )
				{
					if( Hexes[i].GeneratedFarImposter != null )
						Hexes[i].GeneratedFarImposter.SetActive( true );
				}
			}
			else if( value == Mode.AllFar )
			{
				FarCombined.SetActive( true );

				for( int i = 0; i < Hexes.Count; i++ )
				{
					if( Hexes[i].GeneratedFarImposter != null )
						Hexes[i].GeneratedFarImposter.SetActive( false );
				}
			}

			m_mode = value;
		}
	}

	private void Update()
	{
		if( this.FarCombined == null )
		{
			return;
		}

		bool p = true;

		for( int i = 0; i < this.Hexes.Count; i++ )
		{
			if( this.Hexes[i].mode != Hex.Mode.Far && this.Hexes[i].mode != Hex.Mode.Culled && this.Hexes[i].GeneratedFarImposter != null )
			{
				p = false;
			}
		}

		if( p )
		{
			this.mode = Mode.AllFar;
		}
		else
		{
			this.mode = Mode.Off;
		}
	}

	public void SettleAvgHexY()
	{
		float sumY = 0f;
		foreach( Hex hex in this.Hexes )
		{
			sumY += hex.BasePoint.y;
		}
		if( this.Hexes.Count > 0 )
		{
			base.transform.position = new Vector3( base.transform.position.x, sumY / this.Hexes.Count, base.transform.position.z );
		}
	}

	public void GenerateCombinedImposters()
	{
		List<Renderer> list = new List<Renderer>();

		foreach( Hex hex in this.Hexes )
		{
			if( hex.GeneratedFarImposter != null )
			{
				list.Add( hex.GeneratedFarImposter.GetComponent<Renderer>() );
			}
		}

		if( list.Count > 0 )
		{
			this.FarCombined = SmartCombine.Combine( list.ToArray() );
			this.FarCombined.GetComponent<Renderer>().shadowCastingMode = list[0].shadowCastingMode;
		}

		if( this.FarCombined != null )
		{
			this.FarCombined.GetComponent<MeshFilter>().MovePivot( base.transform.position );
			this.FarCombined.transform.parent = base.transform;
			this.FarCombined.name = "Super Hex Far Imposter";
			this.FarCombined.SetActive( false );
		}
	}
}
