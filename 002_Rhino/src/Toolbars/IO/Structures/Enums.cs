using System.Runtime.CompilerServices;

using Rhino.Toolbars.IO;
using Rhino.Toolbars.IO.Collections;
using Rhino.Toolbars.IO.Structures;


namespace Rhino.Toolbars.IO.Structures
{
    /// <summary>
    /// Only describe standard window layout workspace positions, could add more but at the start of the workspace window
    /// </summary>
    internal enum RhinoWorkspacePosition
    {
        None,
        Top,
        Left,
        Right,
        Bottom,
        Floating
    }
}

namespace Rhino.Toolbars.IO
{
    /// <summary>
    /// Values are Windows locale identifiers, e.g. 1033 for US English.
    /// </summary>
    internal enum Locale
    {
        None = 0,
        English_US = 1033,
        Spanish = 1034,
        Chinese_Taiwan = 1028,
        Czech = 1029,
        German = 1031,
        French = 1036,
        Italian = 1040,
        Japanese = 1041,
        Korean = 1042,
        Polish = 1045,
        Russian = 1049,
        Chinese = 2052,
        Portugese_Portugal = 2070,
    }

}
