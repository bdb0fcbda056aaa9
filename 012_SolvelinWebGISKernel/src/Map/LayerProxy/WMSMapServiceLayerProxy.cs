/*
 * Layer proxy for a WMS service that maps the service's layer list onto SubLayer entries for the
 * table of contents. It translates between layer names, IDs and list positions, and keeps the
 * wrapped layer's VisibleLayers array in step with visibility changes. InitializeTocProperties
 * builds the sub layers from the default visibility, then hands over to the base class's filter
 * and post-initialization steps.
 */
using Solvelin.WebGIS.Kernel.General;
using Solvelin.WebGIS.ServiceLayer;
using Solvelin.WebGIS.ServiceLayer.WMS;
using ESRI.ArcGIS.Client.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Solvelin.WebGIS.Kernel.Map.LayerProxy
{
	public class WMSMapServiceLayerProxy : StructuredLayerProxy
	{
		public string BaseUrl => ((WMSMapServiceLayer)Layer).BaseUrl;

		public override string Url => ((WMSMapServiceLayer)Layer).Url;

		public override string SourceUrl => BaseUrl;

		public override string SourceIdentifier => Url;

		public string Version => ((WMSMapServiceLayer)Layer).Version;

		public string[] AvailableImageFormats => ((WMSMapServiceLayer)Layer).AvailableImageFormats;

		public string ImageFormat => ((WMSMapServiceLayer)Layer).ImageFormat;

		internal WMSMapServiceLayerProxy(WMSMapServiceLayer cLayer)
			: base(cLayer)
		{ }

		internal override int[] GetLayerIDs(List<string> ServiceSubLayerNames, PostInitializationMappingMode MappingMode)
		{
			return GetLayerIDs(ServiceSubLayerNames, MappingMode, false);
		}

		/// <summary>
		/// Output order follows ServiceSubLayerNames. With layers {a:3, b:5} and the names [b, x,
		/// a], the result is [5, 3], or [5, -1, 3] when IncludeMissings is true.
		/// </summary>
		internal override int[] GetLayerIDs(List<string> ServiceSubLayerNames, PostInitializationMappingMode MappingMode, bool IncludeMissings)
		{
			WMSMapServiceLayer mLayer = (WMSMapServiceLayer)Layer;
			Dictionary<string, int> cNameDict = new Dictionary<string, int>();

			if (mLayer.Layers != null)
			{
				foreach (LayerInfo cLayer in mLayer.Layers)
				{
					// Dictionary.Add throws if two service layers share a name.
					cNameDict.Add(cLayer.Name, cLayer.ID);
				}
			}

			List<int> retIDs = new List<int>();

			foreach (string item in ServiceSubLayerNames)
			{
				if (cNameDict.ContainsKey(item))
				{
					retIDs.Add(cNameDict[item]);
				}
				else
				{
					if (IncludeMissings)
					{
						retIDs.Add(-1);
					}
				}
			}

			return retIDs.ToArray();
		}

		/// <summary>
		/// Returns list positions, not layer IDs. With three layers and VisibleLayers [0, 2, 7], it
		/// gives [0, 2], since no position 7 exists. When VisibleLayers is null or empty, the
		/// positions whose DefaultVisibility is true are used instead.
		/// </summary>
		internal override int[] GetDefaultVisibleLayers()
		{
			WMSMapServiceLayer mLayer = (WMSMapServiceLayer)Layer;
			List<int> actVisibleIds = new List<int>();

			LayerInfo[] layerInfos = mLayer.Layers;
			int[] visibleLayerIds = mLayer.VisibleLayers;

			if (layerInfos != null)
			{
				for (int i = 0; i < layerInfos.Length; i++)
				{
					if ((visibleLayerIds != null) && (visibleLayerIds.Length > 0))
					{
						foreach (int visibleId in visibleLayerIds)
						{
							if (visibleId == i)
							{
								actVisibleIds.Add(i);
								break;
							}
						}
					}
					else
					{
						if (layerInfos[i].DefaultVisibility)
						{
							actVisibleIds.Add(i);
						}
					}
				}
			}

			return actVisibleIds.ToArray();
		}

		internal override void InitializeTocProperties()
		{
			WMSMapServiceLayer mLayer = (WMSMapServiceLayer)Layer;

			List<int> actVisibleIds = new List<int>(GetDefaultVisibleLayers());

			LayerInfo[] layerInfos = ((WMSMapServiceLayer)Layer).Layers;

			if (layerInfos != null)
			{
				ShowSubLayers = DefaultShowSubLayers ? true : false;

				bool execAllToc = false;

				for (int i = 0; i < layerInfos.Length; i++)
				{
					// The sub layer's display name is the service layer's Alias, and its ID is the
					// service layer ID.
					SubLayer newSubLayer = new SubLayer(layerInfos[i].ID, layerInfos[i].InternalID, layerInfos[i].Alias, layerInfos[i].MinScale, layerInfos[i].MaxScale, layerInfos[i].Extent);

					SubLayers.Add(newSubLayer);

					// A lone layer is always made visible, and its ID is added to the visible
					// list. execAllToc records whether position 0 was visible by default.
					if (layerInfos.Length == 1)
					{
						execAllToc = actVisibleIds.Contains(0);

						newSubLayer.IsVisible = true;
						actVisibleIds.Add(newSubLayer.ID); //HINT aktiviert für die Benutzung der IsBoolProperty im DataTemplate
					}
					else
					{
						newSubLayer.IsVisible = actVisibleIds.Contains(i); ;
					}
				}

				// In both branches Visibility ends up equal to DefaultVisibility.
				if (execAllToc && DefaultVisibility)
				{
					Visibility = true;
				}
				else
				{
					Visibility = DefaultVisibility;
				}


				// HINT Festlegung der Defaultsichtbarkeiten (Nur zu Initialisierung der Map Services):
				if (actVisibleIds.Count > 0) // NeverVisible-Problem gelöst
				{
					// VisibleLayers is written only when at least one ID is visible, so an empty
					// default keeps the layer's existing setting.
					mLayer.VisibleLayers = actVisibleIds.ToArray();
				}
			}

			// These run after the sub layers and visibility are in place.
			SetFilterDriverVisibility();

			PostInitTocProperties();
		}

		/// <summary>
		/// Starts from the currently visible IDs and applies each entry. For example, visible [0,
		/// 2] with {1: true, 2: false} becomes [0, 1]. Adding an existing ID or removing an absent
		/// one changes nothing.
		/// </summary>
		public override void SetLayersVisibility(Dictionary<int, bool> Layers)
		{
			WMSMapServiceLayer mLayer = (WMSMapServiceLayer)Layer;
			List<int> actVisibleIds = new List<int>(GetActualVisibleLayers());

			foreach (var pair in Layers)
			{
				if (pair.Value) //Ausgeblendeter Sublayer wird aktiviert
				{
					if (!actVisibleIds.Contains(pair.Key))
					{
						actVisibleIds.Add(pair.Key);
					}
				}
				else //Aktivierter Sublayer wird ausgeblendet
				{
					if (actVisibleIds.Contains(pair.Key))
					{
						actVisibleIds.Remove(pair.Key);
					}
				}
			}

			mLayer.VisibleLayers = actVisibleIds.ToArray();
		}

		public override void SetUseProxyURL(bool UseProxyUrl)
		{
			((WMSMapServiceLayer)Layer).ProxyURL = UseProxyUrl ? UriProxyHandler.DefaultProxyUrl : null;
		}

		protected override bool GetUseProxyURL()
		{
			return ((WMSMapServiceLayer)Layer).ProxyURL == null ? false : true;
		}
	}
}
