/*
 * Reads one band of a dock site: its size attribute and a queue of dock bar ids paired with float
 * sizes, in file order.
 */
using System;
using System.Collections.Concurrent;
using static Rhino.UI.Internal.RuiIo.XmlReaderExtension;
using System.Xml;

namespace Rhino.UI.Internal.TabPanels
{
  class PlacementFileDockSiteBand
  {
    /// <summary>
    /// An unset size starts from the X coordinate of the unset point.
    /// </summary>
    public int Size { get; set; } = TabPanelDockBarPlacement.UnsetPoint.X;
    public ConcurrentQueue<Tuple<Guid, float>> Items { get; } = new ConcurrentQueue<Tuple<Guid, float>>();
    public bool Read(XmlReader reader)
    {
      int initialdepth = reader.Depth;
      while(reader.MoveToNextAttribute())
      {
        if(reader.Name == keys.size)
          Size = reader.ValueToInt(Size);
        else
          reader.Read();
      }

      reader.Read();
      do
      {
        if(reader.NodeType == XmlNodeType.Element)
        {
          // An element at or above the band's depth belongs to the parent, so the band ends here.
          if(reader.Depth <= initialdepth)
            return true;

          // Each dock bar id passes through PlacementFile.ReplaceDockBar, and entries whose
          // resulting id is empty are dropped. A missing size keeps the unset float X.
          if(reader.Name == keys.dock_bar)
          {
            var id = Guid.Empty;
            var ptf = TabPanelDockBarPlacement.UnsetPointF.X;
            while(reader.MoveToNextAttribute())
            {
              switch(reader.Name)
              {
                case keys.size:
                  ptf = reader.ValueToFloat(ptf);
                  break;
                case keys.guid:
                  id = PlacementFile.ReplaceDockBar(reader.ValueToGuid());
                  break;
                default:
                  reader.Read();
                  break;
              }
            }
            if(!id.IsEmpty())
              Items.Enqueue(new Tuple<Guid, float>(id, ptf));

            reader.Read();
          }
          else
            reader.Read();
        }
        else
          reader.Read();
      } while(!reader.EOF);

      return true;
    }
  }
}
