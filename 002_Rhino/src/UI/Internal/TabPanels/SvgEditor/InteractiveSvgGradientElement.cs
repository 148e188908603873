/*
 * Wraps an ISvgGradient so the editor can add stops to it.
 */
using Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
    internal class InteractiveSvgGradientElement : InteractiveSvgObject
    {
        public ISvgGradient Gradient => (ISvgGradient)InternalObject;

        internal InteractiveSvgGradientElement(ISvgGradient gradient) : base(gradient)
        {
        }
        public bool AddStop(SvgStop stop)
        {
            // A null InternalObject makes Gradient null, and the call then reports false.
            if (Gradient == null)
            {
                return false;
            }

            var temp = Gradient;
            temp.AddStop(stop);
            // After the stop is added, the gradient is stored back as InternalObject.
            InternalObject = temp;
            return true;
        }
        /// <summary>
        /// Returns "Interactive" followed by the gradient name, or "InteractiveNoneGradient" when
        /// there is no gradient.
        /// </summary>
        public override string ToString()
        {
            return "Interactive" + (Gradient?.Name ?? "NoneGradient");
        }

    }
}
