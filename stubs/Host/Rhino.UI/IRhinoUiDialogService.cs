// Stand-in for the CAD host's standard-dialog service contract, which the library implements and the host asks its locator for.
namespace Rhino.UI
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Reflection;
  public interface IRhinoUiDialogService
  {
    object ShowComboListBox(string title, string message, IList items);
    object ShowListBox(string title, string message, IList items, object selectedItem);
    string[] ShowMultiListBox(IList<string> items, string title, string message, IList<string> defaults);
    object ShowLineTypes(string title, string message, RhinoDoc doc);
    Guid ShowLineTypes(string title, string message, RhinoDoc doc, Guid selectedLinetypeId);
    double ShowPrintWidths(string title, string message);
    double ShowPrintWidths(string title, string message, double selectedWidth);
    string[] ShowPropertyListBox(string title, string message, IList items, IList<string> values);
    string[] ShowPropertyListBox(string title, string message, List<KeyValuePair<string, string>> items);
    bool[] ShowCheckListBox(string title, string message, IList items, IList<bool> checkState);
    bool ShowEditBox(string title, string message, string defaultText, bool multiline, out string text);
    bool ShowNumberBox(string title, string message, ref double number, double minimum, double maximum);
    int ShowPopupMenu(string[] arrItems, int[] arrModes, int? x, int? y);
    System.Drawing.Icon IconFromResourceId(Assembly iconAssembly, string iconResourceId);
    bool SetToDefaultColorScheme(bool dark);
    void DetectColorScheme(out bool defaultLightMode, out bool defaultDarkMode);
  }
}
