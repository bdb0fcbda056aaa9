/*
 * Horizontal wrapping toolbar variant that differs only in the default style key it selects.
 */
namespace Solvelin.Toolbar
{
    public class ToolbarHorizontalWrap : Toolbar
    {
        public ToolbarHorizontalWrap()
        {
            DefaultStyleKey = typeof(ToolbarHorizontalWrap);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }
    }
}
