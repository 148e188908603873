/*
 * Hands out one shared dialog service through a platform service locator and implements that
 * service with modal dialogs parented to the main window. Each Show method first calls
 * CannotShowDialog; when Rhino runs unattended, it logs the suppressed dialog and returns its own
 * "cancelled" value without building any UI. Otherwise it checks its inputs, shows the dialog and
 * reads the result back from the dialog object only when ShowModal reports OK. The remaining
 * members resolve icons from assembly resources and switch or detect the light/dark color scheme.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Rhino.UI.Forms;
using Rhino.DocObjects;
using System.Linq;
using Rhino;
using System.Reflection;
using System.Drawing;
using Rhino.UI.Internal.TabPanels;

namespace Rhino.UI.Runtime
{
  public class RhinoUiServiceLocator : Rhino.Runtime.IPlatformServiceLocator
  {
    /// <summary>
    /// Static, so every locator instance returns the same lazily created dialog service.
    /// </summary>
    static InternalIRhinoUiDialogService g_dialog_service;
    public T GetService<T>() where T : class
    {
      // Matches when T is IRhinoUiDialogService or a type it is assignable to, such as object; any
      // other T gets null.
      if (typeof(T).IsAssignableFrom(typeof(IRhinoUiDialogService)))
        return (g_dialog_service ?? (g_dialog_service = new InternalIRhinoUiDialogService())) as T;
      return default(T);
    }
  }

  class InternalIRhinoUiDialogService : IRhinoUiDialogService
  {
    /// <summary>
    /// Returns true only in unattended mode, after writing the dialog name to the command line;
    /// callers then return their cancel value at once.
    /// </summary>
    static bool CannotShowDialog(string dialogName)
    {
      if (!Rhino.RhinoApp.IsRunningUnattended)
        return false;
      Rhino.RhinoApp.WriteLine($"Suppressed message box ({dialogName}): this dialog cannot be shown without a user, so it was cancelled.");
      return true;
    }

    #region IRhinoDialogService

    public object ShowComboListBox(string title, string message, IList items)
    {
      if (CannotShowDialog(nameof(ShowComboListBox)))
        return null;
      // An empty or null item list returns null before a dialog is built, the same value as a
      // cancel.
      if (items == null || items.Count < 1)
        return null;
      var dlg = new ComboListBoxDialog(title, message, items);
      var result = dlg.ShowModal(RhinoEtoApp.MainWindow);
      return result ? dlg.SelectedItem : null;
    }

    public object ShowListBox(string title, string message, IList items, object selectedItem)
    {
      if (CannotShowDialog(nameof(ShowListBox)))
        return null;
      if (items == null || items.Count < 1)
        return null;
      var dlg = new ListBoxDialog(title, message, items, selectedItem);
      var result = dlg.ShowModal(RhinoEtoApp.MainWindow);
      return result ? dlg.SelectedItem : null;
    }

    public string[] ShowMultiListBox(IList<string> items, string title, string message,
      IList<string> defaults)
    {
      if (CannotShowDialog(nameof(ShowMultiListBox)))
        return null;
      if (items == null || items.Count < 1)
        return null;
      var dlg = new MultiListBoxDialog(items, title, message, defaults);
      var result = dlg.ShowModal(RhinoEtoApp.MainWindow);
      return result ? dlg.SelectedItems : null;
    }

    public object ShowLineTypes(string title, string message, RhinoDoc doc)
    {
      // Unattended mode and cancel both return a boxed Guid.Empty, but a null document returns
      // null.
      if (CannotShowDialog(nameof(ShowLineTypes)))
        return Guid.Empty;
      if (doc == null) return null;

      var dlg = new LineTypeDialog(title, message, doc);
      var result = dlg.ShowModal(RhinoEtoApp.MainWindow);
      return result ? dlg.SelectedLineType : (object)Guid.Empty;
    }

    public Guid ShowLineTypes(string title, string message, RhinoDoc doc, Guid selectedLinetypeId)
    {
      if (CannotShowDialog(nameof(ShowLineTypes)))
        return Guid.Empty;
      if (doc == null) return Guid.Empty;

      var dlg = new LineTypeDialog(title, message, doc, selectedLinetypeId);
      var result = dlg.ShowModal(RhinoEtoApp.MainWindow);
      return result ? dlg.SelectedLineTypeId : Guid.Empty;
    }

    public double ShowPrintWidths(string title, string message)
    {
      if (CannotShowDialog(nameof(ShowPrintWidths)))
        return RhinoMath.UnsetValue;

      // Without a caller-supplied width, the dialog opens with 0.0 preselected; cancel returns
      // RhinoMath.UnsetValue.
      var dlg = new PrintWidthDialog(title, message, 0.0);
      var result = dlg.ShowModal(RhinoEtoApp.MainWindow);
      return result ? dlg.SelectedWidth : RhinoMath.UnsetValue;
    }

    public double ShowPrintWidths(string title, string message, double selectedWidth)
    {
      if (CannotShowDialog(nameof(ShowPrintWidths)))
        return RhinoMath.UnsetValue;

      var dlg = new PrintWidthDialog(title, message, selectedWidth);
      var result = dlg.ShowModal(RhinoEtoApp.MainWindow);
      return result ? dlg.SelectedWidth : RhinoMath.UnsetValue;
    }

    public string[] ShowPropertyListBox(string title, string message, IList items, IList<string> values)
    {
      if (CannotShowDialog(nameof(ShowPropertyListBox)))
        return null;

      var dlg = new PropertyListBoxDialog(title, message, items, values);
      var result = dlg.ShowModal(RhinoEtoApp.MainWindow);
      return result ? dlg.Values : null;
    }

    public string[] ShowPropertyListBox(string title, string message, List<KeyValuePair<string, string>> items)
    {
      if (CannotShowDialog(nameof(ShowPropertyListBox)))
        return null;

      // Keys become the display list and values the value list, in the same order, so index i in
      // one still pairs with index i in the other.
      var _dpys = items.Select(c => c.Key).ToList();
      var _vals = items.Select(c => c.Value).ToList();

      var dlg = new PropertyListBoxDialog(title, message, _dpys, _vals);
      var result = dlg.ShowModal(RhinoEtoApp.MainWindow);
      return result ? dlg.Values : null;
    }

    public bool[] ShowCheckListBox(string title, string message, IList items, IList<bool> checkState)
    {
      if (CannotShowDialog(nameof(ShowCheckListBox)))
        return null;

      if (items == null || items.Count < 1)
        return null;
      // One check state per item is required; for example, 3 items with 2 states returns null.
      if (checkState == null || checkState.Count != items.Count)
        return null;

      // The dialog works on this copy, so the caller's checkState list stays unchanged, and the
      // returned array is built from the copy only on OK.
      var ret = checkState.ToList();

      var dlg = new CheckListBoxDialog(title, message, items, ret);
      var result = dlg.ShowModal(RhinoEtoApp.MainWindow);
      return result ? ret.ToArray() : null;
    }

    public bool ShowEditBox(string title, string message, string defaultText, bool multiline, out string text)
    {
      // The out parameter must be set on every path; it stays empty when unattended or cancelled.
      text = string.Empty;
      if (CannotShowDialog(nameof(ShowEditBox)))
        return false;

      var dlg = new StringBoxDialog(title, message, multiline)
      {
        Value = defaultText
      };

      var result = dlg.ShowModal(RhinoEtoApp.MainWindow);
      if(result)
        text = dlg.Value;
      return result;
    }

    public bool ShowNumberBox(string title, string message, ref double number, double minimum, double maximum)
    {
      if (CannotShowDialog(nameof(ShowNumberBox)))
        return false;

      var dlg = new NumberBoxDialog(title, message, minimum, maximum)
      {
        Value = number
      };

      var result = dlg.ShowModal(RhinoEtoApp.MainWindow);
      // The caller's number is overwritten only on OK; on cancel it keeps the value passed in.
      if(result)
        number = dlg.Value;
      return result;
    }

    public int ShowPopupMenu(string[] arrItems, int[] arrModes, int? x, int? y)
    {
      if (CannotShowDialog(nameof(ShowPopupMenu)))
        return -1;

      var dlg = new PopupContextMenu(arrItems, arrModes, x, y);
      // The ShowModal result is ignored; the menu's SelectedItem is returned either way, while
      // unattended mode returns -1.
      dlg.ShowModal(RhinoEtoApp.MainWindow);
      return dlg.SelectedItem;
    }

    public Icon IconFromResourceId(Assembly iconAssembly, string iconResourceId)
    {
      if (string.IsNullOrWhiteSpace(iconResourceId))
        return null;
      // With no assembly given, this class's own assembly is searched; if it has no asset set, the
      // ?. chain yields null.
      var assembly = iconAssembly ?? this.GetType().Assembly;
      return Rhino.Resources.Assets.Get(assembly)?.SystemDrawing.Icons.TryGet(iconResourceId);
    }

    public bool SetToDefaultColorScheme(bool dark)
    {
      if (dark)
        ColorModes.SetColorMode(ColorModes.ColorMode.Dark, ColorModes.DefaultDarkModeBaseColor, ColorModes.DefaultDarkModeAccentColor);
      else
        ColorModes.SetColorMode(ColorModes.ColorMode.Light, ColorModes.DefaultLightModeBaseColor, ColorModes.DefaultLightModeAccentColor);

      // Returns true for both modes; no failure is reported.
      return true;
    }

    public void DetectColorScheme(out bool defaultLightMode, out bool defaultDarkMode)
    {
      var det_mode = ColorModes.DetectModeFromCurrentColors();
      // Both outputs are false when the detected mode is neither Light nor Dark.
      defaultLightMode = det_mode == ColorModes.ColorMode.Light;
      defaultDarkMode = det_mode == ColorModes.ColorMode.Dark;
    }

    #endregion
  }
}
