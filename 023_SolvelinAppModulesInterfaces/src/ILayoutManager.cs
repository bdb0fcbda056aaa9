/*
 * Declares how page infos with a default page and layout templates are handed over, how the
 * templates are read back, and how layouts are created with or without a template ID.
 */
using System.Collections.Generic;

namespace Solvelin.AppModules.Interfaces
{
  public interface ILayoutManager
  {
    void SetPages(IEnumerable<IPageInfo> Pages, IPageInfo DefaultPage);

    void SetTemplates(IEnumerable<ILayoutTemplateDef> Templates);

    ILayoutTemplateDef[] GetTemplates();

    ILayout CreateLayout();

    ILayout CreateLayout(int LayoutTemplateID);
  }
}
