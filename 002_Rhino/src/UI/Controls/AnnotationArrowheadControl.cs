/*
 * Fills an enum drop-down with one entry per arrowhead type listed in Names.ArrowTypeNames, each
 * with a label and, for most types, an icon. The constructor builds the whole item list once and
 * assigns it as the data store. Before an entry is created, OnAddValue gets a chance to drop that
 * type.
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
  internal class AnnotationArrowheadControl : EnumDropDown<DimensionStyle.ArrowType>
  {
    public AnnotationArrowheadControl()
    {
      DataStore = CreateArrowTypeDataStore();
    }

    private IEnumerable<object> CreateArrowTypeDataStore()
    {
      var result = new ListItemCollection();

      foreach (var pair in Names.ArrowTypeNames)
      {
        // ShouldAdd starts as true, so a type is skipped only when an OnAddValue handler clears
        // it.
        var e = new AddValueEventArgs<DimensionStyle.ArrowType>(pair.Key, true);
        OnAddValue(e);
        if (!e.ShouldAdd)
        {
          continue;
        }

        // A GetText delegate, when set and returning non-null, overrides the built-in name. The
        // key is the enum's integer value as an invariant-culture string, so a value of 3 gets the
        // key "3" regardless of locale.
        var item = new ImageListItem
        {
          Text = GetText?.Invoke(pair.Key) ?? pair.Value,
          Key = Convert.ToString(Convert.ToInt32(pair.Key, CultureInfo.InvariantCulture),
            CultureInfo.InvariantCulture)
        };
        // UserBlock and None get no icon; every other type loads an embedded PNG named from its
        // lower-cased enum name.
        if (pair.Key != DimensionStyle.ArrowType.UserBlock && pair.Key != DimensionStyle.ArrowType.None)
        {
          item.Image = Eto.Drawing.Icon.FromResource("Rhino.UI.Resources.annotation_arrow_" + Convert.ToString(pair.Key).ToLower() + ".png");
        }
        result.Add(item);
      }
      return result;
    }
  }
}
