/*
 * Legacy toolbar element with an Id, a modified flag, and source and source file Ids.
 */
using System;

namespace Rhino.UI.Internal.TabPanels.IO.Legacy;

interface ILegacyToolbarElement : IGuid
{
  bool Modified { get; internal set; }
  Guid SourceGuid { get; internal set; }
  Guid SourceFileGuid { get; internal set; }
}
