/*
 * Holds one linetype's display data for a bound list: name, current and original pattern, index
 * and a model-distance flag, keyed by a fixed identifier.
 */
using System;
using Eto.Forms;
using Eto.Drawing;

namespace Rhino.UI.Controls
{
  public class LineTypeItem : ViewModel
  {
    Guid _linetypeId;
    public LineTypeItem(Guid linetypeId)
    {
      _linetypeId = linetypeId;
    }

    public string Name { get; set; }

    public string Pattern { get; set; }

    public string OriginalPattern { get; set; }

    public Guid LineTypeId => _linetypeId;

    public int LinetypeIndex { get; set; }

    public bool AlwaysModelDistances { get; set; }
  }
}
