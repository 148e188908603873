/*
 * Fills an enum drop-down with one entry per clipping arrowhead type from
 * Names.ClippingArrowTypeNames. Each entry can be vetoed through OnAddValue, gets a display name,
 * an integer string key and, except for None, an icon. The list is built once in the constructor
 * and used as the data store.
 */
using System.Collections.Generic;
using System.Globalization;
using Rhino.DocObjects;
using Rhino.UI.Annotations;
using Eto.Forms;
using Eto.Drawing;
using System;
using Rhino.Runtime;

namespace Rhino.UI.Controls
{
  internal class AnnotationClippingArrowheadControl : EnumDropDown<DimensionStyle.ClippingArrowType>
  {
    public AnnotationClippingArrowheadControl()
    {
      DataStore = CreateArrowTypeDataStore();
    }

    private IEnumerable<object> CreateArrowTypeDataStore()
    {
      var result = new ListItemCollection();

      foreach (var pair in Names.ClippingArrowTypeNames)
      {
        // The type is offered with ShouldAdd set to true, and it is left out only if a handler
        // clears that flag.
        var e = new AddValueEventArgs<DimensionStyle.ClippingArrowType>(pair.Key, true);
        OnAddValue(e);
        if (!e.ShouldAdd)
        {
          continue;
        }

        // GetText wins over the default name whenever it yields non-null text. The key is the
        // integer enum value formatted with the invariant culture.
        var item = new ImageListItem
        {
          Text = GetText?.Invoke(pair.Key) ?? pair.Value,
          Key = Convert.ToString(Convert.ToInt32(pair.Key, CultureInfo.InvariantCulture),
            CultureInfo.InvariantCulture)
        };
        // None has no picture. Other types use a resource path with a clipping prefix and the
        // lower-cased enum name.
        if (pair.Key != DimensionStyle.ClippingArrowType.None)
        {
          item.Image = Eto.Drawing.Icon.FromResource("Rhino.UI.Resources.annotation_arrow_clipping_" + Convert.ToString(pair.Key).ToLower() + ".png");
        }
        result.Add(item);
      }
      return result;
    }
  }
}
