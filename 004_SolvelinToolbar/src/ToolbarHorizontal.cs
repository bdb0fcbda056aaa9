/*
 * Horizontal toolbar variant that differs only in the default style key it selects.
 */
namespace Solvelin.Toolbar
{
    public class ToolbarHorizontal : Toolbar
    {
        public ToolbarHorizontal()
        {
            DefaultStyleKey = typeof(ToolbarHorizontal);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }
    }
}
