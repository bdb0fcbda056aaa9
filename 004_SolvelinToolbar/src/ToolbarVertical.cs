/*
 * Vertical toolbar variant that differs only in the default style key it selects.
 */
namespace Solvelin.Toolbar
{
    public class ToolbarVertical : Toolbar
    {
        public ToolbarVertical()
        {
            DefaultStyleKey = typeof(ToolbarVertical);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }
    }
}
