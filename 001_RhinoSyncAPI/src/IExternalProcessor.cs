using Rhino;
using Rhino.FileIO;
using System.Collections.Generic;

namespace Rhino.Sync.API
{
    /// <summary>
    /// The class use to react and process custom objects.
    /// </summary>
    public interface IExternalProcessor
    {
        /// <summary>
        /// Receives the identifiers whose data should be rebuilt inside the open document.
        /// </summary>
        void Restore(RhinoDoc doc, IEnumerable<IIdentifier> ids);
        /// <summary>
        /// Receives the downloaded file alongside the document, so data can be read from one and
        /// applied to the other.
        /// </summary>
        void Download(File3dm file, RhinoDoc doc, IEnumerable<IIdentifier> ids);
    }
}
