/*
 * Holds raw texture bytes, serialized as a TextureBits array of Byte elements; the string
 * constructor decodes Base64 text into them.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using Eto.Forms;
using Rhino.UI;
using Rhino.UI.Internal.TabPanels.IO.Legacy;

namespace Rhino.UI.Internal.TabPanels.IO.Legacy;

internal record LegacyRBitmap([property: XmlArray("TextureBits", ChildName = "Byte")] byte[] Bytes)
{
    public LegacyRBitmap(string byteString)
        : this(Convert.FromBase64String(byteString)) { }
}
