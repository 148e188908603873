/*
 * Reads one dock site element from a layout XML stream: its location and auto-hide attributes,
 * then each band child through PlacementFileDockSiteBand.Read, queuing bands in file order.
 */
using System;
using System.Collections.Concurrent;
using static Rhino.UI.Internal.RuiIo.XmlReaderExtension;
using System.Xml;

namespace Rhino.UI.Internal.TabPanels
{
  class PlacementFileDockSite
  {
    public ControlBarDockLocation DockLocation { get; set; } = ControlBarDockLocation.Floating;
    public bool Hidden { get; set; }
    public ConcurrentQueue<PlacementFileDockSiteBand> Bands { get; } = new ConcurrentQueue<PlacementFileDockSiteBand>();

    public bool Read(XmlReader reader)
    {
      // Reading stops at the next element at or above this depth, which ends this site.
      int initialdepth = reader.Depth;
      while(reader.MoveToNextAttribute())
      {
        switch(reader.Name)
        {
          case keys.location:
            DockLocation = reader.ValueToEnum(DockLocation);
            break;
          case keys.auto_hide:
            Hidden = reader.ValueToBool(Hidden);
            break;
          default:
            reader.Read();
            break;
        }
      }
      reader.Read();
      var existingIds = new System.Collections.Generic.List<Guid>();
      do
      {
        if(reader.NodeType == XmlNodeType.Element)
        {
          // Stopping at a sibling returns whether the site is docked, so a floating site reports
          // false; reaching the end of the stream returns true.
          if(reader.Depth <= initialdepth)
            return DockLocation != ControlBarDockLocation.Floating;

          if(reader.Name == keys.band)
          {
            var band = new PlacementFileDockSiteBand();
            band.Read(reader);

            // A band is dropped whole when any of its dock bar ids already appeared in an earlier
            // band, so kept bands share no id.
            bool addok = true;
            foreach(var bitem in band.Items)
            {
              if(existingIds.Contains(bitem.Item1))
              {
                addok = false;
                break;
              }
              existingIds.Add(bitem.Item1);
            }
            if(addok)
              Bands.Enqueue(band);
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
