/*
 * Converts between the SVG editor's object model and SVG XML text. Serialize builds an XmlDocument
 * with an svg root and writes the document attributes. It then walks the document's node tree,
 * turning each node's object into an element through a type switch and per-shape writers that
 * share SerializeISvgElement for common styling. Deserialize parses the text, applies attribute
 * setters to the svg root, then recursively maps each child element by its lower-cased tag name to
 * a reader, falling back to a generic reader so unrecognised markup is still kept. Setter tables
 * from ISvgAttributes are rebuilt per call and extended per shape; attributes no setter claims are
 * stored on elements and written back verbatim, with colons in their names escaped as _COLON_
 * while building and restored in the final text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;
using Rhino.UI.Internal.TabPanels.SvgEditor.Data;
using Rhino.UI.Internal.TabPanels.SvgEditor.Shapes;
using System.Linq;
using Eto.Drawing;
using static Rhino.UI.Internal.TabPanels.SvgEditor.Shapes.SPath;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
    internal static partial class SvgSerializer
    {
        /// <summary>
        /// Attribute keys for the dark-mode fill and stroke. Readers only recognise them when
        /// IncludeDarkMode is set, and SerializeISvgElement only writes them then; SerializeText
        /// writes the dark fill regardless.
        /// </summary>
        const string FILL_DARK_KEY = "fill-dark";
        const string STROKE_DARK_KEY = "stroke-dark";
        /// <summary>
        /// Carries SPath.ControlPoints as space-separated x,y pairs so they survive a round trip
        /// through the text; GetPoints parses them back on reading.
        /// </summary>
        const string CONTROL_POINTS_KEY = "data-control-points";
        /// <summary>
        /// Pixel factor applied to an image element's size when choosing the encoded bitmap size in
        /// SerializeImage; with 2, a 40-unit-wide image is encoded at up to 80 pixels wide.
        /// </summary>
        const double EmbeddedImageScale = 2;
        /// <summary>
        /// Matches one transform function such as translate(10,20): the key group captures the
        /// letters before the parenthesis, the value group everything up to the first closing
        /// parenthesis.
        /// </summary>
        const string TransformPattern = "(?<key>[a-zA-Z]+)\\((?<value>[^)]+)\\)";
        /// <summary>
        /// Every number read or written here goes through the invariant culture, so decimals always
        /// use a point whatever the user's locale is.
        /// </summary>
        static CultureInfo Culture => CultureInfo.InvariantCulture;

        /// <summary>
        /// Reads width, height and viewBox from the first top-level svg element of the text. It
        /// returns true as soon as such an element is found, even if it has none of these
        /// attributes, in which case the zero defaults stand. Malformed XML or a viewBox that
        /// SBounds.Parse rejects lands in the catch and gives false; any value read before the
        /// failure remains in its out parameter.
        /// </summary>
        public static bool GetDocumentSizes(string svgData, out SBounds bounds, out NumericValue width, out NumericValue height)
        {
            width = (NumericValue)0d;
            height = (NumericValue)0d;
            bounds = new SBounds((NumericValue)0d, (NumericValue)0d, (NumericValue)0d, (NumericValue)0d);
            try
            {

                var doc = new XmlDocument();
                doc.LoadXml(svgData);
                var elements = doc.ChildNodes;

                foreach (var element in elements)
                {
                    if (element is XmlElement xmlElement && xmlElement.Name.Equals("svg", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // we have an svg.
                        foreach (XmlAttribute attrib in xmlElement.Attributes)
                        {
                            // Attribute names are compared case-insensitively, so a root written
                            // with VIEWBOX or Width is read the same way.
                            if (attrib.Name.Equals("width", StringComparison.InvariantCultureIgnoreCase))
                            {
                                width = attrib.ReadContentAsNumeric();
                            }
                            else if (attrib.Name.Equals("height", StringComparison.InvariantCultureIgnoreCase))
                            {
                                height = attrib.ReadContentAsNumeric();
                            }
                            else if (attrib.Name.Equals("viewBox", StringComparison.InvariantCultureIgnoreCase))
                            {
                                bounds = SBounds.Parse(attrib.Value);
                            }
                        }
                        return true;
                    }
                }
            }
            catch { }
            return false;
        }
        #region Svg Serializing

        /// <summary>
        /// Produces SVG text for the document and returns false for a null document or empty
        /// output. The order matters: root size and namespace attributes first, then the document's
        /// own id and styling, then the element tree, and only after the root is appended is the
        /// document saved. The saved text is passed through SaveStringAsSvgSafe, which drops
        /// anything before &lt;svg and restores colons that FixName escaped.
        /// </summary>
        public static bool Serialize(this SvgDocument doc, out string xmlData, SvgSerializerOptions options = default)
        {
            xmlData = string.Empty;
            if (doc == null)
            {
                return false;
            }
            using (StringWriter stringWriter = new StringWriter())
            {
                using (var xmlWriter = XmlWriter.Create(stringWriter))
                {
                    // create our xml document
                    XmlDocument xmlDoc = new XmlDocument();

                    // svg root element
                    var svgElement = xmlDoc.CreateElement("svg");

                    // Document Serializer
                    SerializeSvgDocumentAttributes(doc, svgElement, options);


                    SerializeISvgElement(doc, svgElement, options);

                    // SVG Elements
                    SerializeElements(doc.TreeRoot, doc, svgElement, options);
                    xmlDoc.AppendChild(svgElement);

                    xmlDoc.Save(stringWriter);

                    var data = stringWriter.ToString();
                    xmlData = SaveStringAsSvgSafe(data);
                }
            }
            return !string.IsNullOrEmpty(xmlData);
        }

        /// <summary>
        /// Removes invalid characters from Svg string.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        static string SaveStringAsSvgSafe(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            // Start the XML from the first tage onwards
            value = value.Substring(value.IndexOf("<svg", 0, StringComparison.InvariantCultureIgnoreCase));

            // Remove special characters
            value = value.Replace("_COLON_", ":");
            return value;
        }
        #endregion
        #region Svg Deserializing

        /// <summary>
        /// Parses SVG text into a new SvgDocument. It returns false with an empty document for
        /// null, empty or unparsable input, or when no top-level svg element exists. Text before
        /// the first &lt;svg is dropped; Math.Max keeps the whole text when no &lt;svg is found,
        /// leaving the load step to decide. The root's attributes go through the common setters
        /// plus the overrides below, then its child elements are read into the document.
        /// </summary>
        public static bool Deserialize(string xmlData, SvgSerializerOptions options, out SvgDocument doc)
        {
            doc = new SvgDocument();
            if (string.IsNullOrEmpty(xmlData))
            {
                return false;
            }
            xmlData = xmlData.Substring(Math.Max(0, xmlData.IndexOf("<svg")));
            try
            {
                // create our xml document
                if (!TryGetXmlDocumentFromSvg(xmlData, out XmlDocument xmlDoc))
                {
                    return false;
                }

                // svg root element
                var elements = xmlDoc.ChildNodes;

                foreach (var element in elements)
                {
                    if (element is XmlElement xmlElement && xmlElement.Name.Equals("svg", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // The overrides add keys the common table lacks; Dictionary.Add throws on
                        // a key that is already present, so none of these may share a name with an
                        // ISvgAttributes entry.
                        var setters = ISvgAttributes<SvgDocument>(options);

                        // Overrides
                        setters.Add("name", (s, a) => s);
                        setters.Add("xmlns", (s, a) => s);
                        setters.Add("xmlns:xlink", (s, a) => s);
                        setters.Add("version", (s, a) =>
                                             {
                                                 s.Version = a.Value; return s;
                                             });
                        // The document size is taken from the viewBox, so viewBox 0 0 24 24 gives
                        // Width and Height of 24. This table has no width or height entry, so the
                        // root's own width and height attributes do not set them.
                        setters.Add("viewBox", (s, a) =>
                        {
                            s.ViewBox = SBounds.Parse(a.Value);

                            // We override here otherwise serializing will overwrite viewbox values
                            s.Width = (double)s.ViewBox.Width;
                            s.Height = (double)s.ViewBox.Height;
                            return s;
                        });
                        setters.Add("filename", (s, a) =>
                        {
                            s.Filename = a.Value;
                            return s;
                        });
                        doc = DeserializeAttributes(xmlElement.Attributes, doc, setters);
                        DeserializeElements(doc, xmlElement.ChildNodes, options);
                        return true;
                    }
                }
            }
            catch { }
            // Any exception discards the partly filled document, so a caller that gets false never
            // sees half-read content.
            doc = new SvgDocument();
            return false;
        }



        /// <summary>
        /// Writes each child of the tree node in order. A child is written only when its Id
        /// resolves to an object in the document's tree; otherwise that child and its whole subtree
        /// are left out of the output.
        /// </summary>
        static void SerializeElements(SvgNode svgNodeParent, ISvgDocument doc, XmlNode xmlParent, SvgSerializerOptions options = default)
        {
            var childNodes = svgNodeParent.Children;
            foreach (SvgNode child in childNodes)
            {
                if (doc.Tree.TryGetElementById(child.Id, out ISvgObject element))
                {
                    SerializeElement(child, doc, xmlParent, element, options);
                }
            }
        }
        /// <summary>
        /// Creates an XML element named after the object's Name, fills it through the matching
        /// writer, appends it to the parent and then recurses into this node's children, so the XML
        /// nesting follows the node tree. svgNodeParent is the node of the object being written,
        /// and its children become children of the new element. Nothing is written when the parent
        /// has no owner document.
        /// </summary>
        static void SerializeElement(SvgNode svgNodeParent, ISvgDocument doc, XmlNode xmlParent, ISvgObject svgElement, SvgSerializerOptions options = default)
        {

            var parentDoc = xmlParent.OwnerDocument;
            if (parentDoc == null)
            {
                return;
            }
            var xmlElement = parentDoc.CreateElement(svgElement.Name);
            // Cases are tried top to bottom and the first matching type wins. Interactive wrappers
            // are unwrapped to the shape they hold and written with the same writer as the plain
            // shape, so both produce identical markup.
            switch (svgElement)
            {
                case SLine svgLine:
                    SerializeSLine(xmlElement, svgLine, options);
                    break;
                case SRectangle svgRect:
                    SerializeSRectangle(xmlElement, svgRect, options);
                    break;
                case SCircle svgCircle:
                    SerializeSCircle(xmlElement, svgCircle, options);
                    break;
                case SEllipse svgEllipse:
                    SerializeSEllipse(xmlElement, svgEllipse, options);
                    break;
                case SPolyline svgPoly:
                    SerializePolyline(xmlElement, svgPoly, options);
                    break;
                case SvgImage svgImage:
                    SerializeImage(xmlElement, svgImage, options);
                    break;
                case SText svgText:
                    SerializeText(xmlElement, svgText, options);
                    break;
                case UnknownElement svgUnknown:
                    SerializeUnknownElement(xmlElement, svgUnknown, options);
                    break;
                case SvgDocument svgSerializedDoc:
                    SerializeEmbeddedSvgDocument(xmlElement, svgSerializedDoc.SourceSvg, options);
                    break;
                // Defs, groups and gradients get their native writer only with
                // ForceNativeDeserialization; otherwise just the common attributes are written. In
                // both cases their tree children still follow through the recursion at the end of
                // this method.
                case SDefs svgDef:
                    if (options.Features.HasFlag(SvgEditorFeatures.ForceNativeDeserialization))
                    {
                        SerializeSDefs(xmlElement, svgDef, options);
                    }
                    else
                    {
                        SerializeUnknownElement(xmlElement, svgElement, options);
                    }
                    break;
                case SPath svgPath:
                    SerializePath(xmlElement, svgPath, options);
                    break;
                case SGroup svgGroup:

                    if (options.Features.HasFlag(SvgEditorFeatures.ForceNativeDeserialization))
                    {
                        SerializeGroup(xmlElement, svgGroup, options);
                    }
                    else
                    {
                        SerializeUnknownElement(xmlElement, svgElement, options);
                    }
                    break;
                case InteractiveSvgGradientElement gElement:
                    if (options.Features.HasFlag(SvgEditorFeatures.ForceNativeDeserialization))
                    {
                        // If InternalObject is not a gradient, the as-cast gives null and
                        // SerializeGradient writes nothing, leaving only the bare element and
                        // whatever the recursion adds.
                        SerializeGradient(xmlElement, gElement.InternalObject as ISvgGradient, options);
                    }
                    else
                    {
                        SerializeUnknownElement(xmlElement, svgElement, options);
                    }
                    break;
                case LinearGradientFill gradElement:
                    if (options.Features.HasFlag(SvgEditorFeatures.ForceNativeDeserialization))
                    {
                        SerializeGradient(xmlElement, gradElement as ISvgGradient, options);
                    }
                    else
                    {
                        SerializeUnknownElement(xmlElement, svgElement, options);
                    }
                    break;
                case RadialGradientFill gradElement:
                    if (options.Features.HasFlag(SvgEditorFeatures.ForceNativeDeserialization))
                    {
                        SerializeGradient(xmlElement, gradElement as ISvgGradient, options);
                    }
                    else
                    {
                        SerializeUnknownElement(xmlElement, svgElement, options);
                    }
                    break;
                case InteractiveSvgLineElement iApplicator:
                    SerializeSLine(xmlElement, (SLine)iApplicator.Element, options);
                    break;
                case InteractiveSvgRectangleElement iApplicator:
                    SerializeSRectangle(xmlElement, (SRectangle)iApplicator.Element, options);
                    break;
                case InteractiveSvgCircleElement iApplicator:
                    SerializeSCircle(xmlElement, (SCircle)iApplicator.Element, options);
                    break;
                case InteractiveSvgEllipseElement iApplicator:
                    SerializeSEllipse(xmlElement, (SEllipse)iApplicator.Element, options);
                    break;
                case InteractiveSvgPolylineElement iApplicator:
                    SerializePolyline(xmlElement, (SPolyline)iApplicator.Element, options);
                    break;
                case InteractiveSvgPathElement iApplicator:
                    SerializePath(xmlElement, (SPath)iApplicator.Element, options);
                    break;
                case InteractiveSvgImageElement iApplicator:
                    SerializeImage(xmlElement, (SvgImage)iApplicator.Element, options);
                    break;
                case InteractiveSvgTextElement iApplicator:
                    SerializeText(xmlElement, (SText)iApplicator.Element, options);
                    break;
                case InteractiveSvgDocumentElement iApplicator:
                    SerializeEmbeddedSvgDocument(xmlElement, iApplicator.Document.SourceSvg, options);
                    break;
                case EmbeddedSvgElement iApplicator:
                    SerializeEmbeddedSvgDocument(xmlElement, iApplicator.Svg, options);
                    break;
                case InteractiveSvgDefsElement iApplicator:
                    if (options.Features.HasFlag(SvgEditorFeatures.ForceNativeDeserialization))
                    {
                        SerializeSDefs(xmlElement, (SDefs)iApplicator.InternalObject, options);
                    }
                    else
                    {
                        SerializeUnknownElement(xmlElement, iApplicator, options);
                    }
                    break;
                case InteractiveSvgGroupElement iApplicator:
                    if (options.Features.HasFlag(SvgEditorFeatures.ForceNativeDeserialization))
                    {
                        SerializeGroup(xmlElement, (SGroup)iApplicator.InternalObject, options);
                    }
                    else
                    {
                        SerializeUnknownElement(xmlElement, svgElement, options);
                    }
                    break;
                case InteractiveSvgUnknownElement usr:
                    SerializeUnknownElement(xmlElement, usr.Element, options);
                    break;
                default:
                    SerializeUnknownElement(xmlElement, svgElement, options);
                    break;
            }
            xmlParent.AppendChild(xmlElement);
            SerializeElements(svgNodeParent, doc, xmlElement, options);
        }

        /// <summary>
        /// Writes one paint attribute under the given name. Null fills, and fills that SvgDefaults
        /// reports as the default for this key, are skipped unless force is set. A colour becomes
        /// its hex form, or none when fully transparent; a gradient becomes a url(#id) reference;
        /// an unknown fill is written back as its raw text, so paints the editor cannot model
        /// survive a round trip.
        /// </summary>
        static void SerializeFill(XmlElement element, string name, ISFill fill, bool force = false)
        {
            if (fill == null)
            {
                return;
            }
            if (SvgDefaults.IsDefault(fill, name) && !force)
            {
                // defaults don't need to be serialized.
                return;
            }
            switch (fill)
            {
                case ColorFill cFill:
                    {
                        // color fill is used for standard svg "fill" and "stroke"
                        var colour = cFill.Color;
                        string hex = colour.ToHex();
                        // For a partly transparent colour the alpha also goes to fill-opacity or
                        // stroke-opacity with two decimals, so an alpha of 0.5 is written as 0.50.
                        // The dark-mode keys and the root svg element get no opacity attribute,
                        // though the hex value is still written for them.
                        if (colour.A == 0)
                        {
                            hex = "none";
                        }
                        else if (colour.A != 1 && !element.Name.Equals("svg"))
                        {
                            if (name.Equals("Fill", StringComparison.InvariantCultureIgnoreCase))
                            {
                                element.SetAttribute("fill-opacity", FormattableString.Invariant($"{colour.A:0.00}"));
                            }
                            else if (name.Equals("Stroke", StringComparison.InvariantCultureIgnoreCase))
                            {
                                element.SetAttribute("stroke-opacity", FormattableString.Invariant($"{colour.A:0.00}"));
                            }
                        }
                        element.SetAttribute(name, hex);
                        break;
                    }

                // ISvgGradient is tested before GradientFill, so an object matching both goes
                // through the first case; both produce the same url(#id) form from the Id.
                case ISvgGradient gFill:
                    {
                        // Gradient fill is a reference to a Gradient Element
                        element.SetAttribute(name, $"url(#{gFill.Id})");
                        break;
                    }
                case GradientFill gRef:
                    {
                        element.SetAttribute(name, $"url(#{gRef.Id})");
                        break;
                    }
                case UnknownFill uFill:
                    {
                        // retain the raw string. Usefull for extensions such as vendor extensions.
                        element.SetAttribute(name, uFill.Value);
                        break;
                    }
            }
        }
        /// <summary>
        /// Writes the attributes shared by styled elements. The id is written for any object with a
        /// non-empty one; everything else needs an ISvgElement. Fill, stroke, line cap, line join
        /// and stroke width are written only when not default, the dark-mode paints only with
        /// IncludeDarkMode, then transforms, stored unknown attributes and, for paths, the fill
        /// rule. Because unknown attributes come after the known ones, a stored attribute with the
        /// same name replaces the value set earlier.
        /// </summary>
        static void SerializeISvgElement(ISvgObject svgObject, XmlElement element, SvgSerializerOptions options)
        {
            if (!string.IsNullOrEmpty(svgObject.Id))
            {
                element.SetAttribute("id", svgObject.Id);
            }

            if (svgObject is not ISvgElement svgElement)
            {
                return;
            }

            // handle images explicitely since they're exception
            // to the fill attribute
            if (svgObject is SvgImage)
            {
                SerializeFill(element, "fill", ColorFill.None);
                SerializeFill(element, "stroke", ColorFill.None);
                SerializeFill(element, FILL_DARK_KEY, ColorFill.None);
                SerializeFill(element, STROKE_DARK_KEY, ColorFill.None);
            }
            else
            {
                // Fill
                if (!SvgDefaults.IsDefault(svgElement.Fill, "fill"))
                {
                    SerializeFill(element, "fill", svgElement.Fill);
                }
                if (options.IncludeDarkMode)
                {
                    SerializeFill(element, FILL_DARK_KEY, svgElement.FillDark);
                }

                // Stroke
                if (!SvgDefaults.IsDefault(svgElement.Stroke, "stroke"))
                {
                    SerializeFill(element, "stroke", svgElement.Stroke);
                }
                if (options.IncludeDarkMode)
                {
                    SerializeFill(element, STROKE_DARK_KEY, svgElement.StrokeDark);
                }

                // Stroke properties
                if (!SvgDefaults.IsDefault(svgElement.StrokeLineCap))
                {
                    // Enum names are lower-cased here, which matches the case-insensitive
                    // Enum.TryParse used by the stroke-linecap and stroke-linejoin setters when
                    // reading.
                    element.SetAttribute("stroke-linecap", $"{svgElement.StrokeLineCap}".ToLowerInvariant());
                }
                if (!SvgDefaults.IsDefault(svgElement.StrokeLineJoin))
                {
                    element.SetAttribute("stroke-linejoin", $"{svgElement.StrokeLineJoin}".ToLowerInvariant());
                }
                if (!SvgDefaults.IsDefault(svgElement.StrokeWidth, "stroke-width"))
                {
                    element.SetAttribute("stroke-width", svgElement.StrokeWidth.ToString(CultureInfo.InvariantCulture));
                }
            }

            if (svgElement.Transforms != null && svgElement.Transforms.Count > 0)
            {
                // Each transform renders itself and they are joined with spaces, the same form
                // DeserializeTransforms splits apart again with TransformPattern.
                element.SetAttribute("transform", string.Join(" ", svgElement.Transforms.Select(s => s.ToSvgString())));
            }
            if (svgElement != null && svgElement.UnknownAttributes?.Count > 0)
            {
                foreach (var unknownAttribute in svgElement.UnknownAttributes)
                {
                    // Names pass through FixName, so a prefixed name such as xlink:href is set as
                    // a plain attribute; SaveStringAsSvgSafe later restores the colon in the final
                    // text.
                    element.SetAttribute(FixName(unknownAttribute.Name), unknownAttribute.Value);
                }
            }

            if (svgObject is SPath svgPath)
            {
                if (!SvgDefaults.IsDefault(svgPath.FillRule))
                {
                    element.SetAttribute("fill-rule", $"{svgPath.FillRule}".ToLowerInvariant());
                }
            }
        }
        /// <summary>
        /// Replaces each colon with _COLON_; a null name becomes an empty string.
        /// </summary>
        static string FixName(string name)
        {
            return name?.Replace(":", "_COLON_") ?? string.Empty;
        }
        /// <summary>
        /// Writes the root's width, height, version, both namespace declarations and the viewBox as
        /// four invariant numbers separated by spaces, for example 0 0 24 24. The filename is added
        /// only when one is set, and Deserialize reads it back through its filename override.
        /// </summary>
        static void SerializeSvgDocumentAttributes(SvgDocument doc, XmlElement element, SvgSerializerOptions a)
        {
            element.SetAttribute("width", doc.Width.ToString(Culture));
            element.SetAttribute("height", doc.Height.ToString(Culture));
            element.SetAttribute("version", doc.Version);
            element.SetAttribute("xmlns", "http://www.w3.org/2000/svg");
            element.SetAttribute("xmlns:xlink", "http://www.w3.org/1999/xlink");
            element.SetAttribute("viewBox", FormattableString.Invariant($"{doc.ViewBox.X} {doc.ViewBox.Y} {doc.ViewBox.Width} {doc.ViewBox.Height}"));

            if (!string.IsNullOrEmpty(doc.Filename))
            {
                element.SetAttribute("filename", doc.Filename);
            }
        }
        /// <summary>
        /// Writes rx, ry, cx and cy after the shared attributes. The pattern test on xmlElement
        /// fails only for null, in which case nothing is written and false is returned.
        /// </summary>
        static bool SerializeSEllipse(XmlElement xmlElement,
            SEllipse sEllipse, SvgSerializerOptions options)
        {

            if (xmlElement is not XmlElement rectElement)
            {
                return false;
            }
            SerializeISvgElement(sEllipse, rectElement, options);
            rectElement.SetAttribute("rx", sEllipse.RX.ToString(Culture));
            rectElement.SetAttribute("ry", sEllipse.RY.ToString(Culture));
            rectElement.SetAttribute("cx", sEllipse.CX.ToString(Culture));
            rectElement.SetAttribute("cy", sEllipse.CY.ToString(Culture));
            return true;
        }
        /// <summary>
        /// Writes the radius as r and the centre as cx and cy after the shared attributes; as in
        /// the other shape writers, only a null element returns false.
        /// </summary>
        static bool SerializeSCircle(XmlElement xmlElement,
             SCircle sCircle, SvgSerializerOptions options)
        {

            if (xmlElement is not XmlElement rectElement)
            {
                return false;
            }
            SerializeISvgElement(sCircle, rectElement, options);
            rectElement.SetAttribute("r", sCircle.Radius.ToString(Culture));
            rectElement.SetAttribute("cx", sCircle.CX.ToString(Culture));
            rectElement.SetAttribute("cy", sCircle.CY.ToString(Culture));
            return true;
        }

        /// <summary>
        /// Writes size and position after the shared attributes. Corner radii are written only when
        /// positive, so a rectangle with square corners carries no rx or ry and reads back with
        /// those left unset.
        /// </summary>
        static bool SerializeSRectangle(XmlElement xmlElement, SRectangle sRectangle,
            SvgSerializerOptions options)
        {
            if (xmlElement is not XmlElement rectElement)
            {
                return false;
            }
            SerializeISvgElement(sRectangle, rectElement, options);
            // set width, height
            rectElement.SetAttribute("width", sRectangle.Width.ToString(Culture));
            rectElement.SetAttribute("height", sRectangle.Height.ToString(Culture));
            // set x, y
            rectElement.SetAttribute("x", sRectangle.X.ToString(Culture));
            rectElement.SetAttribute("y", sRectangle.Y.ToString(Culture));
            if (sRectangle.RX > 0)
            {
                rectElement.SetAttribute("rx", sRectangle.RX.ToString(Culture));
            }
            if (sRectangle.RY > 0)
            {
                rectElement.SetAttribute("ry", sRectangle.RY.ToString(Culture));
            }
            return true;
        }
        /// <summary>
        /// Writes only the shared attributes; the definitions inside come from the tree recursion
        /// in SerializeElement. It repeats the ForceNativeDeserialization test, so called on its
        /// own without that flag it writes nothing and returns false.
        /// </summary>
        static bool SerializeSDefs(XmlElement xmlElement, SDefs defs, SvgSerializerOptions options)
        {
            if (!options.Features.HasFlag(SvgEditorFeatures.ForceNativeDeserialization))
            {
                return false;
            }

            if (xmlElement is not XmlElement llineElement)
            {
                return false;
            }
            SerializeISvgElement(defs, llineElement, options);
            return true;
        }
        /// <summary>
        /// Writes the two end points as x1, y1 and x2, y2 after the shared attributes.
        /// </summary>
        static bool SerializeSLine(XmlElement xmlElement, SLine line,
             SvgSerializerOptions options)
        {
            if (xmlElement is not XmlElement llineElement)
            {
                return false;
            }
            SerializeISvgElement(line, llineElement, options);
            llineElement.SetAttribute("x1", line.X1.ToString(Culture));
            llineElement.SetAttribute("y1", line.Y1.ToString(Culture));
            llineElement.SetAttribute("x2", line.X2.ToString(Culture));
            llineElement.SetAttribute("y2", line.Y2.ToString(Culture));
            return true;
        }
        /// <summary>
        /// The shared attributes are written before the command check, so a path with no commands
        /// still gets its styling but no d attribute, and false is returned. Commands are joined
        /// with spaces; control points go to CONTROL_POINTS_KEY as x,y pairs, so points (1,2) and
        /// (3,4) give 1,2 3,4, which GetPoints parses back.
        /// </summary>
        static bool SerializePath(XmlElement xmlElement, SPath sPath,
             SvgSerializerOptions options)
        {
            if (xmlElement is not XmlElement llineElement)
            {
                return false;
            }
            SerializeISvgElement(sPath, llineElement, options);
            var commands = sPath.Commands;
            if (commands == null || commands.Count <= 0)
            {
                return false;
            }
            string pathData = string.Join(" ", commands.Select(p => p.ToSvgString()));
            llineElement.SetAttribute("d", pathData);

            var ctrlPts = sPath.ControlPoints;
            if (ctrlPts != null && ctrlPts.Count > 0)
            {
                llineElement.SetAttribute(CONTROL_POINTS_KEY,
                    string.Join(" ", ctrlPts.Select(p => FormattableString.Invariant($"{p.X},{p.Y}"))));
            }
            return true;
        }
        /// <summary>
        /// Points are written as x,y pairs separated by spaces, so (0,0) and (10,5) give 0,0 10,5.
        /// With no points the shared attributes remain, the points attribute is omitted and false
        /// is returned.
        /// </summary>
        static bool SerializePolyline(XmlElement xmlElement, SPolyline sPolyline,
            SvgSerializerOptions options)
        {
            if (xmlElement is not XmlElement llineElement)
            {
                return false;
            }
            SerializeISvgElement(sPolyline, llineElement, options);
            var points = sPolyline.Points;
            if (points == null || points.Count <= 0)
            {
                return false;
            }
            string pathData = string.Join(" ", points.Select(p => FormattableString.Invariant($"{p.X},{p.Y}")));
            llineElement.SetAttribute("points", pathData);
            return true;
        }
        /// <summary>
        /// Writes only the shared attributes, and only with ForceNativeDeserialization; the group's
        /// members are appended afterwards by the tree recursion in SerializeElement.
        /// </summary>
        static bool SerializeGroup(XmlElement xmlElement, SGroup sGroup,
         SvgSerializerOptions options)
        {
            if (xmlElement is not XmlElement lineElement)
            {
                return false;
            }
            if (!options.Features.HasFlag(SvgEditorFeatures.ForceNativeDeserialization))
            {
                return false;
            }
            SerializeISvgElement(sGroup, lineElement, options);
            return true;
        }
        /// <summary>
        /// Writes the shared attributes, then one stop child per entry in GetStops order, each with
        /// stop-color in hex and offset as an invariant number. A null gradient writes nothing and
        /// returns false.
        /// </summary>
        static bool SerializeGradient(XmlElement xmlElement, ISvgGradient gradient, SvgSerializerOptions options)
        {
            if (gradient == null)
            {
                return false;
            }
            SerializeISvgElement(gradient, xmlElement, options);

            var doc = xmlElement.OwnerDocument;
            var stops = gradient.GetStops();
            foreach (var stop in stops)
            {
                var stopElement = doc.CreateElement("stop");

                var stopColourAttrib = doc.CreateAttribute("stop-color");
                stopColourAttrib.Value = stop.Color.ToHex();

                var stopOffsetAttrib = doc.CreateAttribute("offset");
                stopOffsetAttrib.Value = stop.Offset.Value.ToString(Culture);

                stopElement.Attributes.Append(stopColourAttrib);
                stopElement.Attributes.Append(stopOffsetAttrib);
                xmlElement.AppendChild(stopElement);
            }
            return true;
        }
        /// <summary>
        /// Writes the shared attributes for objects that are ISvgElement; the tag name was already
        /// set by the caller and any children come from the tree recursion. SerializeElement does
        /// not use the return value.
        /// </summary>
        static bool SerializeUnknownElement(XmlElement element, ISvgObject svgObject,
            SvgSerializerOptions options)
        {
            if (element == null)
            {
                return false;
            }
            if (svgObject is ISvgElement svgElement)
            {
                SerializeISvgElement(svgElement, element, options);
            }
            return false;
        }

        /// <summary>
        /// Loads SVG text into a new XmlDocument from its UTF-8 bytes, starting at the first
        /// &lt;svg found case-insensitively. Text without &lt;svg gives a -1 index and Substring
        /// throws; that, like any load error, is caught and yields false with an empty document.
        /// </summary>
        static bool TryGetXmlDocumentFromSvg(string svg, out XmlDocument xmlDoc)
        {
            xmlDoc = new XmlDocument();
            try
            {
                svg = svg?.Substring(svg?.IndexOf("<svg", 0, StringComparison.OrdinalIgnoreCase) ?? 0) ?? string.Empty;
                if (string.IsNullOrEmpty(svg))
                {
                    return false;
                }
                using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(svg)))
                {
                    xmlDoc = new XmlDocument();
                    xmlDoc.Load(stream);
                    return true;
                }

            }
            catch { }
            return false;
        }
        /// <summary>
        /// Splices stored svg source into the output: the first top-level svg element's attributes
        /// are copied onto the given element, with colons escaped by FixName, and each of its child
        /// nodes is deep-imported into the output document. Returns false when the text does not
        /// parse or has no svg root.
        /// </summary>
        static bool SerializeEmbeddedSvgDocument(XmlElement element, string svg, SvgSerializerOptions options)
        {
            if (element == null)
            {
                return false;
            }
            if (!TryGetXmlDocumentFromSvg(svg, out XmlDocument xmlDoc))
            {
                return false;
            }
            if (!xmlDoc.HasChildNodes)
            {
                return false;
            }
            foreach (XmlNode child in xmlDoc.ChildNodes)
            {
                if (child.Name.Equals("svg", StringComparison.OrdinalIgnoreCase)
                && child.NodeType == XmlNodeType.Element
                && child.Attributes != null)
                {
                    foreach (XmlAttribute attrib in child.Attributes)
                    {
                        element.SetAttribute(FixName(attrib.Name), attrib.Value);
                    }

                    foreach (XmlNode childNode in child.ChildNodes)
                    {
                        XmlNode importedNode = element.OwnerDocument.ImportNode(childNode, true);
                        element.AppendChild(importedNode);
                    }
                    return true;
                }
            }
            return false;

        }

        // Cache bitmap encodes to avoid expensive CPU cycles when frequently re-encoding svg data
        static Dictionary<int, (int, int, string)> BitmapCache { get; } = new Dictionary<int, (int, int, string)>();

        /// <summary>
        /// Writes the shared attributes, an embedded PNG data URI when a bitmap is present, the
        /// width and height, and x and y only when non-zero. The encoded pixel size is the element
        /// size times EmbeddedImageScale, rounded, at least 1 and at most the bitmap's own size: a
        /// 40 by 30 element over a 200 by 200 bitmap encodes at 80 by 60, while over a 50 by 50
        /// bitmap it stays 50 by 50.
        /// </summary>
        static bool SerializeImage(XmlElement element, SvgImage sImage,
            SvgSerializerOptions options)
        {
            if (element == null)
            {
                return false;
            }
            SerializeISvgElement(sImage, element, options);
            if (sImage.Bitmap != null)
            {
                // resize if possible to 2x the size of the image element
                // we don't do this for each element as its expensive but
                // we should do it here. The increased size allows scaling up 
                // without pixelation.
                var realWidth = Math.Min(sImage.Bitmap.Width, Math.Max(1, (int)Math.Round((sImage.Width) * EmbeddedImageScale)));
                var realHeight = Math.Min(sImage.Bitmap.Height, Math.Max(1, (int)Math.Round((sImage.Height) * EmbeddedImageScale)));
                // BitmapCache holds one entry per image UniqueId: the size it was encoded at and
                // the base64 text. A miss or a changed size re-encodes and replaces the entry, so
                // serializing an unchanged image again skips the PNG encode.
                if (!BitmapCache.TryGetValue(sImage.UniqueId, out var result)
                || result.Item1 != realWidth
                || result.Item2 != realHeight)
                {
                    // add to cache
                    result = (realWidth, realHeight, EncodeImageBase64(sImage.Bitmap, realWidth, realHeight));
                    BitmapCache[sImage.UniqueId] = result;
                }
                var ImageContentType = "image/png";

                // The href holds a data URI made of data:image/png;base64, and the encoded bytes;
                // DeserializeImage splits on ;base64, to read it back into a bitmap.
                string dimageSvgString = $"data:{ImageContentType};base64,{result.Item3}";
                element.SetAttribute("href", dimageSvgString);
            }
            element.SetAttribute("width", sImage.Width.ToString(Culture));
            element.SetAttribute("height", sImage.Height.ToString(Culture));

            if (sImage.X != 0)
            {
                element.SetAttribute("x", sImage.X.ToString(Culture));
            }
            if (sImage.Y != 0)
            {
                element.SetAttribute("y", sImage.Y.ToString(Culture));
            }

            return true;
        }

        /// <summary>
        /// Encodes the bitmap as base64 PNG. Because SerializeImage never asks for more than the
        /// bitmap's size, the first branch applies only when both requested dimensions equal it;
        /// otherwise a high-quality resized copy is encoded and disposed. Both dimensions are set
        /// independently, so a 200 by 50 bitmap asked for at 80 by 50 is stretched to exactly that.
        /// </summary>
        static string EncodeImageBase64(Bitmap bitmap, int width, int height)
        {
            if (width >= bitmap.Width && height >= bitmap.Height)
            {
                return Convert.ToBase64String(bitmap.ToByteArray(ImageFormat.Png));
            }

            // downsample high res images
            using (var scaled = new Bitmap(bitmap, width, height, ImageInterpolation.High))
            {
                return Convert.ToBase64String(scaled.ToByteArray(ImageFormat.Png));
            }
        }
        /// <summary>
        /// Writes text attributes directly instead of through SerializeISvgElement, so stroke
        /// width, line cap, line join and stored unknown attributes are not written. Fill and dark
        /// fill are forced even when default, and the dark fill appears whatever IncludeDarkMode
        /// says. Each font family maps to a fixed list whose first name is the one GetFontFamily
        /// recognises on reading, and the text goes in as a single text node.
        /// </summary>
        static bool SerializeText(XmlElement element, SText sText, SvgSerializerOptions _)
        {
            if (element == null)
            {
                return false;
            }
            if (!string.IsNullOrEmpty(sText.Id))
            {
                element.SetAttribute("id", sText.Id);
            }

            SerializeFill(element, "fill", sText.Fill, true);
            SerializeFill(element, "stroke", ColorFill.None);
            SerializeFill(element, FILL_DARK_KEY, sText.FillDark, true);
            SerializeFill(element, STROKE_DARK_KEY, ColorFill.None);
            element.SetAttribute("x", sText.X.ToString(Culture));
            element.SetAttribute("y", sText.Y.ToString(Culture));
            element.SetAttribute("font-size", sText.FontSize.ToString(Culture));
            element.SetAttribute("font-family", sText.Family switch
            {
                SvgFontFamily.Monospace => "Courier, monospace",
                SvgFontFamily.Serif => "Georgia, serif",
                _ => "Arial, serif"
            });
            if (sText.Transforms != null && sText.Transforms.Count > 0)
            {
                element.SetAttribute("transform", string.Join(" ", sText.Transforms.Select(s => s.ToSvgString())));
            }
            var textNode = element.OwnerDocument.CreateTextNode(sText.Text);
            element.AppendChild(textNode);

            return true;
        }
        #endregion

        #region Deserializing

        /// <summary>
        /// Maps lower-case tag names to readers. Both rect and rectangle use the rectangle reader,
        /// polygon is read as a polyline, a nested svg is kept whole as an embedded document, and
        /// title yields an ignore marker so it is dropped. ElementDeserializers and
        /// TryDeserializeElement add entries to this same dictionary.
        /// </summary>
        static Dictionary<string, Func<XmlElement, SvgSerializerOptions, ISvgObject>> InternalElementDeserializers { get; } = new Dictionary<string, Func<XmlElement, SvgSerializerOptions, ISvgObject>>()
        {
            { "line" , DeserializeSLine},
            { "rect" , DeserializeSRectangle},
            { "rectangle" , DeserializeSRectangle},
            { "circle", DeserializeSCircle },
            { "ellipse", DeserializeSEllipse },
            { "polygon" , DeserializePolygon},
            { "polyline", DeserializePolyline },
            { "path" , DeserializePath},
            { "svg", DeserializeEmbeddedSvgDocument },
            { "image" , DeserializeImage},
            { "title", IgnoreElement },
        };

        /// <summary>
        /// Adds the feature-dependent readers to the shared static table and returns that same
        /// table, so entries added during one call remain for every later call whatever features it
        /// passes. Native readers for g, defs and both gradient kinds come with
        /// ForceNativeDeserialization, text with TextElement. Each is added only when its key is
        /// absent, so an existing entry under that name is kept.
        /// </summary>
        static Dictionary<string, Func<XmlElement, SvgSerializerOptions, ISvgObject>> ElementDeserializers(SvgEditorFeatures features)

        {
            var elements = InternalElementDeserializers;
            try
            {
                if (features.HasFlag(SvgEditorFeatures.ForceNativeDeserialization))
                {
                    if (!elements.ContainsKey("g"))
                    {
                        elements.Add("g", DeserializeGroup);
                    }

                    // Important to set the defs flag otherwise copied svgs will not work
                    // when re-serializing
                    if (!elements.ContainsKey("defs"))
                    {
                        elements.Add("defs", DeserializeDefs);
                    }

                    if (!elements.ContainsKey("lineargradient"))
                    {
                        elements.Add("lineargradient", DeserializeLinearGradient);
                    }
                    if (!elements.ContainsKey("radialgradient"))
                    {
                        elements.Add("radialgradient", DeserializeRadialGradient);
                    }
                }

                if (features.HasFlag(SvgEditorFeatures.TextElement) && !elements.ContainsKey("text"))
                {
                    elements.Add("text", DeserializeText);
                }

                return elements;
            }
            catch
            {
                return InternalElementDeserializers;
            }
        }


        /// <summary>
        /// Reads only element children of the root, skipping text, whitespace and comments, with
        /// the document itself as parent. Per-element results are not checked, so one failing
        /// element does not stop its siblings from being read.
        /// </summary>
        static void DeserializeElements(SvgDocument doc, XmlNodeList xmlNodes, SvgSerializerOptions options)
        {
            foreach (XmlElement child in xmlNodes.OfType<XmlElement>())
            {
                TryDeserializeElement(doc, doc, child, options);
            }
        }

        /// <summary>
        /// Success means the element was added, Fail that it could not be read, and Skip that it
        /// was left out on purpose: an empty name, an ignore marker or a group with no content.
        /// </summary>
        enum DeserialResult
        {
            Success,
            Fail,
            Skip,
        }

        /// <summary>
        /// Reads one element and, once added, its element children. The lower-cased tag picks the
        /// reader; an unrecognised tag first gets a generic reader registered in the shared table,
        /// so later elements with that tag reuse it. Objects without a positive UniqueId get a new
        /// one. An embedded svg is added without reading its children, since its markup is held as
        /// text, while nestable objects recurse with themselves as parent. Any exception returns
        /// Fail.
        /// </summary>
        static DeserialResult TryDeserializeElement(SvgDocument doc, ISvgNestable parent, XmlElement element, SvgSerializerOptions options)
        {
            try
            {
                var readerName = element.Name.ToLowerInvariant();
                if (string.IsNullOrEmpty(readerName))
                {
                    return DeserialResult.Skip;
                }


                // Add unknown elements
                var deserializers = ElementDeserializers(options.Features);
                if (!deserializers.ContainsKey(readerName))
                {
                    deserializers.Add(readerName, (xmlElem, o) => DeserializeUnknown(xmlElem, readerName, o));
                }
                if (!deserializers.TryGetValue(readerName, out Func<XmlElement, SvgSerializerOptions, ISvgObject> deserialize))
                {
                    return DeserialResult.Fail;
                }

                var svgElement = deserialize(element, options);
                if (svgElement is SIgnoreElement)
                {
                    return DeserialResult.Skip;
                }
                if (svgElement.UniqueId <= 0)
                {
                    svgElement.UniqueId = SvgElementIds.NewId();
                }

                // DeserializeGroup already ignores groups with no child nodes at all; this test
                // also drops groups whose only children are whitespace, before anything is added
                // to the document.
                if (svgElement is SGroup && !HasChildren(element))
                {
                    return DeserialResult.Skip;
                }
                doc.AddElement(parent, svgElement);

                if (svgElement is SvgDocument)
                {
                    return DeserialResult.Success;
                }

                if (HasChildren(element)
                && svgElement is ISvgNestable nestable)
                {
                    foreach (XmlElement child in element.ChildNodes.OfType<XmlElement>())
                    {
                        TryDeserializeElement(doc, nestable, child, options);
                    }
                }
                return svgElement != null ? DeserialResult.Success : DeserialResult.Fail;
            }
            catch
            {
                return DeserialResult.Fail;
            }
        }


        /// <summary>
        /// True when any child node is not whitespace; comments and text count as content, and the
        /// loop returns at the first such node.
        /// </summary>
        static bool HasChildren(XmlNode node)
        {

            if (!node.HasChildNodes)
            {
                return false;
            }
            foreach (var child in node.ChildNodes)
            {
                if (child is XmlWhitespace || child is XmlSignificantWhitespace)
                {
                    continue;
                }
                else
                {
                    return true;// it has a child node.
                }
            }
            return false;
        }

        /// <summary>
        /// Parses with NumberStyles.Number, which accepts signs, a decimal point and thousands
        /// separators but no exponent or unit suffix, so values such as 10px or 1e3 read as 0.
        /// </summary>
        static double ReadContentAsDouble(this XmlAttribute attribute)
        {
            if (double.TryParse(attribute.Value, NumberStyles.Number, Culture, out double doubleValue))
            {
                return doubleValue;
            }
            return 0;
        }

        /// <summary>
        /// A null node reads as an empty string; text that NumericValue.TryParse rejects yields
        /// NumericValue.None rather than zero.
        /// </summary>
        static NumericValue ReadContentAsNumeric(this XmlNode attribute)
        {
            var value = attribute?.Value ?? string.Empty;
            if (NumericValue.TryParse(value, out NumericValue number))
            {
                return number;
            }
            return NumericValue.None;
        }

        /// <summary>
        /// Strips spaces before Color.TryParse and falls back to transparent for a missing node,
        /// empty text or a value that does not parse, so a stop without stop-color becomes
        /// transparent.
        /// </summary>
        static Eto.Drawing.Color ReadContentAsColour(this XmlNode attribute)
        {
            if (string.IsNullOrEmpty(attribute?.InnerText))
            {
                return Colors.Transparent;
            }
            if (Eto.Drawing.Color.TryParse(attribute?.InnerText?.Replace(" ", "") ?? string.Empty, out Eto.Drawing.Color colour))
            {
                return colour;
            }
            return Colors.Transparent;
        }

        /// <summary>
        /// Builds a new setter table on every call so each reader can add its own keys without
        /// affecting others. Keys match attribute names exactly, case included. Most setters act
        /// only on ISvgElement objects, fill-rule only on SPath, and return other objects
        /// untouched; the id setter applies to every object. Dark-mode keys exist only with
        /// IncludeDarkMode and transform only with the Transforms feature; without them those
        /// attributes fall through to UnknownAttributes and are written back unchanged.
        /// </summary>
        static Dictionary<string, Func<TSvg, XmlAttribute, TSvg>> ISvgAttributes<TSvg>(SvgSerializerOptions options) where TSvg : ISvgObject
        {
            var dict = new Dictionary<string, Func<TSvg, XmlAttribute, TSvg>>()
            {
                { "id", (e, a) => { e.Id = a.Value; return e; } },
                { "fill", (o, a) => { if (o is ISvgElement oe) { oe.Fill = DeserializeFill(a, oe.Fill, options); return (TSvg)oe; } return o; } },
                { "stroke", (o, a) => {  if (o is ISvgElement oe){ oe.Stroke = DeserializeFill(a, oe.Stroke, options); return (TSvg)oe; } return o; } },
                { "fill-opacity", (o, a) => {  if (o is ISvgElement oe){ oe.Fill = DeserializeOpacity(a, oe.Fill, options); return (TSvg)oe; } return o; } },
                { "stroke-opacity",(o, a) => {  if (o is ISvgElement oe){ oe.Stroke = DeserializeOpacity(a, oe.Stroke, options); return (TSvg)oe; } return o; } },
                { "stroke-width",(o, a) => {  if (o is ISvgElement oe){ oe.StrokeWidth = a.ReadContentAsNumeric(); return (TSvg)oe; } return o; } },
                { "fill-rule", (o, a) => {  if (o is SPath oe){ oe.FillRule = DeserializeFillMode(a, options); return (TSvg)(ISvgElement)oe; } return o; } },
                { "style",  (o, a) => DeserializeStyles(o, a, options) },

            };
            if (options.IncludeDarkMode)
            {
                dict.Add(FILL_DARK_KEY, (o, a) => { if (o is ISvgElement oe) { oe.FillDark = DeserializeFill(a, oe.FillDark, options); return (TSvg)oe; } return o; });
                dict.Add(STROKE_DARK_KEY, (o, a) => { if (o is ISvgElement oe) { oe.StrokeDark = DeserializeFill(a, oe.StrokeDark, options); return (TSvg)oe; } return o; });
            }
            // A value that is not a known enum name, compared case-insensitively, leaves the
            // element's current line cap as it was; the line join setter below works the same way.
            dict.Add("stroke-linecap", (o, a) =>
            {
                if (o is ISvgElement oe)
                {
                    if (Enum.TryParse(a.Value, true, out StrokeLineCap cap))
                    {
                        oe.StrokeLineCap = cap;
                    }
                    return (TSvg)oe;
                }
                return o;
            });
            dict.Add("stroke-linejoin", (o, a) =>
            {
                if (o is ISvgElement oe)
                {
                    if (Enum.TryParse(a.Value, true, out StrokeLineJoin cap))
                    {
                        oe.StrokeLineJoin = cap;
                    }
                    return (TSvg)oe;
                }
                return o;
            });
            if (options.Features.HasFlag(SvgEditorFeatures.Transforms))
            {
                dict.Add("transform", (o, a) => { if (o is ISvgElement oe) { oe.Transforms = DeserializeTransforms(a, options); return (TSvg)oe; } return o; });
            }
            return dict;
        }

        /// <summary>
        /// Applies an inline style such as fill:red;stroke-width:2 by turning each name:value pair
        /// into a throwaway attribute and passing it to the setter of that name from the same
        /// table. Pairs that do not split into exactly two parts, such as a value holding another
        /// colon, are ignored, as are names without a setter; neither is kept as an unknown
        /// attribute. Names are trimmed but values are not, and the style attribute itself is
        /// consumed rather than stored.
        /// </summary>
        public static TSvg DeserializeStyles<TSvg>(TSvg o, XmlAttribute a, SvgSerializerOptions options) where TSvg : ISvgObject
        {
            if (a == null)
            {
                return o;
            }

            // The XmlDocument serves only to create the attributes handed to the setters and is
            // never filled.
            var doc = new XmlDocument();

            // Serialize style string values into attributes
            var elements = ISvgAttributes<TSvg>(options);

            // prevent infinite recursion
            elements.Remove("styles");
            var values = a.Value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var value in values)
            {
                var split = value.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                if (split?.Length == 2)
                {

                    var name = split[0].Trim();

                    var styleValue = split[1];
                    if (elements.TryGetValue(name, out Func<TSvg, XmlAttribute, TSvg> e) && e != null)
                    {
                        // deserialize as an attribute here.
                        var newAttrib = doc.CreateAttribute(name);
                        newAttrib.Value = styleValue;
                        o = e(o, newAttrib);
                    }
                }
            }
            return o;
        }
        /// <summary>
        /// Runs the attributes in document order, passing each to the setter with the same name and
        /// carrying the returned object forward. An attribute with no setter is kept on an
        /// ISvgElement as an UnknownAttribute, the list being created on first use, and dropped for
        /// any other object. Order matters where setters interact, as fill and fill-opacity do.
        /// </summary>
        static TSvg DeserializeAttributes<TSvg>(
            XmlAttributeCollection attributes,
            TSvg svgObject,
            Dictionary<string, Func<TSvg, XmlAttribute, TSvg>> setters) where TSvg : ISvgObject
        {
            foreach (XmlAttribute attrib in attributes)
            {
                if (setters.TryGetValue(attrib.Name, out Func<TSvg, XmlAttribute, TSvg> e))
                {
                    svgObject = e(svgObject, attrib);
                }
                else if (svgObject is ISvgElement svgElement)
                {
                    // Unknown Attribute, pass it through the pipeline.
                    svgElement.UnknownAttributes ??= new List<UnknownAttribute>();
                    svgElement.UnknownAttributes.Add(new UnknownAttribute(attrib.Name, attrib.Value));
                }
            }
            return svgObject;
        }

        /// <summary>
        /// Sets the alpha of a colour fill to the parsed value, so 0.5 applied to red gives red at
        /// half opacity. Fills that are not ColorFill, such as gradient references, and values that
        /// do not parse leave the fill unchanged.
        /// </summary>
        static ISFill DeserializeOpacity(XmlAttribute attribute,
            ISFill fill,
            SvgSerializerOptions _)
        {
            if (fill is not ColorFill colourFill)
            {
                return fill;
            }

            if (NumericValue.TryParse(attribute.Value, out var value))
            {
                var colour = colourFill.Color;
                colour.A = (float)value.Value;
                return new ColorFill(colour);
            }
            return fill;
        }


        /// <summary>
        /// Turns a paint value into a fill after removing spaces. Anything containing url(# becomes
        /// a GradientFill whose id is the text with url(# and the closing parenthesis removed, so
        /// url(#g1) gives g1. A parsable colour becomes a ColorFill, none becomes ColorFill.None,
        /// and anything else is kept as an UnknownFill holding the spaceless text.
        /// </summary>
        static ISFill DeserializeFill(XmlAttribute attribute,
            ISFill fill,
            SvgSerializerOptions _)
        {
            var valueString = attribute.Value.Replace(" ", "");
            if (valueString.Contains("url(#"))
            {
                var id = valueString.Replace("url(#", string.Empty).Replace(")", string.Empty);
                return new GradientFill() { Id = id };
            }
            else if (Eto.Drawing.Color.TryParse(valueString, out Eto.Drawing.Color colour))
            {
                // When the current fill is a colour other than None whose alpha is not full, that
                // alpha is carried to the new colour, so an opacity already applied survives a
                // later fill value: a current colour at alpha 0.5 followed by fill blue gives blue
                // at alpha 0.5.
                if (fill is ColorFill current)
                {
                    if (current != ColorFill.None)
                    {
                        if (current.Color.A != 1)
                        {
                            // we're setting opacity by alpha, 
                            // retain the alpha and set it on the new colour.
                            colour.Ab = current.Color.Ab;
                            return new ColorFill(colour);
                        }
                    }
                }
                return new ColorFill(colour);
            }
            else if (valueString.ToLowerInvariant().Equals("none"))
            {
                return ColorFill.None;
            }
            else
            {
                return new UnknownFill(valueString);
            }
        }

        /// <summary>
        /// Adds one stop for each child named exactly stop, reading offset as a number and
        /// stop-color as a colour. An offset below 0 or above 100, such as 150, is skipped; a
        /// missing offset reads as NumericValue.None and goes through the same comparison.
        /// </summary>
        static ISvgGradient DeserializeGradientStops<TGradient>(
            Dictionary<string, Func<TGradient, XmlAttribute, TGradient>> setters,
            TGradient grad,
            XmlElement xmlElement,
            SvgSerializerOptions options) where TGradient : ISvgGradient
        {
            foreach (var child in xmlElement.ChildNodes.OfType<XmlNode>().Where(cn => cn.Name.Equals("stop")))
            {
                if (child?.Attributes != null)
                {
                    // em the stop values
                    var offset = child.Attributes.GetNamedItem("offset").ReadContentAsNumeric();
                    Eto.Drawing.Color stopColor = child.Attributes.GetNamedItem("stop-color").ReadContentAsColour();

                    if (offset < 0 || offset.Value > 100)
                    {
                        // corrupt values
                        continue;
                    }
                    var newStop = new SvgStop(offset, stopColor);
                    grad.AddStop(newStop);
                }
            }
            return grad;
        }

        /// <summary>
        /// Reads a gradient element: its attributes through the shared setters (a gradient keeps
        /// only its id), then its stop children.
        /// </summary>
        static ISvgObject DeserializeGradient<TGradient>(XmlElement xmlElement, SvgSerializerOptions options, Func<TGradient> create) where TGradient : ISvgGradient
        {
            var setters = ISvgAttributes<TGradient>(options);
            var grad = DeserializeAttributes(xmlElement.Attributes, create(), setters);
            return DeserializeGradientStops(setters, grad, xmlElement, options);
        }

        static ISvgObject DeserializeLinearGradient(XmlElement xmlElement, SvgSerializerOptions options)
        {
            return DeserializeGradient<LinearGradientFill>(xmlElement, options, () => default);
        }

        static ISvgObject DeserializeRadialGradient(XmlElement xmlElement, SvgSerializerOptions options)
        {
            return DeserializeGradient<RadialGradientFill>(xmlElement, options, () => default);

        }

        /// <summary>
        /// Parses fill-rule case-insensitively against the FillRule names; anything unrecognised
        /// falls back to NonZero.
        /// </summary>
        static FillRule DeserializeFillMode(XmlAttribute attribute, SvgSerializerOptions _)
        {
            if (Enum.TryParse<FillRule>(attribute.Value, true, out var fillRule))
            {
                return fillRule;
            }
            return FillRule.NonZero;
        }
        /// <summary>
        /// Finds each function call in the attribute with TransformPattern, lower-cases name and
        /// arguments and parses the four known kinds; any other name, such as skewx from skewX(30),
        /// is kept as an SvgUnknownTransform so it can be written back. For translate(10,20)
        /// rotate(45) the list holds a translate then a rotate; text outside the matches is
        /// ignored.
        /// </summary>
        static List<ISvgTransform> DeserializeTransforms(XmlAttribute attribute,
            SvgSerializerOptions _)
        {
            var transforms = new List<ISvgTransform>();
            var matches = Regex.Matches(attribute.Value, TransformPattern);
            for (int i = 0; i < matches.Count; i++)
            {
                var match = matches[i];
                var key = match.Groups["key"].Value.ToLower();
                var value = match.Groups["value"].Value.ToLower();
                ISvgTransform transform =
                key switch
                {
                    "translate" => SvgTranslate.Parse(value),
                    "scale" => SvgScale.Parse(value),
                    "rotate" => SvgRotate.Parse(value),
                    "matrix" => SvgMatrix.Parse(value),
                    _ => new SvgUnknownTransform(key, value),
                };
                transforms.Add(transform);
            }
            return transforms;
        }

        /// <summary>
        /// Each shape reader adds its geometry keys to a fresh common table and applies it to a new
        /// shape; here the values go through ReadContentAsNumeric and are cast to double.
        /// </summary>
        static ISvgElement DeserializeSCircle(XmlElement xmlElement, SvgSerializerOptions options)
        {
            var setters = ISvgAttributes<SCircle>(options);
            setters.Add("r", (e, a) => { e.Radius = (double)a.ReadContentAsNumeric(); return e; });
            setters.Add("cx", (e, a) => { e.CX = (double)a.ReadContentAsNumeric(); return e; });
            setters.Add("cy", (e, a) => { e.CY = (double)a.ReadContentAsNumeric(); return e; });

            return DeserializeAttributes(xmlElement.Attributes, new SCircle(), setters);
        }

        /// <summary>
        /// Rectangle fields take the NumericValue directly; rx and ry are optional and stay unset
        /// when absent, matching SerializeSRectangle, which omits radii that are not positive.
        /// </summary>
        static ISvgElement DeserializeSRectangle(XmlElement xmlElement, SvgSerializerOptions options)
        {

            var setters = ISvgAttributes<SRectangle>(options);
            setters.Add("width", (rect, a) => { rect.Width = a.ReadContentAsNumeric(); return rect; });
            setters.Add("height", (rect, a) => { rect.Height = a.ReadContentAsNumeric(); return rect; });
            setters.Add("x", (rect, a) => { rect.X = a.ReadContentAsNumeric(); return rect; });
            setters.Add("y", (rect, a) => { rect.Y = a.ReadContentAsNumeric(); return rect; });
            // Optional Attributes
            setters.Add("rx", (rect, a) => { rect.RX = a.ReadContentAsNumeric(); return rect; });
            setters.Add("ry", (rect, a) => { rect.RY = a.ReadContentAsNumeric(); return rect; });

            return DeserializeAttributes(xmlElement.Attributes, new SRectangle(), setters);
        }

        static ISvgElement DeserializeSLine(XmlElement xmlElement, SvgSerializerOptions options)
        {
            var setters = ISvgAttributes<SLine>(options);
            setters.Add("x1", (line, a) =>
            {
                line.X1 = (double)a.ReadContentAsNumeric();
                return line;
            });
            setters.Add("y1", (line, a) => { line.Y1 = (double)a.ReadContentAsNumeric(); return line; });
            setters.Add("x2", (line, a) => { line.X2 = (double)a.ReadContentAsNumeric(); return line; });
            setters.Add("y2", (line, a) => { line.Y2 = (double)a.ReadContentAsNumeric(); return line; });

            return DeserializeAttributes(xmlElement.Attributes, new SLine(), setters);
        }

        static ISvgElement DeserializeSEllipse(XmlElement xmlElement, SvgSerializerOptions options)
        {
            var setters = ISvgAttributes<SEllipse>(options);
            setters.Add("cx", (e, a) => { e.CX = (double)a.ReadContentAsNumeric(); return e; });
            setters.Add("cy", (e, a) => { e.CY = (double)a.ReadContentAsNumeric(); return e; });
            setters.Add("rx", (e, a) => { e.RX = (double)a.ReadContentAsNumeric(); return e; });
            setters.Add("ry", (e, a) => { e.RY = (double)a.ReadContentAsNumeric(); return e; });

            return DeserializeAttributes(xmlElement.Attributes, new SEllipse(), setters);
        }

        /// <summary>
        /// Keeps an element the editor cannot model: a new UnknownElement with the given name, run
        /// through the common setters, so attributes without a setter go to UnknownAttributes when
        /// the object is an ISvgElement.
        /// </summary>
        static ISvgObject DeserializeUnknown(XmlElement xmlElement, string name, SvgSerializerOptions options)
        {
            var unknown = new UnknownElement(name);
            return DeserializeAttributes(xmlElement.Attributes, unknown, ISvgAttributes<UnknownElement>(options));
        }
        /// <summary>
        /// Returns the marker that makes TryDeserializeElement skip the element and everything
        /// inside it.
        /// </summary>
        static ISvgObject IgnoreElement(XmlElement xmlElement, SvgSerializerOptions options)
        {
            return new SIgnoreElement();
        }

        /// <summary>
        /// Sizes and position are read as plain doubles, so values that do not parse become 0. Only
        /// an attribute named href is decoded here; xlink:href has no setter and is kept as an
        /// unknown attribute.
        /// </summary>
        static ISvgElement DeserializeImage(XmlElement xmlElement, SvgSerializerOptions options)
        {

            var setters = ISvgAttributes<SvgImage>(options);
            setters.Add("width", (e, a) => { e.Width = a.ReadContentAsDouble(); return e; });
            setters.Add("height", (e, a) => { e.Height = a.ReadContentAsDouble(); return e; });
            setters.Add("x", (e, a) => { e.X = a.ReadContentAsDouble(); return e; });
            setters.Add("y", (e, a) => { e.Y = a.ReadContentAsDouble(); return e; });
            setters.Add("href", (e, a) =>
            {
                try
                {
                    // Deserialize base64 string to stream of bytes.
                    // https://www.w3.org/TR/SVG11/struct.html#ImageElementHrefAttribute

                    // strip off any hrefs, get the actual base64 
                    var imageValueSplit = a?.Value?.Split(new string[] { ";base64," }, StringSplitOptions.RemoveEmptyEntries);
                    // The piece after the last ;base64, is decoded, so data:image/png;base64,AAAA
                    // gives AAAA. A value without that marker is tried whole; if it is not valid
                    // base64 or not an image, the catch keeps it as a raw attribute instead of a
                    // bitmap.
                    var base64String = imageValueSplit?.LastOrDefault() ?? string.Empty;
                    if (string.IsNullOrEmpty(base64String))
                    {
                        return e;
                    }

                    byte[] bytes = System.Convert.FromBase64String(base64String);
                    e.Bitmap = new Bitmap(new MemoryStream(bytes));
                    return e;
                }
                catch
                {
                    // Links that are not decodable bitmaps are kept as raw attributes.
                    if (e is ISvgElement se)
                    {
                        se.UnknownAttributes ??= new List<UnknownAttribute>();
                        se.UnknownAttributes.Add(new UnknownAttribute(a.Name, a.Value));
                    }
                    return e;
                }
            });
            return DeserializeAttributes(xmlElement.Attributes, new SvgImage(), setters);
        }

        /// <summary>
        /// Keeps a nested svg whole: the element is deep-imported into a fresh XmlDocument, saved
        /// to text, cut to start at &lt;svg, and its width and height are read to size a new
        /// SvgDocument. A missing width or height stays 0. On any failure a 48 by 48 document with
        /// empty source is returned, so the element still takes its place in the tree.
        /// </summary>
        static ISvgObject DeserializeEmbeddedSvgDocument(XmlElement element, SvgSerializerOptions options)
        {
            try
            {
                // Strip out everything in the svg tag as it's unrecognised content.
                // embedded svgs documents look like this. Note that the namespace (xmlns) 
                // attribute is important to maintain
                // <svg ...
                //   <rect ...
                //   <text ...
                // </svg>

                // Serialize the element to an xmlDocument
                using (StringWriter stringWriter = new StringWriter())
                {
                    using (var xmlWriter = XmlWriter.Create(stringWriter))
                    {
                        // Create an empty xmlDoc
                        XmlDocument tempDoc = new XmlDocument();

                        // Import the node into the empty Doc
                        var newNode = tempDoc.ImportNode(element, true);

                        // Add the new node to our empty doc.
                        tempDoc.AppendChild(newNode);

                        // Save to our writer
                        tempDoc.Save(stringWriter);
                        var safeSvgString = SaveStringAsSvgSafe(stringWriter.ToString());

                        // Get the size of the document
                        GetDocumentSizes(safeSvgString, out var _, out var width, out var height);

                        return new SvgDocument(safeSvgString, (double)width, (double)height);
                    }
                }
            }
            catch { }
            return new SvgDocument(string.Empty, 48, 48);
        }

        /// <summary>
        /// Splits on spaces, commas and semicolons and pairs the numbers, so 0,0 10,5 gives (0,0)
        /// and (10,5). An odd count such as 1,2 3, or any number that fails to parse, gives an
        /// empty list instead of a partial one.
        /// </summary>
        static List<SPoint> GetPoints(XmlAttribute xmlAttribute, SvgSerializerOptions _)
        {
            var pointsCollection = new List<SPoint>();
            try
            {
                string[] values = xmlAttribute.Value.Split(new string[] { " ", ",", ";" }, StringSplitOptions.RemoveEmptyEntries);

                if (values.Length % 2 != 0)
                {
                    return pointsCollection;
                }
                var points = new List<SPoint>(values.Length);

                for (var i = 0; i < values.Length; i += 2)
                {
                    // The even-count test above is what guarantees that values[i + 1] exists for
                    // every index the loop visits.
                    if (i < values.Length)
                    {
                        var x = double.Parse(values[i], NumberStyles.Number, Culture);
                        var y = double.Parse(values[i + 1], NumberStyles.Number, Culture);
                        points.Add(new SPoint(x, y));
                    }
                }
                return points;
            }
            catch { }

            return pointsCollection;
        }

        /// <summary>
        /// One parser instance per path command, keyed by its Key. GetCommands looks letters up in
        /// upper case, so a lower-case letter reaches the entry for its upper-case form, and the
        /// parser receives the whole segment with its original letter.
        /// </summary>
        static Dictionary<string, IPathCommand> Commands { get; } = new Dictionary<string, IPathCommand>()
        {
            // Move
            { new MoveTo().Key ,new MoveTo() },
            // Line
            { new LineTo().Key, new LineTo() },
            { new HorizontalLineTo().Key, new HorizontalLineTo() },
            { new VerticalLineTo().Key, new VerticalLineTo() },
            { new ClosePath().Key, new ClosePath() },
            // Curve
            { new CubicBezierCurve().Key,new CubicBezierCurve() },
            { new SmoothCubicBezierCurve().Key,new SmoothCubicBezierCurve() },
            { new QuadraticBezierCurve().Key,new QuadraticBezierCurve() },
            { new SmoothQuadraticBezierCurve().Key,new SmoothQuadraticBezierCurve() },
            { new Arc().Key, new Arc() },
        };

        /// <summary>
        /// Splits path data before every letter, so M0,0 L10,0 Z gives M0,0, L10,0 and Z; any empty
        /// piece, such as one before the first letter, is skipped. Each segment's first letter
        /// selects the parser; segments with no letter, an unknown letter or a failed parse become
        /// an UnknownCommand holding the raw text. A parser may yield several commands for one
        /// segment.
        /// </summary>
        internal static List<IPathCommand> GetCommands(string pathData, SvgSerializerOptions options)
        {
            var newCommands = new List<IPathCommand>();

            // group command separately.
            // i.e "M0,0 L0,0 L0,0 Z" becomes ["M0,0 " , "L0,0", "L0,0" , "Z"]

            var pathCommands = Regex.Split(pathData, "(?=[a-zA-Z])");
            foreach (var matchedInstruction in pathCommands)
            {
                if (string.IsNullOrEmpty(matchedInstruction))
                {
                    // skip empty values
                    continue;
                }

                // We need to first isolate the command character
                Match instructionRegex = Regex.Match(matchedInstruction, @"[a-zA-Z]");
                if (!instructionRegex.Success || instructionRegex.Captures.Count <= 0)
                {
                    // no match. Add unknown command and continue.
                    newCommands.Add(new UnknownCommand(matchedInstruction));
                    continue;
                }
                var instruction = instructionRegex.Captures[0];
                if (!Commands.TryGetValue(instruction.Value.ToUpperInvariant(), out var pathCommand))
                {
                    // The command was not found. 
                    newCommands.Add(new UnknownCommand(matchedInstruction));
                    continue;
                }

                if (!pathCommand.TryParse(matchedInstruction, out var parsedCommands))
                {
                    newCommands.Add(new UnknownCommand(matchedInstruction));
                    continue;
                }
                newCommands.AddRange(parsedCommands);
            }
            return newCommands;
        }

        /// <summary>
        /// If any segment of d could not be parsed, the whole element is re-read as an unknown
        /// element named like a path, so the editor does not treat a partly understood path as an
        /// editable shape.
        /// </summary>
        static ISvgObject DeserializePath(XmlElement xmlElement, SvgSerializerOptions options)
        {
            var setters = ISvgAttributes<SPath>(options);
            setters.Add("d", (e, a) =>
            {
                e.Commands = GetCommands(a.Value, options);
                return e;
            });
            setters.Add(CONTROL_POINTS_KEY, (e, a) =>
            {
                e.ControlPoints = GetPoints(a, options);
                return e;
            });
            var path = DeserializeAttributes(xmlElement.Attributes, new SPath(), setters);
            if (path.Commands.Any(a => a is UnknownCommand))
            {
                return DeserializeUnknown(xmlElement, new SPath().Name, options);
            }
            return path;
        }

        static ISvgElement DeserializePolygon(XmlElement xmlElement, SvgSerializerOptions options)
        {
            // Polygon is just a polyline with fill, so we can reuse the polyline deserialization.
            return DeserializePolyline(xmlElement, options);
        }

        static ISvgElement DeserializePolyline(XmlElement xmlElement, SvgSerializerOptions options)
        {
            var setters = ISvgAttributes<SPolyline>(options);
            setters.Add("points", (e, a) =>
            {
                e.Points = GetPoints(a, options);
                return e;
            });
            return DeserializeAttributes(xmlElement.Attributes, new SPolyline(), setters);
        }

        /// <summary>
        /// A g with no child nodes at all becomes the ignore marker; otherwise only its attributes
        /// are read here, and TryDeserializeElement reads its members with the group as their
        /// parent.
        /// </summary>
        static ISvgObject DeserializeGroup(XmlElement xmlElement, SvgSerializerOptions options)
        {
            if (!xmlElement.HasChildNodes)
            {
                return new SIgnoreElement();
            }
            var setters = ISvgAttributes<SGroup>(options);
            return DeserializeAttributes(xmlElement.Attributes, new SGroup(), setters);
        }

        /// <summary>
        /// Only the first child's value becomes the text:
        /// &lt;text&gt;Hi&lt;tspan&gt;..&lt;/tspan&gt;&lt;/text&gt; gives Hi, and a first child
        /// that is an element gives an empty string, since an element's Value is null.
        /// </summary>
        static ISvgElement DeserializeText(XmlElement xmlElement, SvgSerializerOptions options)
        {
            var setters = ISvgAttributes<SText>(options);
            setters.Add("x", (e, a) => { e.X = a.ReadContentAsDouble(); return e; });
            setters.Add("y", (e, a) => { e.Y = a.ReadContentAsDouble(); return e; });
            setters.Add("font-family", (e, a) => { e.Family = GetFontFamily(a.Value); return e; });
            setters.Add("font-size", (e, a) => { e.FontSize = a.ReadContentAsNumeric(); return e; });

            var svgElement = DeserializeAttributes(xmlElement.Attributes, new SText(), setters);
            if (xmlElement.HasChildNodes)
            {
                svgElement.Text = xmlElement?.FirstChild?.Value ?? string.Empty;
            }
            return svgElement;
        }

        static ISvgObject DeserializeDefs(XmlElement xmlElement, SvgSerializerOptions options)
        {
            // Pass over options
            var setters = ISvgAttributes<SDefs>(options);
            return DeserializeAttributes(xmlElement.Attributes, new SDefs(), setters);
        }

        /// <summary>
        /// Checks the comma-separated names in order, lower-cased, and returns on the first that
        /// contains courier, georgia or arial, so Courier New, monospace gives Monospace. With no
        /// match the result is SansSerif.
        /// </summary>
        static SvgFontFamily GetFontFamily(string styleString)
        {
            var families = styleString.ToLowerInvariant().Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var family in families)
            {
                if (family.Contains("courier"))
                {
                    return SvgFontFamily.Monospace;
                }
                else if (family.Contains("georgia"))
                {
                    return SvgFontFamily.Serif;
                }
                else if (family.Contains("arial"))
                {
                    return SvgFontFamily.SansSerif;
                }
            }
            return SvgFontFamily.SansSerif;
        }

        #endregion
    }
}
