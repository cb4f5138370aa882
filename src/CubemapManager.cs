/*
 * Keeps a list of materials supplied with an ambient cubemap, and pushes lighting values to global
 * shader properties, in edit mode as well. The float and colour setters ignore unchanged values,
 * clamp negatives to 0 and raise HasChanged; Update then re-sends all globals once and clears the
 * flag. Cubemap changes are written to the listed materials at once instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[ExecuteInEditMode]
public class CubemapManager : MonoBehaviour
{
	public List<Material> Mats = new List<Material>();
	public bool MatFoldout = false;

	bool _hasChanged = false;

	/// <summary>
	/// Write-only: first drops listed materials that are no longer compatible, then adds the value
	/// once if it is compatible and refreshes every material's cubemaps. HasChanged is raised even
	/// when nothing is added.
	/// </summary>
	public Material NewMat
	{
		set
		{
			RemoveIncompatibleMats();
			if( IsMatCompatible( value ) )
			{
				if( !IsMatPresent( value ) )
				{
					Mats.Add( value );
					UpdateCubemaps();
				}
			}
			HasChanged = true;
		}
	}

	public bool HasChanged
	{
		get
		{
			return _hasChanged;
		}
		set
		{
			_hasChanged = value;
		}
	}

	[SerializeField]
	private Cubemap _ambientCubemap;
	public Cubemap AmbientCubemap
	{
		get
		{
			return _ambientCubemap;
		}
		set
		{
			if( value == _ambientCubemap )
			{
				return;
			}
			_ambientCubemap = value;
			UpdateCubemaps();
			HasChanged = true;
		}
	}

	[SerializeField]
	private float _diffuseBrightness = 1;
	public float DiffuseBrightness
	{
		get
		{
			return _diffuseBrightness;
		}
		set
		{
			if( value == _diffuseBrightness )
			{
				return;
			}
			// Negative input is stored as 0, e.g. -0.3 gives 0; the same clamp appears in the
			// setters below.
			if( value < 0f )
			{
				_diffuseBrightness = 0f;
			}
			else
			{
				_diffuseBrightness = value;
			}
			HasChanged = true;
		}
	}

	[SerializeField]
	private float _ambientIntensity = 0.5f;
	public float AmbientIntensity
	{
		get
		{
			return _ambientIntensity;
		}
		set
		{
			if( value == _ambientIntensity )
			{
				return;
			}
			if( value < 0f )
			{
				_ambientIntensity = 0f;
			}
			else
			{
				_ambientIntensity = value;
			}
			HasChanged = true;
		}
	}

	[SerializeField]
	private float _specularIntensity = 1;
	public float SpecularIntensity
	{
		get
		{
			return _specularIntensity;
		}
		set
		{
			if( value == _specularIntensity )
			{
				return;
			}
			if( value < 0f )
			{
				_specularIntensity = 0f;
			}
			else
			{
				_specularIntensity = value;
			}
			HasChanged = true;
		}
	}

	[SerializeField]
	private float _specSharpness = 1;
	public float SpecSharpness
	{
		get
		{
			return _specSharpness;
		}
		set
		{
			if( value == _specSharpness )
			{
				return;
			}
			if( value < 0f )
			{
				_specSharpness = 0f;
			}
			else
			{
				_specSharpness = value;
			}
			HasChanged = true;
		}
	}

	[SerializeField]
	private Color _ambSpecTint = new Color( 1, 1, 1 );
	public Color AmbSpecTint
	{
		get
		{
			return _ambSpecTint;
		}
		set
		{
			if( value == _ambSpecTint )
			{
				return;
			}
			_ambSpecTint = value;
			HasChanged = true;
		}
	}

	public bool IsMatPresent( Material m )
	{
		bool present = false;

		foreach( Material q in Mats )
		{
			if( q == m )
			{
				present = true;
				break;
			}
		}

		return present;
	}

	public bool IsMatCompatible( Material m )
	{
		// A material qualifies only if its shader exposes both hidden cubemap properties.
		if( m.HasProperty( "_HiddenAmbientCubemap" ) && m.HasProperty( "_HiddenSpecularCubemap" ) )
		{
			return true;
		}
		return false;
	}

	public void RemoveIncompatibleMats()
	{
		List<int> indicesToRemove = new List<int>();

		for( int i = 0; i < Mats.Count; i++ )
		{
			if( !IsMatCompatible( Mats[i] ) )
			{
				indicesToRemove.Add( i );
				continue;
			}
		}

		// Removing from the highest index down keeps the remaining indices valid: indices 1 and 3
		// are removed as 3, then 1.
		indicesToRemove.Reverse();

		foreach( int i in indicesToRemove )
		{
			Mats.RemoveAt( i );
		}
	}

	public void UpdateCubemaps()
	{
		foreach( Material m in Mats )
		{
			m.SetTexture( "_HiddenAmbientCubemap", AmbientCubemap );
			// Both slots receive the same ambient cubemap.
			m.SetTexture( "_HiddenSpecularCubemap", AmbientCubemap );
		}
	}

	void UpdateMatFloats()
	{
		Shader.SetGlobalFloat( "_EsDiffuseBrightness", DiffuseBrightness );
		Shader.SetGlobalFloat( "_EsAmbientIntensity", AmbientIntensity );
		Shader.SetGlobalFloat( "_EsSpecularIntensity", SpecularIntensity );
		Shader.SetGlobalFloat( "_EsSpecularSharpness", SpecSharpness );
		Shader.SetGlobalColor( "_EsAmbSpecTint", AmbSpecTint );
	}

	void Awake()
	{
		// Sends the globals once at start, since Update only resends after a change.
		UpdateMatFloats();
	}

	void Update()
	{
		if( HasChanged )
		{
			UpdateMatFloats();
		}
		// Cleared every frame, so each change is sent once.
		HasChanged = false;
	}
}
