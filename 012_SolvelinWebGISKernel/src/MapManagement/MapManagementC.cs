using System.Windows;
using Solvelin.WebGIS.Kernel.Map;
using Solvelin.WebGIS.Kernel.Map.UC;
using ESRI.ArcGIS.Client;
using Solvelin.WebGIS.ServiceLayer.DataTransferntObjects.Local;
using Solvelin.WPFTools.Dialogs;
using Solvelin.WebGIS.Kernel.Helpers;
using Solvelin.WebGIS.ServiceLayer.DataTransferntObjects.Responses.Map;
using Solvelin.WebGIS.ServiceLayer.DataTransferntObjects.Responses;
using Solvelin.WebGIS.Kernel.Interfaces;
using System.Windows.Controls;
using Solvelin.WebGIS.ServiceLayer.DataTransferntObjects.DataContracts.Tree;
using Solvelin.WPFTools.Commands;
using Solvelin.WebGIS.ServiceLayer.DataTransferntObjects.Local.RProcessing;
using Solvelin.WebGIS.ServiceLayer.DataTransferntObjects.Shared.Data;
using Solvelin.WebGIS.ServiceLayer.DataTransferntObjects.Shared.Results;
using ESRI.ArcGIS.Client.Geometry;
using System.IO.Compression;
using Solvelin.WebGIS.ServiceLayer.DataTransferntObjects.Shared.Metadata;
using Solvelin.WebGIS.ServiceLayer.DataTransferntObjects.Shared.Portal;
using Solvelin.WebGIS.Kernel.Helpers.NetComExtension;
using Solvelin.WPFTools.Interfaces;
using Solvelin.WebGIS.Kernel.GeoJsonTools;
using Solvelin.WebGIS.Kernel.Map.MapTools;
using Solvelin.NetTopologySuiteContrib.LogicProviders.MapEditor;
using Solvelin.WebGIS.Kernel.Map.LayerItem;

namespace Solvelin.WebGIS.Kernel.MapManagement
{
}
