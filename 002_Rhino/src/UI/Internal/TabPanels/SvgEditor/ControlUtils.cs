/*
 * Extension helpers that read and write typed entries in an Eto widget's Properties store,
 * returning false instead of throwing when the widget or its store is null.
 */
using Eto;
using Eto.Forms;


namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  internal static class ControlUtils
  {
    public static bool TryGetProperty<TValue>(this Widget widget, string key, out TValue value)
    {
      value = default;
      if (widget?.Properties == null)
        return false;

      if (!widget.Properties.TryGetValue(key, out var val))
        return false;

      // A stored null or an entry of another type fails this test and leaves value at its default.
      if (!(val is TValue v))
        return false;

      value = v;
      return value != null;
    }
    public static bool TrySetProperty<TValue>(this Widget widget, string key, TValue value)
    {
      if (widget?.Properties == null)
        return false;

      // Uses the indexer, so an existing key is overwritten.
      widget.Properties[key] = value;
      return true;
    }
  }
}
