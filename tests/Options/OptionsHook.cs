using System;
using System.Linq;
using System.Reflection;
using Rhino.UI;
using Rhino.UI.Internal.OptionsPages;

namespace Rhino.Tests.Options
{
  /// <summary>
  /// The options pages as the host gets them: it hands the library's options hook a page collection
  /// (document properties when isDocPropPage is above 0) and shows the pages added to it.
  /// </summary>
  static class OptionsHook
  {
    static long s_collection = 5000;

    public static OptionsPageHost Page(RhinoDoc doc, int isDocPropPage, string englishTitle) => Page<OptionsPageHost>(doc, isDocPropPage, englishTitle);

    public static T Page<T>(RhinoDoc doc, int isDocPropPage, string englishTitle) where T : OptionsDialogPage
    {
      var hook = typeof(OptionsPageHost).Assembly.GetType("Rhino.UI.Runtime.RhinoUiSystemPages", true)
        .GetMethod("AddSystemOptionsPages", BindingFlags.NonPublic | BindingFlags.Static);
      var collection = new IntPtr(++s_collection);
      hook.Invoke(null, new object[] { collection, isDocPropPage, doc.RuntimeSerialNumber });
      return RhinoPageHooks.PagesInCollection(collection).OfType<T>().Single(p => p.EnglishPageTitle == englishTitle);
    }
  }
}
