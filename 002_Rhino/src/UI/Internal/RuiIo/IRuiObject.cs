using System;

namespace Rhino.UI.Internal.RuiIo
{
  interface IRuiObject : IRuiSimpleObject
  {
    /// <summary>
    /// File Id of imported .rui file
    /// </summary>
    Guid ImportedFromFileId { get; set; }
    /// <summary>
    /// Item Id of imported .rui object
    /// </summary>
    Guid ImportedFromItemId { get; set; }
    /// <summary>
    /// Name and tooltip of this object
    /// </summary>
    RuiText Text { get; }
  }
}
