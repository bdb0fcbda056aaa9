/*
 * Layer proxy for an ArcGIS tiled map service. Url, Token and proxy settings are read and written
 * directly on the wrapped ArcGISTiledMapServiceLayer. After the layer initializes, the proxy
 * extends the tiling scheme with two extra levels of detail and fetches the service's JSON
 * description to learn the tile ImageFormat. Sub layer visibility has no meaning here, so
 * SetLayersVisibility does nothing.
 */
using Solvelin.WebGIS.Kernel.General;
using Solvelin.WebGIS.Kernel.Interfaces;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Solvelin.WebGIS.Kernel.Map.LayerProxy
{
	public class TiledMapServiceLayerProxy : ServiceLayerProxy, ISecuredLayerProxy
	{
		public override string Url
		{
			get { return ((ArcGISTiledMapServiceLayer)Layer).Url; }
		}

		public override string SourceUrl
		{
			get { return Url; }
		}

		public override string SourceIdentifier
		{
			get { return Url; }
		}

		public string ImageFormat { get; set; }

		public string Token
		{
			get { return ((ArcGISTiledMapServiceLayer)Layer).Token; }
			set { ((ArcGISTiledMapServiceLayer)Layer).Token = value; }
		}

		public TiledMapServiceLayerProxy(ArcGISTiledMapServiceLayer cLayer)
			: base(cLayer)
		{
			Layer.Initialized += Layer_Initialized;
		}

		/// <summary>
		/// The handler unsubscribes itself, so the levels of detail are appended only once per
		/// layer.
		/// </summary>
		private void Layer_Initialized(object sender, EventArgs e)
		{
			ArcGISTiledMapServiceLayer MapLayer = sender as ArcGISTiledMapServiceLayer;
			MapLayer.Initialized -= Layer_Initialized;

			if (MapLayer.TileInfo != null)
			{
				// Levels with resolution 0 and 1000000 are appended after the service's own
				// levels.
				List<ESRI.ArcGIS.Client.Lod> OrigLods = MapLayer.TileInfo.Lods.ToList();
				OrigLods.Add(new ESRI.ArcGIS.Client.Lod()
				{
					Resolution = 0
				});
				OrigLods.Add(new ESRI.ArcGIS.Client.Lod()
				{
					Resolution = 1000000
				});
				MapLayer.TileInfo.Lods = OrigLods.ToArray();
			}

			GetImageFormat();
		}

		internal override void InitializeTocProperties()
		{
			ArcGISTiledMapServiceLayer mLayer = (ArcGISTiledMapServiceLayer)Layer;

			if (!string.IsNullOrWhiteSpace(mLayer.CopyrightText))
			{
				Copyright = new CopyrightUnit(mLayer.CopyrightText);
			}
		}

		public override void SetLayersVisibility(Dictionary<int, bool> Layers)
		{

		}

		public override void SetUseProxyURL(bool UseProxyUrl)
		{
			((ArcGISTiledMapServiceLayer)Layer).ProxyURL = UseProxyUrl ? ServiceLayer.UriProxyHandler.DefaultProxyUrl : null;
		}

		/// <summary>
		/// True whenever any proxy URL is set, not only the default one.
		/// </summary>
		protected override bool GetUseProxyURL()
		{
			return ((ArcGISTiledMapServiceLayer)Layer).ProxyURL == null ? false : true;
		}

		private void GetImageFormat()
		{
			using (WebClient client = new WebClient())
			{
				client.DownloadStringCompleted += new DownloadStringCompletedEventHandler(client_DownloadStringCompleted);

				// For example, a Url ending in /MapServer becomes /MapServer?f=json, plus &token=…
				// with the token URI-escaped when one is set.
				string remoteURL = string.Format("{0}?f=json", Url);
				if (!string.IsNullOrEmpty(Token))
					remoteURL += "&token=" + Uri.EscapeDataString(Token);
				client.DownloadStringAsync(new Uri(remoteURL));
			}
		}

		/// <summary>
		/// Reads tileInfo.format from the JSON. A failed download, bad JSON or a missing key is
		/// swallowed, leaving ImageFormat unchanged, null by default.
		/// </summary>
		private void client_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
		{
			try
			{
				JObject tiledServiceLayerDescription = JObject.Parse(e.Result);
				ImageFormat = (string)tiledServiceLayerDescription["tileInfo"]["format"];
			}
			catch (Exception) { }
		}
	}
}
