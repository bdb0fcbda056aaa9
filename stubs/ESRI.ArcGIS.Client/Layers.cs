// Stand-in for the layer classes of the ArcGIS Runtime SDK for WPF (not served by any registry):
// DependencyObjects holding their state; the ArcGIS REST layers read their service description on
// Initialize and raise Initialized or InitializationFailed. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ESRI.ArcGIS.Client.FeatureService;
using ESRI.ArcGIS.Client.Geometry;
using Newtonsoft.Json.Linq;

namespace ESRI.ArcGIS.Client
{
    public class Layer : DependencyObject
    {
        public Layer()
        {
            Visible = true;
            Opacity = 1;
        }

        /// <summary>
        /// ID, Visible, Opacity and the other layer settings are plain CLR properties in this stub,
        /// so they cannot be the target of a WPF binding, whereas ArcGIS's Layer defines them as
        /// dependency properties.
        /// </summary>
        public string ID { get; set; }
        public Envelope FullExtent { get; set; }
        public SpatialReference SpatialReference { get; set; }
        public bool IsInitialized { get; private set; }
        public Exception InitializationFailure { get; set; }
        public double MinimumResolution { get; set; }
        public double MaximumResolution { get; set; }
        public double Opacity { get; set; }

        private bool _Visible;
        public bool Visible
        {
            get { return _Visible; }
            set
            {
                _Visible = value;
                OnLayerChanged();
            }
        }

        /// <summary>The map the layer was added to.</summary>
        public Map Map { get; internal set; }

        public event EventHandler<EventArgs> Initialized;
        public event EventHandler<EventArgs> InitializationFailed;

        /// <summary>
        /// Ends the initialisation: InitializationFailed where InitializationFailure was set,
        /// else Initialized.
        /// </summary>
        public virtual void Initialize()
        {
            CompleteInitialization();
        }

        internal void CompleteInitialization()
        {
            if (InitializationFailure != null)
            {
                InitializationFailed?.Invoke(this, EventArgs.Empty);
                return;
            }
            IsInitialized = true;
            Initialized?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Records the failure and raises InitializationFailed.</summary>
        internal void FailInitialization(Exception error)
        {
            InitializationFailure = error;
            CompleteInitialization();
        }

        /// <summary>Asks for a redraw; the stand-in draws nothing.</summary>
        protected void OnLayerChanged()
        {
        }
    }

    public class LayerCollection : ObservableCollection<Layer>
    {
        internal Map Owner { get; set; }

        internal LayerCollection(Map map)
        {
            Owner = map;
        }

        protected override void InsertItem(int index, Layer item)
        {
            base.InsertItem(index, item);
            Owner.Attach(item);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Map = null;
            base.RemoveItem(index);
        }
    }

    public class ImageParameters
    {
        public Envelope Extent { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }

    public class ImageResult
    {
        public ImageResult(Envelope extent, int imageHeight)
        {
            Extent = extent;
        }

        public Envelope Extent { get; private set; }
    }

    public abstract class DynamicMapServiceLayer : Layer
    {
        public delegate void OnUrlComplete(string url, ImageResult imageResult);

        /// <summary>The URL of the map image for the given extent and size.</summary>
        public abstract void GetUrl(ImageParameters properties, OnUrlComplete onComplete);
    }

    public abstract class TiledMapServiceLayer : Layer
    {
    }

    public class LayerInfo
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public bool DefaultVisibility { get; set; }
        public double MinScale { get; set; }
        public double MaxScale { get; set; }
        public int[] SubLayerIds { get; set; }
    }

    public class LayerDefinition
    {
        public int LayerID { get; set; }
        public string Definition { get; set; }
    }

    public class LayerLegendInfo
    {
        public int SubLayerID { get; set; }
        public string LayerName { get; set; }
        public List<LayerLegendInfo> LayerLegendInfos { get; set; }
        public List<LegendItemInfo> LegendItemInfos { get; set; }
    }

    public class LegendItemInfo
    {
        public string Label { get; set; }
        public ImageSource ImageSource { get; set; }
    }

    public class Lod
    {
        public double Resolution { get; set; }
    }

    public class TileInfo
    {
        public Lod[] Lods { get; set; }
    }

    public class RenderingRule
    {
        public string RasterFunctionName { get; set; }
    }

    public class RasterFunctionInfo
    {
        public string Name { get; set; }
        public string Description { get; set; }
    }

    public class FeatureLayerInfo
    {
        public List<Field> Fields { get; set; }
    }

    public class Field
    {
        public enum FieldType
        {
            Unknown, SmallInteger, Integer, Single, Double, String, Date, OID, Geometry, Blob, Raster, GUID, GlobalID, XML
        }

        public string Name { get; set; }
        public string Alias { get; set; }
        public FieldType Type { get; set; }
        public int Length { get; set; }
        public Domain Domain { get; set; }

        internal static List<Field> Parse(JToken fields)
        {
            return fields == null ? new List<Field>() : fields.Select(f => new Field()
            {
                Name = (string)f["name"],
                Alias = (string)f["alias"],
                Length = f["length"] == null ? 0 : (int)f["length"],
                Type = ParseType((string)f["type"]),
                Domain = f["domain"] is JObject && (string)f["domain"]["type"] == "codedValue"
                    ? new CodedValueDomain() { CodedValues = f["domain"]["codedValues"].ToDictionary(x => RestClient.ToValue(x["code"]), x => (string)x["name"]) }
                    : null
            }).ToList();
        }

        private static FieldType ParseType(string type)
        {
            FieldType res;
            return type != null && Enum.TryParse(type.Replace("esriFieldType", ""), true, out res) ? res : FieldType.Unknown;
        }
    }

    /// <summary>Reads the REST description (and legend) of a map, image or feature service.</summary>
    internal static class RestLayerSupport
    {
        internal static string Query(string url, string token, string proxy, string resource, IDictionary<string, string> extra = null)
        {
            var q = new Dictionary<string, string>() { { "f", "json" } };
            if (!string.IsNullOrEmpty(token)) q["token"] = token;
            if (extra != null) foreach (var kv in extra) q[kv.Key] = kv.Value;
            return RestClient.Prefix(proxy, RestClient.WithQuery(url.TrimEnd('/') + resource, q));
        }

        internal static void Describe(Layer layer, string url, string token, string proxy, Action<JObject> parse)
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                layer.FailInitialization(new ArgumentException("No service URL."));
                return;
            }
            RestClient.Request(Query(url, token, proxy, ""), null, json =>
            {
                layer.SpatialReference = layer.SpatialReference ?? RestClient.ToSpatialReference(json["spatialReference"]);
                layer.FullExtent = RestClient.ToGeometry(json["fullExtent"] ?? json["extent"], layer.SpatialReference) as Envelope;
                parse(json);
                layer.CompleteInitialization();
            }, layer.FailInitialization);
        }

        internal static void Legend(string url, string token, string proxy, int? onlyLayer, Action<LayerLegendInfo> ok, Action<Exception> fail)
        {
            RestClient.Request(Query(url, token, proxy, "/legend"), null, json =>
            {
                var root = new LayerLegendInfo() { LayerLegendInfos = new List<LayerLegendInfo>(), LegendItemInfos = new List<LegendItemInfo>() };
                foreach (var l in json["layers"] ?? new JArray())
                {
                    if (onlyLayer.HasValue && (int)l["layerId"] != onlyLayer.Value)
                        continue;
                    root.LayerLegendInfos.Add(new LayerLegendInfo()
                    {
                        SubLayerID = (int)l["layerId"],
                        LayerName = (string)l["layerName"],
                        LayerLegendInfos = new List<LayerLegendInfo>(),
                        LegendItemInfos = (l["legend"] ?? new JArray()).Select(i => new LegendItemInfo() { Label = (string)i["label"], ImageSource = Image((string)i["imageData"]) }).ToList()
                    });
                }
                ok(root);
            }, fail);
        }

        private static ImageSource Image(string base64)
        {
            if (string.IsNullOrEmpty(base64))
                return null;
            var img = new BitmapImage();
            img.BeginInit();
            img.StreamSource = new MemoryStream(Convert.FromBase64String(base64));
            img.CacheOption = BitmapCacheOption.OnLoad;
            img.EndInit();
            return img;
        }
    }

    public class ArcGISDynamicMapServiceLayer : DynamicMapServiceLayer
    {
        public enum RestImageFormat { PNG, PNG8, PNG24, PNG32, JPG, GIF, BMP }

        public string Url { get; set; }
        public string Token { get; set; }
        public string ProxyURL { get; set; }
        public string CopyrightText { get; private set; }
        public bool DisableClientCaching { get; set; }
        public RestImageFormat ImageFormat { get; set; }
        public LayerInfo[] Layers { get; private set; }
        public ObservableCollection<LayerDefinition> LayerDefinitions { get; set; }

        private int[] _VisibleLayers;
        public int[] VisibleLayers
        {
            get { return _VisibleLayers; }
            set
            {
                _VisibleLayers = value;
                OnLayerChanged();
            }
        }

        public override void Initialize()
        {
            RestLayerSupport.Describe(this, Url, Token, ProxyURL, json =>
            {
                CopyrightText = (string)json["copyrightText"];
                Layers = (json["layers"] ?? new JArray()).Select(l => new LayerInfo()
                {
                    ID = (int)l["id"],
                    Name = (string)l["name"],
                    DefaultVisibility = l["defaultVisibility"] == null || (bool)l["defaultVisibility"],
                    MinScale = l["minScale"] == null ? 0 : (double)l["minScale"],
                    MaxScale = l["maxScale"] == null ? 0 : (double)l["maxScale"],
                    SubLayerIds = l["subLayerIds"] == null || l["subLayerIds"].Type == JTokenType.Null ? null : l["subLayerIds"].Select(x => (int)x).ToArray()
                }).ToArray();
            });
        }

        /// <summary>
        /// In this stub Refresh only calls the empty OnLayerChanged, so nothing is requested again,
        /// whereas ArcGIS's Refresh fetches a new map image for the layer.
        /// </summary>
        public void Refresh()
        {
            OnLayerChanged();
        }

        public void QueryLegendInfos(Action<LayerLegendInfo> ok, Action<Exception> fail)
        {
            RestLayerSupport.Legend(Url, Token, ProxyURL, null, ok, fail);
        }

        public override void GetUrl(ImageParameters properties, OnUrlComplete onComplete)
        {
            var e = properties.Extent;
            var q = new Dictionary<string, string>()
            {
                { "bbox", string.Join(",", RestClient.Num(e.XMin), RestClient.Num(e.YMin), RestClient.Num(e.XMax), RestClient.Num(e.YMax)) },
                { "size", properties.Width + "," + properties.Height },
                { "format", ImageFormat.ToString().ToLowerInvariant() },
                { "transparent", "true" },
                { "f", "image" }
            };
            if (VisibleLayers != null) q["layers"] = "show:" + string.Join(",", VisibleLayers);
            if (LayerDefinitions != null && LayerDefinitions.Count > 0)
                q["layerDefs"] = string.Join(";", LayerDefinitions.Select(d => d.LayerID + ":" + d.Definition));
            if (!string.IsNullOrEmpty(Token)) q["token"] = Token;
            if (DisableClientCaching) q["_ts"] = DateTime.Now.Ticks.ToString();
            onComplete(RestClient.Prefix(ProxyURL, RestClient.WithQuery(Url.TrimEnd('/') + "/export", q)), new ImageResult(e, properties.Height));
        }
    }

    public class ArcGISTiledMapServiceLayer : TiledMapServiceLayer
    {
        public string Url { get; set; }
        public string Token { get; set; }
        public string ProxyURL { get; set; }
        public string CopyrightText { get; private set; }
        public TileInfo TileInfo { get; private set; }

        public override void Initialize()
        {
            RestLayerSupport.Describe(this, Url, Token, ProxyURL, json =>
            {
                CopyrightText = (string)json["copyrightText"];
                var lods = json["tileInfo"] == null ? null : json["tileInfo"]["lods"];
                TileInfo = new TileInfo() { Lods = (lods ?? new JArray()).Select(l => new Lod() { Resolution = (double)l["resolution"] }).ToArray() };
            });
        }
    }

    public class ArcGISImageServiceLayer : DynamicMapServiceLayer
    {
        public enum ImageServiceImageFormat { PNG, PNG8, PNG24, JPG, JPGPNG, jpgpng = JPGPNG }

        public string Url { get; set; }
        public string Token { get; set; }
        public string ProxyURL { get; set; }
        public string CopyrightText { get; private set; }
        public ImageServiceImageFormat ImageFormat { get; set; }
        public List<Field> Fields { get; private set; }
        public IEnumerable<RasterFunctionInfo> RasterFunctionInfos { get; private set; }

        private RenderingRule _RenderingRule;
        public RenderingRule RenderingRule
        {
            get { return _RenderingRule; }
            set
            {
                _RenderingRule = value;
                OnLayerChanged();
            }
        }

        public override void Initialize()
        {
            RestLayerSupport.Describe(this, Url, Token, ProxyURL, json =>
            {
                CopyrightText = (string)json["copyrightText"];
                Fields = Field.Parse(json["fields"]);
                RasterFunctionInfos = (json["rasterFunctionInfos"] ?? new JArray()).Select(r => new RasterFunctionInfo() { Name = (string)r["name"], Description = (string)r["description"] }).ToList();
            });
        }

        public override void GetUrl(ImageParameters properties, OnUrlComplete onComplete)
        {
            var e = properties.Extent;
            var q = new Dictionary<string, string>()
            {
                { "bbox", string.Join(",", RestClient.Num(e.XMin), RestClient.Num(e.YMin), RestClient.Num(e.XMax), RestClient.Num(e.YMax)) },
                { "size", properties.Width + "," + properties.Height },
                { "format", ImageFormat.ToString().ToLowerInvariant() },
                { "f", "image" }
            };
            if (RenderingRule != null) q["renderingRule"] = new JObject(new JProperty("rasterFunction", RenderingRule.RasterFunctionName)).ToString(Newtonsoft.Json.Formatting.None);
            if (!string.IsNullOrEmpty(Token)) q["token"] = Token;
            onComplete(RestClient.Prefix(ProxyURL, RestClient.WithQuery(Url.TrimEnd('/') + "/exportImage", q)), new ImageResult(e, properties.Height));
        }
    }

    public class GraphicsLayer : Layer
    {
        public GraphicsLayer()
        {
            Graphics = new GraphicCollection();
        }

        public GraphicCollection Graphics { get; set; }
        public bool IsHitTestVisible { get; set; }

        public IEnumerable<Graphic> SelectedGraphics
        {
            get { return Graphics.Where(x => x.Selected).ToList(); }
        }

        public int SelectionCount
        {
            get { return Graphics.Count(x => x.Selected); }
        }

        /// <summary>Raised for a click on a graphic; the stand-in renders none, so nothing raises it.</summary>
        public event EventHandler<GraphicMouseButtonEventArgs> MouseLeftButtonDown;

        public void ClearGraphics()
        {
            Graphics.Clear();
        }
    }

    public class FeatureLayer : GraphicsLayer
    {
        public enum QueryMode { Snapshot, OnDemand, SelectionOnly }

        public string Url { get; set; }
        public string Token { get; set; }
        public string ProxyUrl { get; set; }
        public QueryMode Mode { get; set; }
        public FeatureLayerInfo LayerInfo { get; private set; }

        /// <summary>
        /// In this stub only the field list is read, and no features are ever loaded into Graphics,
        /// whatever Mode is set; ArcGIS's FeatureLayer queries its features from the service once
        /// it is initialized.
        /// </summary>
        public override void Initialize()
        {
            RestLayerSupport.Describe(this, Url, Token, ProxyUrl, json =>
            {
                LayerInfo = new FeatureLayerInfo() { Fields = Field.Parse(json["fields"]) };
            });
        }

        /// <summary>The legend of this layer, read from its service's legend.</summary>
        public void QueryLegendInfos(Action<LayerLegendInfo> ok, Action<Exception> fail)
        {
            string url = Url.TrimEnd('/');
            int id;
            int cut = url.LastIndexOf('/');
            if (cut < 0 || !int.TryParse(url.Substring(cut + 1), out id))
            {
                fail(new ArgumentException("The URL names no layer of a service."));
                return;
            }
            RestLayerSupport.Legend(url.Substring(0, cut), Token, ProxyUrl, id, ok, fail);
        }
    }

    public class ElementLayer : Layer
    {
        public static readonly DependencyProperty EnvelopeProperty =
            DependencyProperty.RegisterAttached("Envelope", typeof(Envelope), typeof(ElementLayer), new PropertyMetadata(null));

        public ElementLayer()
        {
            Children = new ObservableCollection<UIElement>();
        }

        public ObservableCollection<UIElement> Children { get; private set; }

        public static Envelope GetEnvelope(UIElement element)
        {
            return (Envelope)element.GetValue(EnvelopeProperty);
        }

        /// <summary>
        /// In this stub the envelope is only stored on the element and nothing places the children;
        /// ArcGIS's ElementLayer positions and sizes each child on the map by this envelope.
        /// </summary>
        public static void SetEnvelope(UIElement element, Envelope value)
        {
            element.SetValue(EnvelopeProperty, value);
        }
    }
}

namespace ESRI.ArcGIS.Client.FeatureService
{
    public class Domain
    {
    }

    public class CodedValueDomain : Domain
    {
        public IDictionary<object, string> CodedValues { get; set; }
    }
}
