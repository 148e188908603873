/*
 * A toolbar node that can supply an Eto bitmap as its image.
 */
using Rhino.Toolbars.IO.Structures;

namespace Rhino.Toolbars.IO
{
    internal interface IMacroIcon : IToolbarNode
    {
        Eto.Drawing.Bitmap GetImage();
    }
}
