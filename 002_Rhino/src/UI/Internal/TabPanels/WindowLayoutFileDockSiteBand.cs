/*
 * Reads one band of a dock site: its size attribute and its dock_bar children, each kept in order
 * as a pair of dock bar id and size.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Rhino.UI.Internal.RuiIo;

namespace Rhino.UI.Internal.TabPanels
{
  internal class WindowLayoutFileDockSiteBand
  {
    #region Public Methods

    /// <summary>
    /// Returns true, either at the next element at or above the starting depth, where the reader is
    /// left, or at end of input.
    /// </summary>
    public bool Read(XmlReader reader)
    {
      var depth = reader.Depth;

      while (reader.MoveToNextAttribute())
      {
        if (reader.Name == "size")
          Size = reader.ValueToInt(Size);
      }

      reader.Read();

      while (true)
      {
        if (reader.NodeType == XmlNodeType.Element)
        {
          if (reader.Depth <= depth)
            return true;

          if (reader.Name == "dock_bar")
          {
            var id = Guid.Empty;
            // A dock bar without a size attribute keeps the unset placement value.
            float size = TabPanelDockBarPlacement.UnsetPointF.X;
            
            while (reader.MoveToNextAttribute())
            {
              switch (reader.Name)
              {
                case "size":
                  size = reader.ValueToFloat(size);
                  break;
                case "guid":
                  // The read id goes through WindowLayoutFile.ReplaceDockBar, so the stored id may
                  // differ from the one in the file.
                  id = WindowLayoutFile.ReplaceDockBar(reader.ValueToGuid());
                  break;
                default:
                  break;
              }
            }

            // Dock bars whose id comes out empty are left out of Items.
            if (!id.IsEmpty())
              Items.Add(new Tuple<Guid, float>(id, size));

            reader.Read();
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

    public List<Tuple<Guid, float>> Items { get; } = new List<Tuple<Guid, float>>();

    public int Size { get; set; } = TabPanelDockBarPlacement.UnsetPoint.X;

    #endregion
  }
}
