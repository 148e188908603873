/*
 * Macro collection: the generic base typed for macros, bound to its owning file.
 */
namespace Rhino.UI.Internal.RuiIo
{
  internal class RuiMacroCollection : RuiToolBarCollectionT<RuiMacro>
  {
    internal RuiMacroCollection(RuiFile file)
      : base(file)
    {
    }
  }
}
