using System.Windows;
using Solvelin.WebGIS.Kernel.Map;
using Solvelin.WebGIS.Kernel.Map.UC;
using ESRI.ArcGIS.Client;
using Solvelin.WebGIS.Kernel.Interfaces;
using System.Windows.Controls;
using Solvelin.WPFTools.Commands;
using ESRI.ArcGIS.Client.Geometry;
using System.IO.Compression;

namespace Solvelin.WebGIS.Kernel.MapManagement
{
}
