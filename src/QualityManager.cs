/*
 * Keeps the saved graphics quality level and applies it to spawned object hierarchies. Setting
 * CurrentQualityLevel saves it, calls SetGlobalQuality and raises QualityLevelChanged, and Init
 * restores the saved value the same way. SetQualityOfHierarchy runs on each new ship. It lowers
 * the LOD of listed fallback shaders, shows or hides the root's shadow caster, and toggles child
 * objects named by the two hierarchy-name fields. Texture resolution changes only when
 * RefreshTextureQuality is called.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

[System.Serializable]
public class QualityManager
{
	/// <summary>
	/// Lower numbers mean higher quality, so stepping down adds 1 and stepping up subtracts 1
	/// within the range -1 to 2.
	/// </summary>
	public enum QualityLevel
	{
		VeryHigh = -1,
		High = 0, 
    	Medium = 1, 
    	Low = 2
	}
	
	public event EventHandler QualityLevelChanged;
	
	private const string CURRENT_QUALITY_LEVEL = "currentQualityLevel";
	
	private QualityLevel _currentQualityLevel;
	public QualityLevel CurrentQualityLevel
	{
		get
		{
			return _currentQualityLevel;
		}

		set
		{
			// Assigning the same level again still saves it and raises the event.
			PreferencesWrapper.savePropery( CURRENT_QUALITY_LEVEL, (int)value );
			_currentQualityLevel = value;
			
			SetGlobalQuality( value );
			OnQualityLevelChanged( EventArgs.Empty );
		}
	}
	
	/// <summary>
	/// Only shaders whose names appear here have their maximumLOD changed; all others keep theirs.
	/// </summary>
	public string[] FallbackShaders;
	
	public string HighQualityHierarchyName = "_high";

	public bool ForceQuality = false;
	public QualityLevel ForcedQualityLevel = QualityLevel.VeryHigh;

	public string VeryHighQualityHierarchyName = "_veryhigh";
	
	
	protected virtual void OnQualityLevelChanged (EventArgs e)
	{
		EventHandler handler = QualityLevelChanged;
		if( handler != null )
			handler( this, e );
	}
	
	public void Init()
	{
		// The saved int is cast without a range check, then the setter writes it back and raises
		// QualityLevelChanged.
		CurrentQualityLevel = (QualityLevel)PreferencesWrapper.loadIntPropery( CURRENT_QUALITY_LEVEL );
	}
	
	public void DecreaseQuality()
	{
		if( CurrentQualityLevel == QualityLevel.Low )
			return;
		
		// For example, High (0) becomes Medium (1); Low is the floor.
		CurrentQualityLevel = CurrentQualityLevel + 1;
	}
	
	public void IncreaseQuality()
	{
		if( CurrentQualityLevel == QualityLevel.VeryHigh )
			return;
		
		// For example, Medium (1) becomes High (0); VeryHigh is the ceiling.
		CurrentQualityLevel = CurrentQualityLevel - 1;	
	}
	
	public void SetQualityOfHierarchy( GameObject hierarchyRoot )
	{
		SetShaderQualityOfHierarchy( hierarchyRoot );
		
		SetObjectQualityOfHierarchy( hierarchyRoot );
	}
	
	private void SetShaderQualityOfHierarchy( GameObject hierarchyRoot )
	{
		// Without includeInactive, renderers on inactive children are not returned.
		Renderer[] renderers = hierarchyRoot.GetComponentsInChildren<Renderer>();
		
		// maximumLOD is set on the shader itself, so the cap reaches every material using that
		// shader, not only this hierarchy. Medium caps at 255, Low at 205, and High or VeryHigh
		// restores 500.
		switch( CurrentQualityLevel )
		{
		case QualityLevel.Medium:
			foreach (var mat in renderers.Select((Renderer r) => {return r.sharedMaterial;}) )
			{
				// Renderers without a material or shader are skipped.
				if( mat != null && mat.shader != null && FallbackShaders.Contains( mat.shader.name ) )
					mat.shader.maximumLOD = 255;
			}
			break;
		case QualityLevel.Low:
			foreach (var mat in renderers.Select((Renderer r) => { return r.sharedMaterial; }))
			{
				if( mat != null && mat.shader != null && FallbackShaders.Contains( mat.shader.name ) )
					mat.shader.maximumLOD = 205;
			}
			break;
		case QualityLevel.VeryHigh:
		case QualityLevel.High:
		default:
			foreach (var mat in renderers.Select((Renderer r) => {return r.sharedMaterial;})) {
				if( mat != null && mat.shader != null && FallbackShaders.Contains( mat.shader.name ) )
					mat.shader.maximumLOD = 500;
			}
			break;
		}
	}

	private void SetObjectQualityOfHierarchy( GameObject hierarchyRoot )
	{
		SetShadowQuality( hierarchyRoot );
		
		SetHighQualityObjects( hierarchyRoot );
		SetVeryHighQualityObjects( hierarchyRoot );
	}

	private void SetShadowQuality( GameObject hierarchyRoot )
	{
		// Only the root object's ShadowCaster is checked; children are not searched. Low hides the
		// shadow and every other level shows it.
		ShadowCaster sc = hierarchyRoot.GetComponent<ShadowCaster>();

		if( sc != null )
		{
			switch (CurrentQualityLevel)
			{
				case QualityLevel.Low:
					sc.HideShadow();
					break;
				case QualityLevel.VeryHigh:
				case QualityLevel.High:
				case QualityLevel.Medium:
					sc.ShowShadow();
					break;
			}
		}
	}
	
	private void SetHighQualityObjects( GameObject hierarchyRoot )
	{		
		List<Transform> rootList = GetQualityObjectRoot( hierarchyRoot.transform, HighQualityHierarchyName );
		
		if( rootList != null )
		{
			// High-detail objects stay on at High and VeryHigh and switch off at Medium and Low.
			bool isActive = false;
			switch (CurrentQualityLevel)
			{
				case QualityLevel.Medium:
				case QualityLevel.Low:
					isActive = false;
					break;
		
				case QualityLevel.VeryHigh:
				case QualityLevel.High:
					isActive = true;
					break;
			}
		
			foreach (var root in rootList)
			{
				// Switching a matched root also switches everything beneath it.
				root.gameObject.SetActive( isActive );
			}
		}
	}
	
	private void SetVeryHighQualityObjects( GameObject hierarchyRoot )
	{		
		List<Transform> rootList = GetQualityObjectRoot( hierarchyRoot.transform, VeryHighQualityHierarchyName );
		
		if( rootList != null )
		{
			// Very-high-detail objects are on only at VeryHigh.
			bool isActive = false;
			switch (CurrentQualityLevel)
			{
				case QualityLevel.High:
				case QualityLevel.Medium:
				case QualityLevel.Low:
					isActive = false;
					break;
		
				case QualityLevel.VeryHigh:
					isActive = true;
					break;
			}
		
			foreach (var root in rootList)
			{
				root.gameObject.SetActive( isActive );
			}
		}
	}
	
	void SetGlobalQuality (QualityLevel value)
	{
	}
	
	private List<Transform> GetQualityObjectRoot( Transform hierarchy, string qualityName )
	{
		// Depth-first search with an exact name match that stops at a match, so a match nested
		// inside another is not listed separately. With no match it returns an empty list.
		List<Transform> rootList = new List<Transform>();
		
		if( hierarchy.name.Equals( qualityName ) )
		{
			rootList.Add( hierarchy );
			
			return rootList;
		}

		foreach (Transform child in hierarchy)
		{
			List<Transform> result = GetQualityObjectRoot( child, qualityName );
			if( result != null )
				rootList.AddRange( result );
		}
		
		return rootList;
	}
	
	public void RefreshTextureQuality()
	{
		if( CurrentQualityLevel == QualityLevel.Low ) {
			// A limit of 2 loads textures at quarter resolution on Low; every other level uses
			// full size.
			QualitySettings.masterTextureLimit = 2;
		} else {
			QualitySettings.masterTextureLimit = 0;
		}
	}
}
