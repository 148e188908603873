/*
 * Panel kinds with explicit values: per document is zero and system is one.
 */
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using Eto.Forms;
using Rhino.Toolbars.UI.Flex;
using Eto.ExtendedRichTextArea;

namespace Rhino.Toolbars.IO.Structures
{
    internal enum PanelType
    {
        PerDoc = 0,
        System = 1,
    }
}
