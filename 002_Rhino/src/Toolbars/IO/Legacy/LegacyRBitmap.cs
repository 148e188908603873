/*
 * Wraps raw bitmap bytes, decoding them from a Base64 string when given text.
 */
using System;

namespace Rhino.Toolbars.IO.Legacy;

internal record LegacyRBitmap
{
	public LegacyRBitmap(string byteString) : this(Convert.FromBase64String(byteString)) {}

	public LegacyRBitmap(byte[] bytes)
	{
		Bytes = bytes;
	}

	public byte[] Bytes {get;}
}
