/*
 * Table layout for nesting inside wizard page content, with no padding and dialog spacing.
 */
using Rhino.UI.Controls;
using static Rhino.UI.Controls.RhinoLayout;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  internal class WizardPageContentNestedTableLayout : RhinoTableLayout
  {

    internal WizardPageContentNestedTableLayout() : base(PaddingType.None, SpacingType.Dialog)
    {

    }
  }
}
