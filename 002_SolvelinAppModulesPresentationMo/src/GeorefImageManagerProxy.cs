using Solvelin.AppModules.Interfaces;
using Solvelin.WebGIS.Presentation.GeorefImage;
using System.Collections.Generic;
using System.Linq;

namespace Solvelin.AppModules.PresentationModule
{
	public class GeorefImageManagerProxy : IGeorefImageManager
	{
		#region Fields (1) 

		private GeorefImageManagerVM _GeorefImageManager;

		#endregion Fields 

		#region Constructors (1) 

		public GeorefImageManagerProxy (GeorefImageManagerVM cGeorefImageManager)
		{
			_GeorefImageManager = cGeorefImageManager;
		}

		#endregion Constructors 

		#region Methods (5) 

		/// <summary>
		/// Nastaví seznam dostupných stránek pro aktuální projekt.
		/// </summary>
		public void SetPages (IEnumerable<IPageInfo> Pages, IPageInfo DefaultPage)
		{
			if (_GeorefImageManager != null)
			{
				_GeorefImageManager.SetPages(Pages, DefaultPage);
			}
		}

		/// <summary>
		/// Nastaví seznam dostupných šablon layoutů
		/// </summary>
		public void SetTemplates (IEnumerable<ILayoutTemplateDef> Templates)
		{
			if (_GeorefImageManager != null)
			{
				_GeorefImageManager.LayoutTemplatePicker.SetTemplates(Templates);
			}
		}

		/// <summary>
		/// Vrací dostupné šablony layoutů.
		/// </summary>
		public ILayoutTemplateDef[] GetTemplates ()
		{
			if (_GeorefImageManager != null)
			{
				return _GeorefImageManager.LayoutTemplatePicker.Templates.ToArray();
			}

			return null;
		}

		/// <summary>
		/// Volá metodu AddLayout třídy GeorefImageManagerVM
		/// </summary>
		public ILayout CreateLayout ()
		{
			if (_GeorefImageManager != null)
			{
				return _GeorefImageManager.AddLayout();
			}

			return null;
		}

		/// <summary>
		/// Volá metodu AddLayout třídy GeorefImageManagerVM
		/// </summary>
		public ILayout CreateLayout (int LayoutTemplateID)
		{
			if (_GeorefImageManager != null)
			{
				return _GeorefImageManager.AddLayout(LayoutTemplateID);
			}

			return null;
		}

		#endregion Methods 
	}
}
