/*
 * Captures a document, an XML writer, a name, a tab panel collection and an export-all flag in
 * get-only properties set once by the constructor; the document and name are public, the rest
 * private.
 */
using System.Security.Principal;
using System.Xml;

namespace Rhino.UI.Internal.TabPanels
{
    class WindowLayoutSerializer
    {
        public RhinoDoc Doc { get; }
        XmlWriter Writer { get; }
        public string Name { get; }
        TabPanelCollection CollectionToExport { get; }
        bool ExportAll { get; }
        public WindowLayoutSerializer(RhinoDoc doc, XmlWriter writer, string name, TabPanelCollection collectionToExport, bool exportAll)
        {
            this.Doc = doc;
            this.Writer = writer;
            this.Name = name;
            this.CollectionToExport = collectionToExport;
            this.ExportAll = exportAll;
        }


    }
}
