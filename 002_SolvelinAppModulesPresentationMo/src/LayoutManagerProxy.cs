using Solvelin.AppModules.Interfaces;
using Solvelin.WebGIS.Presentation.Layouts;
using System.Collections.Generic;
using System.Linq;

namespace Solvelin.AppModules.PresentationModule
{
	public class LayoutManagerProxy : ILayoutManager
	{
		#region Fields (1) 

		private LayoutManagerVM _LayoutManager;

		#endregion Fields 

		#region Constructors (1) 

		public LayoutManagerProxy (LayoutManagerVM cLayoutManager)
		{
			_LayoutManager = cLayoutManager;
		}

		#endregion Constructors 

		#region Methods (5) 

		/// <summary>
		/// Nastaví seznam dostupných stránek pro aktuální projekt.
		/// </summary>
		public void SetPages (IEnumerable<IPageInfo> Pages, IPageInfo DefaultPage)
		{
			if (_LayoutManager != null)
			{
				_LayoutManager.SetPages(Pages, DefaultPage);
			}
		}

		/// <summary>
		/// Nastaví seznam dostupných šablon layoutů
		/// </summary>
		public void SetTemplates (IEnumerable<ILayoutTemplateDef> Templates)
		{
			if (_LayoutManager != null)
			{
				_LayoutManager.LayoutTemplatePicker.SetTemplates(Templates);
			}
		}

		/// <summary>
		/// Vrací dostupné šablony layoutů.
		/// </summary>
		public ILayoutTemplateDef[] GetTemplates ()
		{
			if (_LayoutManager != null)
			{
				return _LayoutManager.LayoutTemplatePicker.Templates.ToArray();
			}

			return null;
		}

		/// <summary>
		/// Volá metodu AddLayout třídy LayoutManagerVM
		/// </summary>
		public ILayout CreateLayout ()
		{
			if (_LayoutManager != null)
			{
				return _LayoutManager.AddLayout();
			}

			return null;
		}

		/// <summary>
		/// Volá metodu AddLayout třídy LayoutManagerVM
		/// </summary>
		public ILayout CreateLayout (int LayoutTemplateID)
		{
			if (_LayoutManager != null)
			{
				return _LayoutManager.AddLayout(LayoutTemplateID);
			}

			return null;
		}

		#endregion Methods 
	}
}
