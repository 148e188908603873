/*
 * Declares an Eto drawable with no members of its own.
 */
using Eto.Forms;

namespace Rhino.Toolbars.UI.Flex;

internal class FlexiContainerOverlay : Drawable
{
   
}
