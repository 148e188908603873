/*
 * Wraps an SDefs definitions block as an editor object that can hold nested children but adds no
 * drawing or editing behaviour.
 */
using Rhino.UI.Internal.TabPanels.SvgEditor.Shapes;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
    internal class InteractiveSvgDefsElement : InteractiveSvgObject, ISvgNestable
    {
        private SDefs Definition => (SDefs)InternalObject;
        internal InteractiveSvgDefsElement(SDefs defs) : base(defs)
        {
        }
        public override string ToString()
        {
            return "InteractiveDefs";
        }
    }
}
