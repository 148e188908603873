using System.Collections.Generic;
using System.Linq;
using System;
using System.Xml;

namespace Rhino.UI.Internal.TabPanels.IO.Legacy
{
	/// <summary>
	/// Xml helper extensions
	/// </summary>
	internal static class XmlExtensions
	{
		/// <summary>
		/// Returns Attributes in a LINQ format
		/// </summary>
		public static IEnumerable<XmlNode> GetAttributes(this XmlNode node) => node?.Attributes?.OfType<XmlNode>() ?? Array.Empty<XmlNode>();
	}
}
