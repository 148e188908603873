/*
 * Reads legacy Rhino XML files into typed file objects and records problems in a shared result
 * instead of throwing. Each TryDeserialize entry point resets the result. It loads the XML with
 * comments and DTDs ignored, then passes the document to the abstract overload that a derived
 * serializer implements. Any load exception becomes a logged message and a failed return.
 * DeserializeWithInstructions routes each attribute and child element by name through handler
 * tables, and any name without a handler is logged as unknown.
 */
using System.Xml;
using static Rhino.Toolbars.IO.Legacy.XmlUtils;

namespace Rhino.Toolbars.IO.Legacy;

internal abstract class RhinoXmlFileSerializer
{
    public string FilePath { get; protected set; } = string.Empty;
    /// <summary>
    /// A missing result counts as failed, so a null Result reads as having errors.
    /// </summary>
    public bool HasErrors => Result?.HasErrors ?? true;
    public IReadOnlyCollection<string> Errors => Result?.Errors ?? Array.Empty<string>();

    protected LegacySerializerResult Result { get; set; } = new LegacySerializerResult();

    protected void Log(string message)
    {
        // Recreates the result if a derived class has set it to null, so logging needs no prior
        // reset.
        Result ??= new LegacySerializerResult();
        Result.Log(message);
    }

    protected void LogUnknown(XmlNode xmlNode)
    {
        Log($"{GetType().Name} : Element {xmlNode.Name} is Unknown");
    }
}

internal abstract class LegacyRhinoXmlFileSerializer<TFile> : RhinoXmlFileSerializer where TFile : LegacyRhinoXmlFile, new()
{
    public LegacySerializerResult TryDeserialize(string filePath, out TFile file)
    {
        // Each call starts a fresh result, so errors from an earlier file do not carry over into
        // this one.
        Result = new LegacySerializerResult();
        FilePath = filePath;
        try
        {
            var readerSettings = new XmlReaderSettings { IgnoreComments = true, DtdProcessing = DtdProcessing.Ignore };
            var doc = new XmlDocument();
            using (var reader = XmlReader.Create(filePath, readerSettings))
            {
                doc.Load(reader);
            }
            return TryDeserialize(filePath, doc, out file);
        }
        catch(Exception e)
        {
            Log(e.Message);
        }
        // Reached only when loading or the overload threw; callers still get a non-null empty file
        // alongside the failure.
        file = new TFile();
        return false;
    }

    public LegacySerializerResult TryDeserialize(Stream stream, out TFile file)
    {
        Result = new LegacySerializerResult();
        try
        {
            var readerSettings = new XmlReaderSettings { IgnoreComments = true, DtdProcessing = DtdProcessing.Ignore };
            var doc = new XmlDocument();
            using (var reader = XmlReader.Create(stream, readerSettings))
            {
                doc.Load(reader);
            }
            return TryDeserialize(string.Empty, doc, out file);
        }
        catch(Exception e)
        {
            Log(e.Message);
        }
        file = new TFile();
        return false;
    }

    public abstract LegacySerializerResult TryDeserialize(string filePath, XmlDocument doc, out TFile file);
    public abstract LegacySerializerResult TrySerialize(TFile file, out XmlDocument doc);
    public abstract LegacySerializerResult TryResolveReferences(TFile file);

    protected void DeserializeWithInstructions(XmlNode node, Dictionary<string, Action<XmlAttribute>>? attribs = null, 
        Dictionary<string, Action<XmlNode>>? properties = null, params string[] ordered)
    {
        // Attributes are handled before child elements; a name with no handler, or a null table,
        // is logged as unknown and otherwise skipped.
        foreach(var att in Attribs(node).InOrder(ordered))
        {
            if (attribs != null && attribs.TryGetValue(att.Name, out var a))
            {
                a(att);
                continue;
            }
            LogUnknown(att);
        }
        foreach(var sub in Nodes(node).InOrder(ordered))
        {
            if (properties != null && properties.TryGetValue(sub.Name, out var p))
            {
                p(sub);
                continue;
            }
            LogUnknown(sub);
        }
    }
}
