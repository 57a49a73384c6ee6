using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Micropayment data container.
/// </summary>
[Serializable]
public class MicropaymentPluginInfo
{
	/// <summary>
	/// Name of the type of micropayment.
	/// </summary>
	public string Name = string.Empty;

	/// <summary>
	/// Path to plugin. Example: "VSX/weldedex.vs/Micropayment_Google".
	/// </summary>
	public List<PluginPathPair> PluginPaths = new List<PluginPathPair>();

	/// <summary>
	/// Additional data to launch MenuShop with, ex: nook shop password.
	/// </summary>
	public List<AdditionalDataPair> AdditionalData = new List<AdditionalDataPair>();

	/// <summary>
	/// Stores name of wrapper menu shop.
	/// </summary>
	public string MenuShopWrapperName = string.Empty;

	/// <summary>
	/// Stores name of wrapper quick shop.
	/// </summary>
	public string QuickShopWrapperName = string.Empty;

	/// <summary>
	/// Transforms additional data list to dictionary.
	/// </summary>
	/// <returns>
	/// Dictionary of additional data.
	/// </returns>
	public Dictionary<string, string> GetAdditionalData()
	{
		// Duplicate keys make Add throw ArgumentException; an empty list gives an empty
		// dictionary.
		var result = new Dictionary<string, string>();
		foreach (var pair in AdditionalData)
		{
			result.Add(pair.Key, pair.Value);
		}
		return result;
	}

	public MenuShop MenuShop
	{
		get
		{
			// Each read creates a new instance. The name has to be a type name Type.GetType can
			// resolve, otherwise GetType returns null and CreateInstance throws.
			return (MenuShop)Activator.CreateInstance(Type.GetType(MenuShopWrapperName));
		}
	}

	public QuickShopModel QuickShop
	{
		get
		{
			return (QuickShopModel)Activator.CreateInstance(Type.GetType(QuickShopWrapperName));
		}
	}

	/// <summary>
	/// Storage class for paths.
	/// </summary>
	[Serializable]
	public class PluginPathPair
	{
		/// <summary>
		/// Path to plugin location. Example: "VSX/weldedex.vs/Micropayment_Google".
		/// </summary>
		public string SourcePath = string.Empty;

		/// <summary>
		/// Path to plugin destination in Unity assets. Example: "Assets/Plugins/Android/".
		/// </summary>
		public string DestinationPath = string.Empty;
	}

	/// <summary>
	/// Storage class for additional data.
	/// </summary>
	[Serializable]
	public class AdditionalDataPair
	{
		/// <summary>
		/// Name of a field in menu shop.
		/// </summary>
		public string Key = string.Empty;

		/// <summary>
		/// Value of the field.
		/// </summary>
		public string Value = string.Empty;
	}
}
