/*
 * Reads one dock site element of a window layout file: first its location and auto-hide
 * attributes, then each band in order into Bands. A band is dropped whole when any of its dock bar
 * ids was already seen in this site, so the kept bands never share a dock bar.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Xml;
using Rhino.UI.Internal.RuiIo;

namespace Rhino.UI.Internal.TabPanels
{
  internal class WindowLayoutFileDockSite
  {
    #region Public Methods

    /// <summary>
    /// Stops at the next element at or above the starting depth and leaves the reader on it,
    /// returning whether the location is docked; reaching end of input returns true.
    /// </summary>
    public bool Read(XmlReader reader)
    {
      var depth = reader.Depth;

      while (reader.MoveToNextAttribute())
      {
        switch (reader.Name)
        {
          case "location":
            DockLocation = reader.ValueToEnum(DockLocation);
            break;
          case "auto_hide":
            Hidden = reader.ValueToBool(Hidden);
            break;
          default:
            break;
        }
      }

      reader.Read();

      var readDockBarIds = new List<Guid>();
      while (true)
      {
        if (reader.NodeType == XmlNodeType.Element)
        {
          if (reader.Depth <= depth)
            return DockLocation != ControlBarDockLocation.Floating;

          if (reader.Name == "band")
          {
            var band = new WindowLayoutFileDockSiteBand();
            band.Read(reader);
            // Ids ahead of a duplicate are still recorded. For bands [a, b], then [c, a], then
            // [c], the second band is dropped at a, but c was already recorded, so the third band
            // is dropped too.
            var unique = true;
            foreach (var item in band.Items)
            {
              if (readDockBarIds.Contains(item.Item1))
              {
                unique = false;
                break;
              }
              readDockBarIds.Add(item.Item1);
            }
            if (unique)
              Bands.Enqueue(band);
          }
          else
          {
            reader.Read();
          }
        }
        else
        {
          reader.Read();
        }

        if (reader.EOF)
          break;
      }

      return true;
    }

    #endregion

    #region Public Properties

    public ConcurrentQueue<WindowLayoutFileDockSiteBand> Bands { get; } = new ConcurrentQueue<WindowLayoutFileDockSiteBand>();

    public bool Hidden { get; set; }

    #endregion

    #region Internal Properties

    public ControlBarDockLocation DockLocation { get; set; } = ControlBarDockLocation.Floating;

    #endregion
  }
}
