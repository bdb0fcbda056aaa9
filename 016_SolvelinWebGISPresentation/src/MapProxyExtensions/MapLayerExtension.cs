using Solvelin.WebGIS.ServiceLayer.IMS;
using Solvelin.WebGIS.ServiceLayer.Mar;
using Solvelin.WebGIS.ServiceLayer.WMS;
using Solvelin.WebGIS.Kernel.Map.Layers;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using ESRI.ArcGIS.Client.Symbols;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Solvelin.WebGIS.Presentation.MapProxyExtensions {
    /// <summary>
    /// Extension pro vytvoření samotného layerů.
    /// </summary>
    internal static class MapLayerExtension {

        /// <summary>
        /// Extension pro tvorbu dynamických dat pro ArcGIS
        /// </summary>
        /// <param name="Input"></param>
        /// <returns></returns>
        public static ArcGISDynamicMapServiceLayer CreateMapLayer(this ArcGISDynamicMapServiceLayer Input) {
            if (Input.VisibleLayers == null || Input.VisibleLayers.Length == 0) return null; //Pokud se má vykreslovat pouze podskupina prvků, a tato je prázdná, pak nebudu vracet žádný výsledek.

            var lResult = new ArcGISDynamicMapServiceLayer {
                ImageFormat = Input.ImageFormat,
                Url = Input.Url,
                VisibleLayers = Input.VisibleLayers,
                Token = Input.Token
            };
            return lResult;
        }

        /// <summary>
        /// Extension pro tvorbu FS dat pro ArcGIS.
        /// </summary>
        /// <param name="Input"></param>
        /// <returns></returns>
        public static ArcGISFeatureServiceLayer CreateMapLayer(this ArcGISFeatureServiceLayer Input) {
            ArcGISFeatureServiceLayer lResult = new ArcGISFeatureServiceLayer {
                Url = Input.Url,
                Token = Input.Token
            };
            return lResult;
        }

        /// <summary>
        /// Extension pro tvorbu tiled dat pro ArcGIS
        /// </summary>
        /// <param name="Input"></param>
        /// <returns></returns>
        public static ArcGISTiledMapServiceLayer CreateMapLayer(this ArcGISTiledMapServiceLayer Input) {
            ArcGISTiledMapServiceLayer lResult = new ArcGISTiledMapServiceLayer {
                Url = Input.Url,
                Token = Input.Token
            };
            lResult.Initialized += new EventHandler<EventArgs>(ArcGISTiledMapServiceLayer_Initialized);
            return lResult;
        }

        static void ArcGISTiledMapServiceLayer_Initialized(object sender, EventArgs e) {
            ArcGISTiledMapServiceLayer lSender = sender as ArcGISTiledMapServiceLayer;
            lSender.Initialized -= ArcGISTiledMapServiceLayer_Initialized;

            //Pouhé obejití chyby esri ArcGIS, kdy pokud při konstrukci vrstvy není určena minimální resolution (odpovídá minimalnímu měřítku dané vrstvy),
            //pak se tato vrstva v mapě i tak nevykreslí.

            if (lSender.TileInfo != null) {
                List<Lod> lLods = lSender.TileInfo.Lods.ToList();
                lLods.Add(new Lod() {Resolution = 0});
                lSender.TileInfo.Lods = lLods.ToArray();
            }
        }

        /// <summary>
        /// Extension pro tvorbu image dat pro ArcGIS
        /// </summary>
        /// <param name="Input"></param>
        /// <returns></returns>
        public static ArcGISImageServiceLayer CreateMapLayer(this ArcGISImageServiceLayer Input) {
            ArcGISImageServiceLayer lResult = new ArcGISImageServiceLayer {
                Url = Input.Url,
                Token = Input.Token,
                RenderingRule = Input.RenderingRule,
                ImageFormat = Input.ImageFormat
            };
            lResult.Initialized += new EventHandler<EventArgs>(ArcGISImageServiceLayer_Initialized);
            return lResult;
        }

        static void ArcGISImageServiceLayer_Initialized(object sender, EventArgs e) {
            ArcGISImageServiceLayer lSender = sender as ArcGISImageServiceLayer;
            lSender.Initialized -= ArcGISImageServiceLayer_Initialized; 
        }

        /// <summary>
        /// Extension pro tvorbu WMS dat.
        /// </summary>
        /// <param name="Input"></param>
        /// <returns></returns>
        public static WMSMapServiceLayer CreateMapLayer(this WMSMapServiceLayer Input) {
            if (Input.VisibleLayers == null || Input.VisibleLayers.Length == 0) return null; //Pokud se má vykreslovat pouze podskupina prvků, a tato je prázdná, pak nebudu vracet žádný výsledek.

            var lResult = new WMSMapServiceLayer {
                Url = Input.Url,
                ImageFormat = Input.ImageFormat,
                Version = Input.Version,
                VisibleLayers = Input.VisibleLayers
            };
            lResult.ProxyURL = Support.UriProxyHandler.ProxyUrl;
            return lResult;
        }

        /// <summary>
        /// Extension pro tvorbu MAR dat.
        /// </summary>
        /// <param name="Input"></param>
        /// <returns></returns>
        public static MarMapServiceLayer CreateMapLayer(this MarMapServiceLayer Input) {
            if (Input.VisibleLayers == null || Input.VisibleLayers.Length == 0) return null; //Pokud se má vykreslovat pouze podskupina prvků, a tato je prázdná, pak nebudu vracet žádný výsledek.

            var lResult = new MarMapServiceLayer {
                Url = Input.Url,
                Extended = Input.Extended,
                VisibleLayers = Input.VisibleLayers
            };
            lResult.ProxyURL = Support.UriProxyHandler.ProxyUrl;

            return lResult;
        }

        /// <summary>
        /// Extension pro tvorbu IMS dat.
        /// </summary>
        /// <param name="Input"></param>
        /// <returns></returns>
        public static IMSMapServiceLayer CreateMapLayer(this IMSMapServiceLayer Input) {
            if (Input.VisibleLayers == null || Input.VisibleLayers.Length == 0) return null; //Pokud se má vykreslovat pouze podskupina prvků, a tato je prázdná, pak nebudu vracet žádný výsledek.

            IMSMapServiceLayer lResult = new IMSMapServiceLayer {
                ServerUrl = Input.ServerUrl,
                ServiceName = Input.ServiceName,

                VisibleLayers = Input.VisibleLayers
            };
            lResult.ProxyURL = Support.UriProxyHandler.ProxyUrl;

            return lResult;
        }
    }
}
