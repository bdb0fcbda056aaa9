/*
 * View model for one sub layer of a map service as shown in the table of contents. It holds
 * display flags, the scale range, the extent and the field schema. It routes UI commands and state
 * changes out through SubLayerEventHandler events, so the owning layer proxy does the real work of
 * selecting, filtering, editing and querying. The field helpers all read FieldCollection, which
 * SubLayerInitializer fills once its feature layer has initialized. Reading them before that
 * throws a NullReferenceException.
 */
using Solvelin.WebGIS.Kernel.General;
using Solvelin.WPFTools;
using Solvelin.WPFTools.Commands;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.FeatureService;
using ESRI.ArcGIS.Client.Geometry;
using ESRI.ArcGIS.Client.Tasks;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Input;

namespace Solvelin.WebGIS.Kernel.Map.LayerProxy
{
	public delegate void SubLayerEventHandler(SubLayer sender, EventArgs e);

	public class SubLayerEventArgs
	{
		public SubLayer TargetSubLayer { get; set; }
	}

	public class SubLayer : ViewModelBase
	{
		public event SubLayerEventHandler OnPreSelect;
		public event SubLayerEventHandler OnVisibilityChanged;
		public event SubLayerEventHandler OnIsFilterChanged;
		public event SubLayerEventHandler OnEditStatusChanged;
		public event SubLayerEventHandler OnQueryPrepare;
		/// <summary>
		/// Handlers of OnOIDQuery receive a SubLayerOIDQueryEventArgs typed as EventArgs and must
		/// cast it to read the OID.
		/// </summary>
		public event SubLayerEventHandler OnOIDQuery;

		#region Members Properties
		public int ID { get; set; }
		public string InternalID { get; set; }

		private string _LayerName;
		/// <summary>
		/// LayerName is the editable display name, used with EditNameMode, while OrigName keeps the
		/// name given to the constructor.
		/// </summary>
		public string LayerName { get { return _LayerName; } set { _LayerName = value; NotifyPropertyChanged("LayerName"); } }
		public string OrigName { get; private set; }

		private bool _IsVisible = false;
		/// <summary>
		/// The setter notifies and raises OnVisibilityChanged on every assignment, even when the
		/// value is unchanged, and the event fires after the property notification.
		/// </summary>
		public bool IsVisible
		{
			get { return _IsVisible; }
			set
			{
				_IsVisible = value;
				NotifyPropertyChanged("IsVisible");
				VisibilityChanged();
			}
		}

		private bool _IsScaleVisible = false;
		public bool IsScaleVisible
		{
			get { return _IsScaleVisible; }
			set
			{
				_IsScaleVisible = value;
				NotifyPropertyChanged("IsScaleVisible");
			}
		}

		private bool _IsTocVisible = true;
		public bool IsTocVisible
		{
			get { return _IsTocVisible; }
			set
			{
				_IsTocVisible = value;
				NotifyPropertyChanged("IsTocVisible");
			}
		}

		private bool _IsFiltered = false;
		/// <summary>
		/// As with IsVisible, every assignment raises OnIsFilterChanged, whether or not the value
		/// changed.
		/// </summary>
		public bool IsFiltered
		{
			get { return _IsFiltered; }
			set
			{
				_IsFiltered = value;
				NotifyPropertyChanged("IsFiltered");

				IsFilteredChanged();
			}
		}

		private bool _IsSelected = false;
		public bool IsSelected
		{
			get { return _IsSelected; }
			set
			{
				_IsSelected = value;
				NotifyPropertyChanged("IsSelected");
			}
		}

		private bool _IsEditable = false;
		public bool IsEditable
		{
			get { return _IsEditable; }
			set
			{
				_IsEditable = value;
				NotifyPropertyChanged("IsEditable");
			}
		}

		private bool _IsEdited = false;
		/// <summary>
		/// Every assignment raises OnEditStatusChanged after notifying, whether or not the value
		/// changed.
		/// </summary>
		public bool IsEdited
		{
			get { return _IsEdited; }
			set
			{
				_IsEdited = value;
				NotifyPropertyChanged("IsEdited");

				IsEditedChanged();
			}
		}

		private bool _AdvancedSettingEnabled = false;
		public bool AdvancedSettingsEnabled
		{
			get { return _AdvancedSettingEnabled; }
			set
			{
				_AdvancedSettingEnabled = value;
				NotifyPropertyChanged("AdvancedSettingsEnabled");
			}
		}

		private MetadataUnit _Metadata = null;
		public MetadataUnit Metadata
		{
			get { return _Metadata; }
			set
			{
				_Metadata = value;
				NotifyPropertyChanged("Metadata");
			}
		}

		private CopyrightUnit _Copyright = new CopyrightUnit();
		public CopyrightUnit Copyright
		{
			get { return _Copyright; }
			set
			{
				_Copyright = value;
				NotifyPropertyChanged("Copyright");
			}
		}

		//für GUI-Editiermodus
		private bool _EditNameMode = false;
		public bool EditNameMode
		{
			get { return _EditNameMode; }
			set
			{
				_EditNameMode = value;
				NotifyPropertyChanged("EditNameMode");
			}
		}

		public SubLayerFieldCollection FieldCollection { get; internal set; }

		/// <summary>
		/// These four properties are recomputed from FieldCollection on every read, so each access
		/// builds new lists.
		/// </summary>
		public SubLayerField OIDField { get { return GetOIDField(); } }
		public List<string> FieldNames { get { return GetFieldNames(); } }

		public List<string> QueryOutputFieldNames { get { return GetQueryOutputFieldNames(); } }
		public SubLayerFieldCollection QueryOutputFieldCollection { get { return GetQueryOutputFields(); } }

		public double MinScale { get; private set; }
		public double MaxScale { get; private set; }
		public Envelope Extent { get; set; }

		public string FeatureType { get; set; }
		#endregion

		#region Commands
		public ICommand SubLayerDefaultCommand { get; set; }

		/// <summary>
		/// Only the parameter strings "QueryPrepare" and "ShowMetadata" do anything; any other
		/// value is silently ignored.
		/// </summary>
		private void SubLayerDefault(object Param)
		{
			switch (Param.ToString())
			{
				case "QueryPrepare":
					QueryPrepare();
					break;

				case "ShowMetadata":
					ShowMetadata();
					break;
			}
		}

		private bool SubLayerDefaultCanExecute(object Param)
		{
			return true;
		}

		public RelayCommand<EventArgs> SublayerSelectCommand { get; set; }

		/// <summary>
		/// A mouse event already marked Handled, for example by a nested control, does not select
		/// the sub layer; any other EventArgs always selects.
		/// </summary>
		private void SublayerSelect(EventArgs Param)
		{
			if (Param is MouseButtonEventArgs)
			{
				if (!((MouseButtonEventArgs)Param).Handled)
				{
					Select();
				}
			}
			else
			{
				Select();
			}
		}

		private bool SublayerSelectCanExecute(object Param)
		{
			return true;
		}
		#endregion

		/// <summary>
		/// Both commands are created before any property is assigned, so they exist for every
		/// constructor overload.
		/// </summary>
		public SubLayer(int ID, string InternalID, string Name, double MinScale, double MaxScale, Envelope Extent, string FeatureType)
		{
			SubLayerDefaultCommand = new GeneralCommand(SubLayerDefault, SubLayerDefaultCanExecute);
			SublayerSelectCommand = new RelayCommand<EventArgs>(SublayerSelect, SublayerSelectCanExecute);

			this.ID = ID;
			this.InternalID = InternalID;
			this.LayerName = Name;
			this.OrigName = Name;
			this.MinScale = MinScale;
			this.MaxScale = MaxScale;
			this.Extent = Extent;
			this.FeatureType = FeatureType;
		}

		/// <summary>
		/// The shorter overloads chain to the full constructor, defaulting FeatureType to an empty
		/// string and Extent to null.
		/// </summary>
		public SubLayer(int ID, string InternalID, string Name, double MinScale, double MaxScale, Envelope Extent)
			: this(ID, InternalID, Name, MinScale, MaxScale, Extent, string.Empty)
		{ }

		public SubLayer(int ID, string InternalID, string Name, double MinScale, double MaxScale)
			: this(ID, InternalID, Name, MinScale, MaxScale, null)
		{ }

		/// <summary>
		/// Both bounds are exclusive: with MinScale 1000 and MaxScale 50000, a current scale of
		/// 10000 gives true, while exactly 1000 or 50000 gives false.
		/// </summary>
		internal void CheckScaleVisiblity(double CurrentScale)
		{
			IsScaleVisible = (MinScale < CurrentScale && MaxScale > CurrentScale);
		}

		/// <summary>
		/// Selection is only requested through OnPreSelect; IsSelected is not changed here, so it
		/// stays with the event handlers.
		/// </summary>
		public void Select()
		{
			if (OnPreSelect != null) { OnPreSelect(this, new EventArgs()); }
		}

		public void QueryPrepare()
		{
			if (OnQueryPrepare != null) { OnQueryPrepare(this, new EventArgs()); }
		}

		public void ShowMetadata()
		{
			// Metadata must be set before this runs. Its Uri is passed through Support.CheckUrl,
			// made absolute and opened with the shell, which means the default browser.
			Process.Start(new ProcessStartInfo(new Uri(General.Support.CheckUrl(Metadata.Uri)).AbsoluteUri) { UseShellExecute = true });
		}

		private void VisibilityChanged()
		{
			if (OnVisibilityChanged != null) { OnVisibilityChanged(this, new EventArgs()); }
		}

		private void IsFilteredChanged()
		{
			if (OnIsFilterChanged != null) { OnIsFilterChanged(this, new EventArgs()); }
		}

		private void IsEditedChanged()
		{
			if (OnEditStatusChanged != null) { OnEditStatusChanged(this, new EventArgs()); }
		}

		public void PerformOIDQuery(int OID)
		{
			if (OnOIDQuery != null) { OnOIDQuery(this, new SubLayerOIDQueryEventArgs(OID)); }
		}

		#region Functional Methods

		private List<string> GetFieldNames()
		{
			IEnumerable<string> query = FieldCollection.Fields.Select(r => r.Name);

			return query.ToList();
		}

		/// <summary>
		/// Drops field types that cannot serve as plain attribute output. For example, the fields
		/// [OBJECTID (OID), SHAPE (Geometry), NAME (String)] give a new collection holding only
		/// NAME.
		/// </summary>
		private SubLayerFieldCollection GetQueryOutputFields()
		{
			SubLayerFieldCollection retFieldCol = new SubLayerFieldCollection();

			foreach (SubLayerField SLF in FieldCollection.Fields)
			{
				bool AddField = true;

				switch (SLF.FieldType)
				{
					case ESRI.ArcGIS.Client.Field.FieldType.Geometry:
					case ESRI.ArcGIS.Client.Field.FieldType.OID:
					case ESRI.ArcGIS.Client.Field.FieldType.GlobalID:
					case ESRI.ArcGIS.Client.Field.FieldType.Raster:
					case ESRI.ArcGIS.Client.Field.FieldType.GUID:
					case ESRI.ArcGIS.Client.Field.FieldType.Unknown:
						AddField = false;
						break;
				}

				if (AddField)
				{
					retFieldCol.Fields.Add(SLF);
				}
			}

			return retFieldCol;
		}

		private List<string> GetQueryOutputFieldNames()
		{
			List<string> retFields = new List<string>();

			foreach (SubLayerField SLF in GetQueryOutputFields().Fields)
			{
				retFields.Add(SLF.Name);
			}

			return retFields;
		}

		private SubLayerField GetOIDField()
		{
			SubLayerField retFld = null;

			// The loop does not stop at a match, so if several OID fields exist the last one is
			// returned; with none, the result is null.
			foreach (SubLayerField SLF in FieldCollection.Fields)
			{
				switch (SLF.FieldType)
				{
					case ESRI.ArcGIS.Client.Field.FieldType.OID:
						retFld = SLF;
						break;
				}
			}

			return retFld;
		}

		/// <summary>
		/// Returns the first field whose Name, Alias or DBName, chosen by SearchSpecification,
		/// equals FieldName in an ordinal, case-sensitive comparison, or null when none matches.
		/// </summary>
		public SubLayerField FindField(string FieldName, FindFieldSpec SearchSpecification)
		{
			SubLayerField retFld = null;

			foreach (SubLayerField SLF in FieldCollection.Fields)
			{
				switch (SearchSpecification)
				{
					case FindFieldSpec.Name:
						if (SLF.Name == FieldName)
						{
							retFld = SLF;
						}
						break;
					case FindFieldSpec.Alias:
						if (SLF.Alias == FieldName)
						{
							retFld = SLF;
						}
						break;
					case FindFieldSpec.DBName:
						if (SLF.DBName == FieldName)
						{
							retFld = SLF;
						}
						break;
				}

				if (retFld != null)
				{
					break;
				}
			}

			return retFld;
		}

		public enum FindFieldSpec
		{
			Name,
			Alias,
			DBName
		}
		#endregion
	}

	public class SubLayerOIDQueryEventArgs : EventArgs
	{
		public int OID { get; set; }

		public SubLayerOIDQueryEventArgs(int OID)
			: base()
		{
			this.OID = OID;
		}
	}
}
