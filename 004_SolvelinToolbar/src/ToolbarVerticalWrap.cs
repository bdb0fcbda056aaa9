/*
 * Vertical wrapping toolbar variant that differs only in the default style key it selects.
 */
namespace Solvelin.Toolbar
{
    public class ToolbarVerticalWrap : Toolbar
    {
        public ToolbarVerticalWrap()
        {
            DefaultStyleKey = typeof(ToolbarVerticalWrap);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }
    }
}
