/*
 * Converts an in-memory SVG model to SVG XML text and back. Serialize builds an XmlDocument under
 * a root svg element, writes the document's own paint, stroke and transform attributes, and then
 * walks the elements through SerializeElements, which picks a writer by concrete type and recurses
 * into groups and unknown elements. Deserialize reads forward with an XmlReader: it takes the root
 * size and version, then DeserializeElements maps each start tag to a reader built on a dictionary
 * of attribute-name setters from ISvgAttribues. Every setter reads the attribute the shared reader
 * is positioned on, so it may only run while the reader sits on that attribute.
 * SvgSerializerOptions decide whether light and dark colours swap roles and whether fill-dark and
 * stroke-dark are written and read.
 */
using Eto.Drawing;
using SvgLib.Attributes;
using SvgLib.Shapes;
using SvgLib.Shapes.SPath;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using svglib.Attributes;
using svglib.Shapes;

namespace SvgLib
{
  /// <summary>
  /// xml https://stackoverflow.com/questions/11324098/convert-string-xml-to-xmldocument-and-back
  /// https://stackoverflow.com/questions/15700032/convert-xmldocument-to-a-string
  /// </summary>
  internal static class SvgSerializer
  {

    /// <summary>
    /// Names of the attributes that carry the alternate paint when IncludeDarkMode is set;
    /// ISvgAttribues uses the same strings as literal keys, so the two must stay equal.
    /// </summary>
    private const string FillDark = "fill-dark";
    private const string StrokeDark = "stroke-dark";
    /// <summary>
    /// Matches one transform call: key is the letters before the parenthesis and value is
    /// everything up to the first closing parenthesis, so "translate(10 20) rotate(45)" gives key
    /// "translate" with value "10 20", then key "rotate" with value "45".
    /// </summary>
    private const string TransformPattern = @"(?<key>[a-zA-Z]+)\((?<value>[^)]+)\)";
    /// <summary>
    /// Invariant culture makes numbers write and parse with a dot separator on any machine, so 1.5
    /// never becomes "1,5".
    /// </summary>
    static CultureInfo Culture => CultureInfo.InvariantCulture;

    /// <summary>
    /// Returns true when the produced text is not empty; options choose which colours go into fill
    /// and stroke.
    /// </summary>
    internal static bool Serialize(this SvgDocument doc, out string xmlData, SvgSerializerOptions options = default)
    {
      using (StringWriter stringWriter = new StringWriter())
      {
        using (XmlWriter xmlTextWriter = XmlWriter.Create(stringWriter))
        {
          XmlDocument xDoc = new XmlDocument();
          // Create the root element
          var rootElement = xDoc.CreateElement("svg");
          rootElement.SetAttribute("width", doc.Width.ToString(Culture));
          rootElement.SetAttribute("height", doc.Height.ToString(Culture));
          rootElement.SetAttribute("version", doc.Version);
          rootElement.SetAttribute("xmlns", "http://www.w3.org/2000/svg");
          // The viewBox repeats the declared size so that user units map one to one, e.g. width 24
          // and height 16 give "0 0 24 16".
          rootElement.SetAttribute("viewBox", FormattableString.Invariant($"0 0 {doc.Width} {doc.Height}"));

          // The document is itself an ISvgElement, so its fill, stroke, caps, width, transforms
          // and unknown attributes end up on the root element.
          SerializeISvgElement(doc, rootElement, options);
          SerializeElements(rootElement, doc.GetElements(), options);

          xDoc.AppendChild(rootElement);

          // Save writes an XML declaration before the root; the Substring below cuts from the
          // first "<svg", case-insensitively, so xmlData starts at the root tag.
          xDoc.Save(stringWriter);
          string resultString = stringWriter.ToString();
          xmlData = resultString.Substring(resultString.IndexOf("<svg", 0, System.StringComparison.InvariantCultureIgnoreCase));

        }
      }

      return !string.IsNullOrEmpty(xmlData);
    }

    /// <summary>
    /// Creates one XML child per model element in enumeration order and appends it to parent;
    /// SerializeGroup and SerializeUnknownElement call back here for their children, which makes
    /// the output nest like the model.
    /// </summary>
    private static void SerializeElements(XmlNode parent, IEnumerable<ISvgElement> svgElements, SvgSerializerOptions options = default)
    {
      var doc = parent.OwnerDocument;
      foreach (var svgElement in svgElements)
      {
        {
          // An embedded document gets no element of its own: the XML it keeps in an "svg" unknown
          // attribute is parsed and its children are imported straight into parent.
          if (svgElement is SvgDocument emdeddedDocument)
          {
            SerializeEmbeddedSvgDocument(parent as XmlElement, emdeddedDocument, options);
            continue;
          }

          // The tag comes from the element's Name, so each model type decides its own tag.
          var element = doc.CreateElement(svgElement.Name);
          switch (svgElement)
          {
            case SLine line:
              SerializeSLine(element, line, options);
              break;
            case SRectangle rectangle:
              SerializeSRectangle(element, rectangle, options);
              break;
            case SCircle circle:
              SerializeSCircle(element, circle, options);
              break;
            case SEllipse ellipse:
              SerializeSEllipse(element, ellipse, options);
              break;
            case SPath path:
              SerializePath(element, path, options);
              break;
            case SPolyline polyline:
              SerializePolyline(element, polyline, options);
              break;
            case SGroup group:
              SerializeGroup(element, group, options);
              break;
            // Images take no options, so no fill, stroke or transform attributes are written for
            // them.
            case SvgImage image:
              SerializeImage(element, image);
              break;
            case UnknownElement unknown:
              SerializeUnknownElement(element, unknown, options);
              break;
            // Any other element type gets the shared attributes only.
            default:
              SerializeUnknownElement(element, svgElement, options);
              break;
          }

          // Appended only after its attributes and children are filled in.
          parent.AppendChild(element);
        }
      }
    }


    /// <summary>
    /// doc is always assigned: a default-constructed document for null or empty input, the parsed
    /// document on success, and default after any exception, which is logged and turns into false.
    /// </summary>
    internal static bool Deserialize(string xmlData, SvgSerializerOptions options, out SvgDocument doc)
    {
      doc = new SvgDocument();
      if (string.IsNullOrEmpty(xmlData))
        return false;

      try
      {
        using (StringReader sr = new StringReader(xmlData))
        {
          // Comments, processing instructions and whitespace-only nodes are skipped so the element
          // loop sees mainly elements; a DTD is ignored rather than processed.
          var settings = new XmlReaderSettings()
          {
            IgnoreComments = true,
            IgnoreProcessingInstructions = true,
            IgnoreWhitespace = true,
            DtdProcessing = DtdProcessing.Ignore
          };
          using (XmlReader reader = XmlReader.Create(sr, settings))
          {

            // A fresh reader has an empty Name, so this normally advances to the first svg element
            // anywhere in the input, past any declaration.
            if (!reader.Name.Equals("svg", StringComparison.InvariantCultureIgnoreCase))
              reader.ReadToDescendant("svg");

            // Values of a fresh SvgDocument stay in place for any root attribute that is missing.
            double width = doc.Width;
            double height = doc.Height;
            string version = doc.Version;

            // Each lambda assigns a captured local and is invoked only after MoveToAttribute, so
            // ReadContentAsString returns that attribute's value.
            var docAttributes = new Dictionary<string, System.Action>
            {
              { "width", () => width = ReadSvgWidth(reader, options) },
              { "height",() => height = ReadSvgWidth(reader, options) },
              { "version",() => version = reader.ReadContentAsString() },
            };

            for (int i = 0; i < reader.AttributeCount; i++)
            {
              reader.MoveToAttribute(i);

              // Root attribute names are lower-cased here, so "Width" is also accepted in this
              // first pass.
              if (docAttributes.TryGetValue(reader.Name.ToLowerInvariant(), out Action action))
                action.Invoke();
            }

            // The document is rebuilt with the parsed size and version, and then a second pass
            // over the same attributes reads paint, stroke and transforms.
            doc = new SvgDocument(width, height, version);
            // width, height and version get no-op setters so the second pass does not copy them
            // into UnknownAttributes; this pass matches names case-sensitively, so a mixed-case
            // "Width" is still stored there.
            var setter = ISvgAttribues<SvgDocument>(reader, options);
            setter.Add("width", s => s);
            setter.Add("height", s => s);
            setter.Add("version", s => s);
            doc = DeserializeAttributes(reader, doc, setter);
            // The reader is still on the root's last attribute, so the first Read inside
            // DeserializeElements moves past the svg start tag; elements come back in reverse
            // document order and are added to the document in that order.
            DeserializeElements(reader, options, out List<ISvgElement> svgElements);
            foreach (var svgElement in svgElements)
              doc.AddElementToTop(svgElement);
          }
        }

        return true;
      }
      catch (Exception e)
      {
        // Any failure while parsing, including a malformed number, discards the partly built
        // document; the message goes to Rhino's debug log.
        doc = default;
        global::Rhino.Runtime.HostUtils.LogDebugEvent(e.Message);
        return false;
      }
    }

    /// <summary>
    /// Strips every character other than digits and dots before parsing, so units vanish: "100px"
    /// gives 100 and "12.5mm" gives 12.5, while a value with no digits such as "auto" becomes an
    /// empty string, fails to parse and returns 0.
    /// </summary>
    private static double ReadSvgWidth(XmlReader reader, SvgSerializerOptions options)
    {
      var wVal = reader.ReadContentAsString();
      var parsableValue = Regex.Replace(wVal, @"[^0-9.]+", "");
      if (double.TryParse(parsableValue, NumberStyles.Number, Culture, out var r))
        return r;

      return 0;
    }

    /// <summary>
    /// Produces the elements of the current level; a group's subtree is read by DeserializeGroup
    /// through a nested call, while children of unknown tags are read as siblings in this same flat
    /// list.
    /// </summary>
    private static void DeserializeElements(XmlReader reader, SvgSerializerOptions options, out List<ISvgElement> svgElements)
    {
      svgElements = new List<ISvgElement>();
      // Tag names are matched lower-cased; "rect" and "rectangle" share one reader, and polygon
      // and polyline both produce SPolyline, so nothing here records which of the two tags was
      // read.
      var setter = new Dictionary<string, System.Func<XmlReader, SvgSerializerOptions, ISvgElement>>
      {
        { "line", DeserializeSLine },
        { "rect", DeserializeSRectangle },
        { "rectangle", DeserializeSRectangle },
        { "circle", DeserializeSCircle },
        { "ellipse", DeserializeSEllipse },
        { "path", DeserializePath },
        { "polygon", DeserializePolygon },
        { "polyline", DeserializePolyline },
        { "g", DeserializeGroup },
        { "image", DeserializeImage },
      };
      // Elements are read as one flat stream of nodes. Only DeserializeGroup recurses into
      // DeserializeElements, over the group's subtree.
      while (reader.ReadState != ReadState.EndOfFile)
      {
        // At the end of input Read leaves an empty Name, which the branch below skips, and the
        // loop then ends on the ReadState check.
        reader.Read();
        // Skips closing tags so that the next branch looks at a start element.
        while (reader.NodeType == XmlNodeType.EndElement)
          reader.Read();


        // Unmapped names take three paths: an empty name, as at end of input or on a text node, is
        // skipped; a nested svg tag is skipped while its children are still read here as siblings;
        // anything else becomes an UnknownElement with its attributes.
        if (!setter.TryGetValue(reader.Name.ToLowerInvariant(), out var func))
        {
          if (string.IsNullOrEmpty(reader.Name))
          {
            continue;
          }

          if (reader.Name.ToLowerInvariant().Equals("svg"))
          {
            continue;
          }

          var element = DeserializeUnknown(reader, reader.Name, options);
          // Inserting at index 0 reverses the order: tags a, b, c in the document yield the list
          // c, b, a.
          svgElements.Insert(0, element);
        }
        else
        {
          // Each reader consumes the attributes of the current tag; the group reader also consumes
          // the group's whole subtree.
          var element = func(reader, options);
          svgElements.Insert(0, element);
        }


      }
    }

    /// <summary>
    /// Writes one paint attribute named name; a null fill writes nothing, and fill types other than
    /// ColorFill and UnknownColor write nothing either.
    /// </summary>
    private static void SerializeIFill(XmlElement element, string name, ISFill fill)
    {

      if (fill is null)
        return;
      else if (fill is ColorFill colorFill)
      {
        var color = colorFill.Color;
        var hex = color.ToHex(ColorStyles.ShortHex | ColorStyles.ExcludeAlpha);
        // A fully transparent colour is written as "none" instead of hex, since the hex value
        // carries no alpha.
        if (color.A == 0f)
        {
          hex = "none";
        }
        else if (color.A != 1f && !element.Name.Equals("svg"))
        {
          // Only the names "fill" and "stroke" get an opacity attribute, so a partly transparent
          // fill-dark or stroke-dark keeps just its hex; e.g. A = 0.5 on fill writes fill-opacity
          // "0.50".
          if (name.Equals("Fill", StringComparison.InvariantCultureIgnoreCase))
          {
            element.SetAttribute("fill-opacity", FormattableString.Invariant($"{color.A:0.00}"));
          }
          else if (name.Equals("Stroke", StringComparison.InvariantCultureIgnoreCase))
          {
            element.SetAttribute("stroke-opacity", FormattableString.Invariant($"{color.A:0.00}"));
          }
        }

        element.SetAttribute(name, hex);
      }
      else if (fill is UnknownColor unknownColor)
      {
        // An unparsed colour string is written back exactly as it was read.
        element.SetAttribute(name, unknownColor.Value);
      }
    }

    /// <summary>
    /// Writes the attributes shared by every element; with InvertDarkMode the dark colours go into
    /// fill and stroke and, when IncludeDarkMode is also set, the light ones into fill-dark and
    /// stroke-dark, which mirrors ISvgAttribues so a round trip with the same options restores the
    /// same properties.
    /// </summary>
    private static void SerializeISvgElement(ISvgElement isvg, XmlElement element, SvgSerializerOptions options)
    {
      if (options.InvertDarkMode)
      {
        SerializeIFill(element, "fill", isvg.FillDark);
        SerializeIFill(element, "stroke", isvg.StrokeDark);

        if (options.IncludeDarkMode)
        {
          SerializeIFill(element, FillDark, isvg.Fill);
          SerializeIFill(element, StrokeDark, isvg.Stroke);
        }
      }
      else
      {
        SerializeIFill(element, "fill", isvg.Fill);
        SerializeIFill(element, "stroke", isvg.Stroke);

        if (options.IncludeDarkMode)
        {
          SerializeIFill(element, FillDark, isvg.FillDark);
          SerializeIFill(element, StrokeDark, isvg.StrokeDark);
        }
      }

      // Enum names are lower-cased, e.g. Round becomes "round"; caps, joins and width are written
      // even when they hold default values, and ISvgAttribues parses them back case-insensitively.
      element.SetAttribute("stroke-linecap", $"{isvg.StrokeLineCap}".ToLowerInvariant());
      element.SetAttribute("stroke-linejoin", $"{isvg.StrokeLineJoin}".ToLowerInvariant());
      element.SetAttribute("stroke-width", isvg.StrokeWidth.ToString(System.Globalization.CultureInfo.InvariantCulture));

      // Transforms are joined with spaces in list order, and the order matters for how SVG applies
      // them.
      if (isvg.Transforms != null && isvg.Transforms.Count > 0)
        element.SetAttribute("transform", string.Join(" ", isvg.Transforms.Select(s => s.ToSvgString())));

      // Unknown attributes are written last, and SetAttribute replaces an existing value, so a
      // stored attribute with the same name as one above wins.
      if (isvg?.UnknownAttributes?.Count > 0)
      {
        foreach (var attribute in isvg.UnknownAttributes)
          element.SetAttribute(attribute.Name, attribute.Value);
      }
    }

    #region SERIALIZE

    /// <summary>
    /// Each shape writer first adds the shared attributes and then its geometry in invariant
    /// culture; false means only that element was null, and the caller ignores the result.
    /// </summary>
    private static bool SerializeSEllipse(XmlElement element, SEllipse sEllipse, SvgSerializerOptions options)
    {
      if (element is null) return false;

      SerializeISvgElement(sEllipse, element, options);

      element.SetAttribute("rx", sEllipse.RX.ToString(Culture));
      element.SetAttribute("ry", sEllipse.RY.ToString(Culture));
      element.SetAttribute("cx", sEllipse.CX.ToString(Culture));
      element.SetAttribute("cy", sEllipse.CY.ToString(Culture));

      return true;
    }

    private static bool SerializeSCircle(XmlElement element, SCircle sCircle, SvgSerializerOptions options)
    {
      if (element is null) return false;
      SerializeISvgElement(sCircle, element, options);

      element.SetAttribute("r", sCircle.Radius.ToString(Culture));
      element.SetAttribute("cx", sCircle.CX.ToString(Culture));
      element.SetAttribute("cy", sCircle.CY.ToString(Culture));

      return true;
    }

    private static bool SerializeSRectangle(XmlElement element, SRectangle sRectangle, SvgSerializerOptions options)
    {
      if (element is null) return false;
      SerializeISvgElement(sRectangle, element, options);

      element.SetAttribute("width", sRectangle.Width.ToString(Culture));
      element.SetAttribute("height", sRectangle.Height.ToString(Culture));
      element.SetAttribute("x", sRectangle.X.ToString(Culture));
      element.SetAttribute("y", sRectangle.Y.ToString(Culture));
      element.SetAttribute("rx", sRectangle.RX.ToString(Culture));
      element.SetAttribute("ry", sRectangle.RY.ToString(Culture));

      return true;
    }

    private static bool SerializeSLine(XmlElement element, SLine line, SvgSerializerOptions options)
    {
      if (element is null) return false;
      SerializeISvgElement(line, element, options);

      element.SetAttribute("x1", line.X1.ToString(Culture));
      element.SetAttribute("y1", line.Y1.ToString(Culture));
      element.SetAttribute("x2", line.X2.ToString(Culture));
      element.SetAttribute("y2", line.Y2.ToString(Culture));

      return true;
    }

    /// <summary>
    /// A path without commands still keeps its shared attributes and is still appended by the
    /// caller, just with no d attribute.
    /// </summary>
    private static bool SerializePath(XmlElement element, SPath sPath, SvgSerializerOptions options)
    {
      if (element is null) return false;
      SerializeISvgElement(sPath, element, options);

      var commands = sPath.Commands;
      if (commands is null || commands.Count <= 0) return false;

      string result = string.Join(" ", commands.Select(p => p.ToSvgString()));
      element.SetAttribute("d", result);

      return true;
    }

    private static bool SerializePolyline(XmlElement element, SPolyline sPolyline, SvgSerializerOptions options)
    {
      if (element is null) return false;

      SerializeISvgElement(sPolyline, element, options);
      var points = sPolyline.Points;
      if (points is null || points.Count <= 0) return false;
      // Coordinates are rounded to two decimals, so (1.234, 5) is written as "1.23,5.00" and finer
      // precision is lost on a round trip.
      string result = string.Join(" ", points.Select(p => FormattableString.Invariant($"{p.X:0.00},{p.Y:0.00}")));
      element.SetAttribute("points", result);
      return true;
    }

    private static bool SerializeGroup(XmlElement element, SGroup sGroup, SvgSerializerOptions options)
    {
      if (element is null) return false;
      SerializeISvgElement(sGroup, element, options);

      var elements = sGroup.Elements;
      // An empty group is still emitted with its attributes but without children.
      if (elements is null || elements.Count <= 0) return false;
      SerializeElements(element, elements, options);

      return true;
    }

    /// <summary>
    /// Writes the shared attributes and, for an UnknownElement, its Children recursively; it
    /// returns false in every case, and SerializeElements does not use that value.
    /// </summary>
    private static bool SerializeUnknownElement(XmlElement element, ISvgElement svgElement, SvgSerializerOptions options)
    {
      if (element is null) return false;

      SerializeISvgElement(svgElement, element, options);
      if (svgElement is UnknownElement unknownElement)
        SerializeElements(element, unknownElement.Children, options);

      return false;
    }

    /// <summary>
    /// Uses the first unknown attribute named "svg", case-insensitive, parses its value as a whole
    /// XML document, imports the children of the first top-level svg node that has any children
    /// into root, and then copies that node's other attributes onto root.
    /// </summary>
    private static bool SerializeEmbeddedSvgDocument(XmlElement root, SvgDocument sDocument, SvgSerializerOptions options)
    {
      // yes the use an svg tag inside an svg tag
      // https://developer.mozilla.org/en-US/docs/Web/SVG/Element/svg#composite_example
      var embeddedDocs = sDocument.UnknownAttributes.Where(a => a.Name.Equals("svg", StringComparison.InvariantCultureIgnoreCase));
      if (!embeddedDocs.Any())
        return false;

      var attribute = embeddedDocs.FirstOrDefault();

      var innerXml = attribute.Value;

      using (StringReader sr = new StringReader(innerXml))
      {
        XmlDocument xDoc = new XmlDocument();
        // Load throws on text that is not well-formed XML, and nothing in Serialize catches that.
        xDoc.Load(sr);
        var children = xDoc.ChildNodes;
        if (children.Count <= 0) return false;

        var nodeToImport = xDoc.ChildNodes.Cast<XmlNode>().FirstOrDefault(n =>
        n.Name.Equals("svg", StringComparison.InvariantCultureIgnoreCase) && n.ChildNodes.Count > 0);

        foreach (XmlNode child in nodeToImport.ChildNodes.OfType<XmlNode>())
        {
          XmlNode node = root.OwnerDocument.ImportNode(child, true);
          root.AppendChild(node);
        }

        // Names are compared lower-cased, hence "viewbox"; these are left out because the outer
        // root already sets its own size, version, namespace and viewBox.
        HashSet<string> properties = new HashSet<string>() { "width", "height", "version", "xmlns", "viewbox" };

        foreach (var attr in nodeToImport.Attributes.Cast<XmlAttribute>())
        {
          if (properties.Contains(attr.Name.ToLowerInvariant()))
            continue;

          XmlAttribute attribute1 = root.OwnerDocument.CreateAttribute(attr.Name);
          attribute1.Value = attr.Value;
          root.Attributes.Append(attribute1);
        }

        return true;
      }
    }

    /// <summary>
    /// Encodes the bitmap as PNG inside a base64 data URL; width and height come from the bitmap's
    /// pixel size, and true means the encoded text is not empty.
    /// </summary>
    private static bool SerializeImage(XmlElement element, SvgImage sImage)
    {
      if (element is null) return false;
      var bytes = sImage.Bitmap.ToByteArray(ImageFormat.Png);
      var bitmap64string = Convert.ToBase64String(bytes);
      string mimeType = "image/png";
      string dataUrl = "data:" + mimeType + ";base64," + bitmap64string;

      element.SetAttribute("href", dataUrl);
      element.SetAttribute("width", sImage.Bitmap.Width.ToString(Culture));
      element.SetAttribute("height", sImage.Bitmap.Height.ToString(Culture));
      element.SetAttribute("x", sImage.X.ToString(Culture));
      element.SetAttribute("y", sImage.Y.ToString(Culture));

      return !string.IsNullOrEmpty(bitmap64string);
    }
    #endregion

    #region DESERIALIZE

    /// <summary>
    /// Builds a fresh name-to-setter dictionary for the shared attributes so each caller can add
    /// its own keys; adding a key that is already present throws ArgumentException. Every closure
    /// captures reader and reads its current value, so it is only valid when DeserializeAttributes
    /// invokes it right after MoveToAttribute.
    /// </summary>
    private static Dictionary<string, Func<TSvg, TSvg>> ISvgAttribues<TSvg>(XmlReader reader, SvgSerializerOptions options)
      where TSvg : ISvgElement
    {
      Dictionary<string, Func<TSvg, TSvg>> setter = new Dictionary<string, Func<TSvg, TSvg>>();
      if (options.InvertDarkMode)
      {
        setter.Add(key: "fill", e => { e.FillDark = DeserializeIFill(reader, e.FillDark, options); return e; });
        setter.Add(key: "stroke", e => { e.StrokeDark = DeserializeIFill(reader, e.StrokeDark, options); return e; });

        if (options.IncludeDarkMode)
        {
          setter.Add(key: "fill-dark", e => { e.Fill = DeserializeIFill(reader, e.Fill, options); return e; });
          setter.Add(key: "stroke-dark", e => { e.Stroke = DeserializeIFill(reader, e.Stroke, options); return e; });
        }
      }
      else
      {
        setter.Add(key: "fill", e => { e.Fill = DeserializeIFill(reader, e.Fill, options); return e; });
        setter.Add(key: "stroke", e => { e.Stroke = DeserializeIFill(reader, e.Stroke, options); return e; });

        if (options.IncludeDarkMode)
        {
          setter.Add(key: "fill-dark", e => { e.FillDark = DeserializeIFill(reader, e.FillDark, options); return e; });
          setter.Add(key: "stroke-dark", e => { e.StrokeDark = DeserializeIFill(reader, e.StrokeDark, options); return e; });
        }
      }

      // Opacity is applied to whichever colour the element holds when this attribute is reached,
      // so it depends on attribute order; DeserializeIFill later keeps a non-opaque alpha, so
      // fill-opacity placed before fill still works when the earlier fill was a ColorFill.
      setter.Add(key: "fill-opacity", e => { if (options.InvertDarkMode) e.FillDark = DeserializeOpacity(reader, e.FillDark, options); else e.Fill = DeserializeOpacity(reader, e.Fill, options); return e; });
      setter.Add(key: "stroke-opacity", e => { if (options.InvertDarkMode) e.StrokeDark = DeserializeOpacity(reader, e.StrokeDark, options); else e.Stroke = DeserializeOpacity(reader, e.Stroke, options); return e; });
      // ReadContentAsDouble throws on values with units such as "2px"; Deserialize catches that
      // and the whole document fails.
      setter.Add(key: "stroke-width", e => { e.StrokeWidth = reader.ReadContentAsDouble(); return e; });

      setter.Add(key: "stroke-linecap", e =>
      {
        var val = reader.ReadContentAsString();
        // An unrecognised name leaves the current cap unchanged instead of failing.
        if (Enum.TryParse(val, ignoreCase: true, out StrokeLineCap linecap))
        {
          e.StrokeLineCap = linecap;
        }

        return e;
      });

      setter.Add(key: "stroke-linejoin", e =>
      {
        var val = reader.ReadContentAsString();
        if (Enum.TryParse(val, ignoreCase: true, out StrokeLineJoin linejoin))
        {
          e.StrokeLineJoin = linejoin;
        }

        return e;
      });

      setter.Add(key: "transform", e => { e.Transforms = DeserializeTransforms(reader, options); return e; });

      return setter;
    }

    /// <summary>
    /// Resets UnknownAttributes and then visits the current tag's attributes by index; names are
    /// matched case-sensitively, and unmatched ones are stored with their raw value so they can be
    /// written back. The result of each setter is assigned back, so this works whether TSvg is a
    /// class or a struct, and the reader is left on the last attribute.
    /// </summary>
    private static TSvg DeserializeAttributes<TSvg>(XmlReader reader, TSvg element, Dictionary<string, Func<TSvg, TSvg>> setters) where TSvg : ISvgElement
    {
      element.UnknownAttributes = new List<UnknownAttribute>();
      for (int i = 0; i < reader.AttributeCount; i++)
      {
        var attrName = reader.GetAttribute(i);
        reader.MoveToAttribute(i);

        var n = reader.Name;
        if (setters.TryGetValue(n, out var func))
        {
          element = func(element);
        }
        else
        {
          element.UnknownAttributes.Add(new UnknownAttribute(n, reader.Value));
        }
      }

      return element;
    }

    /// <summary>
    /// Only a ColorFill takes an opacity; spaces are removed and, e.g., "0.5" sets alpha to 0.5,
    /// while an unparsable value or another fill type is returned unchanged.
    /// </summary>
    private static ISFill DeserializeOpacity(XmlReader reader, ISFill fill, SvgSerializerOptions options)
    {
      if (!(fill is ColorFill colorFill))
        return fill;

      var value = reader.ReadContentAsString().Replace(" ", "");

      if (float.TryParse(value, NumberStyles.Number, Culture, out var r))
      {
        var color = colorFill.Color;
        color.A = r;
        return new ColorFill(color);
      }
      else return fill;
    }

    /// <summary>
    /// Spaces are removed first; "url(#grad1)" becomes a GradientFill with Id "grad1", a parsable
    /// colour becomes a ColorFill, "none" becomes ColorFill.None, and anything else is kept as an
    /// UnknownColor with the raw text.
    /// </summary>
    private static ISFill DeserializeIFill(XmlReader reader, ISFill fill, SvgSerializerOptions options)
    {
      string sval = reader.ReadContentAsString().Replace(" ", "");
      var withoutbracket = sval.Replace("url(#", "").Replace(")", "");
      var usevalue = sval.Contains("url(#");
      if (usevalue)
      {
        return new GradientFill() { Id = withoutbracket };
      }
      if (Color.TryParse(sval, out var color))
      {
        // If the current fill is a non-None colour that is not opaque, its alpha byte is copied,
        // so an opacity read earlier is not lost when the colour itself arrives.
        if (fill is ColorFill colorFill && colorFill != ColorFill.None && colorFill.Color.A != 1)
        {
          color.Ab = colorFill.Color.Ab;
          return new ColorFill(color);
        }

        return new ColorFill(color);
      }
      else if (sval.ToLowerInvariant().Equals("none"))
      {
        return ColorFill.None;
      }

      return new UnknownColor(sval);
    }

    /// <summary>
    /// Both name and arguments are lower-cased; unrecognised names are kept as SvgUnknownTransform
    /// so they survive a round trip, and text outside the pattern is ignored.
    /// </summary>
    private static List<ISvgTransform> DeserializeTransforms(XmlReader reader, SvgSerializerOptions options)
    {
      var list = new List<ISvgTransform>();

      string val = reader.ReadContentAsString();
      MatchCollection matches = Regex.Matches(val, TransformPattern);

      for (int i = 0; i < matches.Count; i++)
      {
        Match m = matches[i];
        var key = m.Groups["key"].Value.ToLower();
        var sval = m.Groups["value"].Value.ToLower();

        var transform = key switch
        {
          "translate" => SvgTranslate.Parse(sval),
          "scale" => SvgScale.Parse(sval),
          "rotate" => SvgRotate.Parse(sval),
          "skewx" => SvgSkewX.Parse(sval),
          "skewy" => SvgSkewY.Parse(sval),
          _ => (ISvgTransform)new SvgUnknownTransform(key, sval),
        };

        list.Add(transform);
      }

      return list;
    }

    private static ISvgElement DeserializeSCircle(XmlReader reader, SvgSerializerOptions options)
    {
      var setter = ISvgAttribues<SCircle>(reader, options);
      setter.Add("r", e => { e.Radius = reader.ReadContentAsDouble(); return e; });
      setter.Add("cx", e => { e.CX = reader.ReadContentAsDouble(); return e; });
      setter.Add("cy", e => { e.CY = reader.ReadContentAsDouble(); return e; });

      return DeserializeAttributes<SCircle>(reader, new SCircle(), setter);
    }

    private static ISvgElement DeserializeSRectangle(XmlReader reader, SvgSerializerOptions options)
    {
      var setter = ISvgAttribues<SRectangle>(reader, options);
      setter.Add("width", rect => { rect.Width = reader.ReadContentAsDouble(); return rect; });
      setter.Add("height", rect => { rect.Height = reader.ReadContentAsDouble(); return rect; });
      setter.Add("x", rect => { rect.X = reader.ReadContentAsDouble(); return rect; });
      setter.Add("y", rect => { rect.Y = reader.ReadContentAsDouble(); return rect; });
      setter.Add("rx", rect => { rect.RX = reader.ReadContentAsDouble(); return rect; });
      setter.Add("ry", rect => { rect.RY = reader.ReadContentAsDouble(); return rect; });

      return DeserializeAttributes(reader, new SRectangle(), setter);
    }

    private static ISvgElement DeserializeSLine(XmlReader reader, SvgSerializerOptions options)
    {
      var setter = ISvgAttribues<SLine>(reader, options);
      setter.Add("x1", line => { line.X1 = reader.ReadContentAsDouble(); return line; });
      setter.Add("y1", line => { line.Y1 = reader.ReadContentAsDouble(); return line; });
      setter.Add("x2", line => { line.X2 = reader.ReadContentAsDouble(); return line; });
      setter.Add("y2", line => { line.Y2 = reader.ReadContentAsDouble(); return line; });

      return DeserializeAttributes<SLine>(reader, new SLine(), setter);
    }

    private static ISvgElement DeserializeSEllipse(XmlReader reader, SvgSerializerOptions options)
    {
      var setter = ISvgAttribues<SEllipse>(reader, options);
      setter.Add("cx", e => { e.CX = reader.ReadContentAsDouble(); return e; });
      setter.Add("cy", e => { e.CY = reader.ReadContentAsDouble(); return e; });
      setter.Add("rx", e => { e.RX = reader.ReadContentAsDouble(); return e; });
      setter.Add("ry", e => { e.RY = reader.ReadContentAsDouble(); return e; });

      return DeserializeAttributes(reader, new SEllipse(), setter);
    }

    private static ISvgElement DeserializeUnknown(XmlReader reader, string name, SvgSerializerOptions options)
    {
      var setter = ISvgAttribues<UnknownElement>(reader, options);
      var element = new UnknownElement(name);
      DeserializeAttributes(reader, element, setter);
      return element;
    }

    private static ISvgElement DeserializeImage(XmlReader reader, SvgSerializerOptions options)
    {
      var setter = ISvgAttribues<SvgImage>(reader, options);
      // width and height are ignored because SerializeImage derives them from the bitmap's pixel
      // size.
      setter.Add("width", e => e);
      setter.Add("height", e => e);
      setter.Add("x", e => { e.X = reader.ReadContentAsDouble(); return e; });
      setter.Add("y", e => { e.Y = reader.ReadContentAsDouble(); return e; });
      // Only the part after ";base64," is decoded; if decoding or bitmap creation fails, the
      // exception is swallowed and the image keeps no bitmap.
      setter.Add("href", e =>
      {
        try
        {
          var val = reader.ReadContentAsString();
          val = val.Split(new string[] { ";base64," }, StringSplitOptions.RemoveEmptyEntries).LastOrDefault();
          var barry = Convert.FromBase64String(val);
          e.Bitmap = new Bitmap(new MemoryStream(barry));
          return e;
        }
        catch
        {
          return e;
        }
      });

      return DeserializeAttributes(reader, new SvgImage(), setter);
    }

    /// <summary>
    /// Splits on spaces and then each pair on commas, so "1,2 3,4" gives (1, 2) and (3, 4); a list
    /// like "1 2 3 4" has no comma, so reading the y value throws IndexOutOfRangeException, which
    /// Deserialize catches.
    /// </summary>
    private static List<SPoint> GetPoints(XmlReader reader, SvgSerializerOptions options)
    {
      var pointsVal = reader.ReadContentAsString();
      var splitslaz = pointsVal.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
      List<SPoint> points = new List<SPoint>(splitslaz.Length);
      foreach (var p in splitslaz)
      {
        var splity = p.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
        var x = double.Parse(splity[0], NumberStyles.Number, Culture);
        var y = double.Parse(splity[1], NumberStyles.Number, Culture);
        points.Add(new SPoint(x, y));
      }

      return points;
    }

    /// <summary>
    /// Maps each path command's Key to a default instance used as its parser; GetCommands looks up
    /// the upper-cased letter, so a lower-case relative command reaches the same parser.
    /// </summary>
    private static Dictionary<string, IPathCommand> Commands { get; } = new()
      {
        { default(MoveTo).Key, default(MoveTo) },
        { default(LineTo).Key, default(LineTo) },
        { default(HorizontalLineTo).Key, default(HorizontalLineTo) },
        { default(VerticalLineTo).Key, default(VerticalLineTo) },
        { default(ClosePath).Key, default(ClosePath) },
        { default(CubicBezierCurve).Key, default(CubicBezierCurve) },
        { default(SmoothCubicBezierCurve).Key, default(SmoothCubicBezierCurve) },
        { default(QuadraticBezierCurve).Key, default(QuadraticBezierCurve) },
        { default(SmoothQuadraticBezierCurve).Key, default(SmoothQuadraticBezierCurve) },
        { default(Arc).Key, default(Arc) },
      };
    private static List<IPathCommand> GetCommands(XmlReader reader, SvgSerializerOptions options)
    {
      var pathCommands = new List<IPathCommand>();
      var value = reader.ReadContentAsString();
      // The lookahead splits before every letter and keeps the letter with its numbers: "M10 20L30
      // 40Z" gives "M10 20", "L30 40" and "Z".
      var elements = Regex.Split(value, @"(?=[a-zA-Z])");

      foreach (var element in elements)
      {
        var match = Regex.Match(element, @"[a-zA-Z]");
        // A segment with no letter, such as the empty piece that can come before the first
        // command, is skipped.
        if (!match.Success)
          continue;
        if (match.Captures.Count < 0)
          continue;

        Capture capture = match.Captures[0];
        if (!Commands.TryGetValue(capture.Value.ToUpperInvariant(), out var cmd))
          continue;

        // The parser gets the segment with its original letter case; letters with no parser and
        // segments that fail to parse are dropped without error.
        if (!cmd.TryParse(element, out var act))
          continue;
        pathCommands.Add(act);
      }

      return pathCommands;
    }
    private static ISvgElement DeserializePath(XmlReader reader, SvgSerializerOptions options)
    {
      var setter = ISvgAttribues<SPath>(reader, options);
      setter.Add("d", e =>
      {
        e.Commands = GetCommands(reader, options);
        return e;
      });

      return DeserializeAttributes<SPath>(reader, new SPath(), setter);
    }

    private static ISvgElement DeserializePolygon(XmlReader reader, SvgSerializerOptions options)
    {
      var setter = ISvgAttribues<SPolyline>(reader, options);
      setter.Add("points", e =>
      {
        e.Points = GetPoints(reader, options);
        return e;
      });

      return DeserializeAttributes<SPolyline>(reader, new SPolyline(), setter);
    }

    private static ISvgElement DeserializePolyline(XmlReader reader, SvgSerializerOptions options)
    {
      var setter = ISvgAttribues<SPolyline>(reader, options);
      setter.Add("points", e =>
      {
        e.Points = GetPoints(reader, options);
        return e;
      });

      return DeserializeAttributes<SPolyline>(reader, new SPolyline(), setter);
    }

    /// <summary>
    /// Reads the group's attributes first, then moves back to the element node, because ReadSubtree
    /// needs the reader on an element.
    /// </summary>
    private static ISvgElement DeserializeGroup(XmlReader reader, SvgSerializerOptions options)
    {
      var setter = ISvgAttribues<SGroup>(reader, options);

      var group = DeserializeAttributes(reader, new SGroup(), setter);
      reader.MoveToElement();
      using (XmlReader subtree = reader.ReadSubtree())
      {
        // This Read puts the subtree reader on the group's start tag, so the first Read inside
        // DeserializeElements reaches the first child; the children come back in reverse order.
        subtree.Read();
        DeserializeElements(subtree, options, out List<ISvgElement> children);
        group.Elements = children;
      }

      // Disposing the subtree reader leaves the outer reader at the group's end, and the outer
      // loop skips end tags before it reads the next sibling.
      return group;
    }
    #endregion
  }

}
