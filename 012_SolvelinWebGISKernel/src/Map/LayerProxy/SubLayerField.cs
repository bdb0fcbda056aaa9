/*
 * Describes one attribute field of a sub layer: name, database name, alias, ESRI field type,
 * length and optional coded domain values. It can be built from explicit values or from an ESRI
 * Field.
 */
using ESRI.ArcGIS.Client.FeatureService;
using ESRI.ArcGIS.Client.Tasks;
using System;
using System.Collections.Generic;

namespace Solvelin.WebGIS.Kernel.Map.LayerProxy
{
	public class SubLayerField
	{
		public string Name { get; private set; }
		public string DBName { get; private set; }
		public string Alias { get; private set; }
		public ESRI.ArcGIS.Client.Field.FieldType FieldType { get; private set; }
		public int Length { get; private set; }

		public IDictionary<object, string> DomainValues { get; private set; }

		public SubLayerField(string Name, string Alias, string DBName, ESRI.ArcGIS.Client.Field.FieldType Type, int Length)
			: this(Name, Alias, DBName, Type, Length, null)
		{ }

		/// <summary>
		/// For an ESRI Field, the Name is used for both Name and DBName. DomainValues is set only
		/// for a CodedValueDomain; for any other domain, or none, it stays null.
		/// </summary>
		public SubLayerField(ESRI.ArcGIS.Client.Field cField)
			: this(cField.Name, cField.Alias, cField.Name, cField.Type, cField.Length)
		{
			if (cField.Domain != null && cField.Domain is CodedValueDomain)
			{
				IDictionary<object, string> cDictionary = ((CodedValueDomain)cField.Domain).CodedValues;
				DomainValues = cDictionary;
			}
		}

		public SubLayerField(string Name, string Alias, string DBName, ESRI.ArcGIS.Client.Field.FieldType Type, int Length, IDictionary<object, string> DomainValues)
		{
			this.Name = Name;
			this.Alias = Alias;
			this.DBName = DBName;
			this.FieldType = Type;
			this.Length = Length;
			this.DomainValues = DomainValues;
		}
	}
}
