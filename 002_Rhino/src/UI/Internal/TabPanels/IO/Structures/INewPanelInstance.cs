using System;

namespace Rhino.UI.Internal.TabPanels.IO.Structures;

/// <summary>
/// One created panel, managed or unmanaged, as the panel cache keeps it per document or per
/// container; disposing it releases the panel.
/// </summary>
interface INewPanelInstance : IDisposable
{
}
