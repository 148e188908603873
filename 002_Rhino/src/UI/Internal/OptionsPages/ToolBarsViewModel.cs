/*
 * Backs the toolbar options page and the matching command-line options. Field initializers take a
 * snapshot of the current TabPanelSettings values when the model is built, the properties write
 * changes to TabPanelSettings at once, and OnCancel copies the snapshots back. The linked file
 * list starts from ToolBarFileController.GetLinkedFiles and changes through create, link and
 * unlink. The selected item is tracked here and drives IsSomethingSelected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Eto.Forms;
using Rhino.Commands;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.UI.Internal.RuiIo;
using Rhino.UI.Internal.TabPanels;
using static Rhino.UI.Internal.TabPanels.Drawing;
using TabDisplayStyle = Rhino.UI.Internal.TabPanels.TabControlDisplayStyle;

namespace Rhino.UI.Internal.OptionsPages
{
  internal class ToolBarsViewModel : ViewModel
  {
    /// <summary>
    /// Wraps one linked toolbar file controller as a list entry, with the file alias as display
    /// text.
    /// </summary>
    public class LinkedFileItem : IListItem
    {
      public LinkedFileItem(ToolBarFileController controller) =>
        Controller = controller;

      public ToolBarFileController Controller { get; }

      public string Text
      {
        get => Controller.File.Alias;
        // The alias is display only, so assignments from the list control are discarded.
        set { } //ignore
      }

      /// <summary>
      /// The key is the file id as lowercase text, so entries for the same file id get the same
      /// key.
      /// </summary>
      public string Key => Controller.FileId.ToString().ToLower();
    }

    public DataStoreCollection<LinkedFileItem> LinkedFiles { get; } =
      new DataStoreCollection<LinkedFileItem>();

    public ToolBarsViewModel(RhinoDoc doc)
    {
      Document = doc;
      foreach (var controller in ToolBarFileController.GetLinkedFiles())
        LinkedFiles.Add(new LinkedFileItem(controller));
    }

    public RhinoDoc Document { get; }
    /// <summary>
    /// Returns 0 when no document is attached.
    /// </summary>
    public uint DocumentRuntimeSerialNumber => Document?.RuntimeSerialNumber ?? 0;

    public bool OnApply() => true;

    /// <summary>
    /// Restores the values captured when the model was built; a snapshot boolean that is null is
    /// restored as false.
    /// </summary>
    public void OnCancel()
    {
      TabPanelSettings.HorizontalDisplayStyle = _horizontalDisplayStyle;
      TabPanelSettings.VerticalDisplayStyle = _verticalDisplayStyle;
      TabPanelSettings.FloatingDisplayStyle = _floatingDisplayStyle;
      TabPanelSettings.ToolBarImageSize = _bitmapSize;
      TabPanelSettings.TabIconSize = _tabIconSize;
      TabPanelSettings.PopUpToolBarImageSize = _popUpBitmapSize;
      TabPanelSettings.HideSingleToolBarTab = _hideSingleToolBarTab ?? false;
      TabPanelSettings.CascadeDelay = _cascadeDelay;
      TabPanelSettings.LockDockedWindows = _lockDockedWindows ?? false;
    }

    /// <summary>
    /// Runs a command-line loop that edits four integer settings. Bitmap sizes are limited to 16
    /// through 64 and cascade delay to zero or more. Each chosen option is written through its
    /// property, so it takes effect at once and raises notifications.
    /// </summary>
    public Result RunScript(RhinoDoc doc, RunMode mode)
    {
      var go = new GetOption();
      go.SetCommandPrompt(Localization.LocalizeString("Choose toolbar option", 2944));
      go.AcceptNothing(true);
      go.AcceptString(false);

      var opBitmapSize = new OptionInteger(BitmapSize, 16, 64);
      var indexOfBitmapSize =
        go.AddOptionInteger(Localization.LocalizeCommandOptionName("BitmapSize", 2949), ref opBitmapSize,
          Localization.LocalizeString("Enter bitmap size", 2945));

      var opPopUpBitmapSize = new OptionInteger(PopUpBitmapSize, 16, 64);
      var indexOfPopUpBitmapSize =
        go.AddOptionInteger(Localization.LocalizeCommandOptionName("PopUpBitmapSize", 2950), ref opPopUpBitmapSize,
          Localization.LocalizeString("Enter popup bitmap size", 2946));

      var opCascadeDelay = new OptionInteger(CascadeDelay, 0, int.MaxValue);
      var indexOfCascadeDelay = go.AddOptionInteger(
        Localization.LocalizeCommandOptionName("CascadeDelay", 2951),
        ref opCascadeDelay, Localization.LocalizeString("Enter cascade delay value", 2947));

      var opMaxMruButtons = new OptionInteger(MaxMruItems);
      var indexOfMaxMruButtons =
        go.AddOptionInteger(Localization.LocalizeCommandOptionName("MaximumRecentButtons", 2953), ref opMaxMruButtons,
          Localization.LocalizeString("Enter maximum recent buttons value", 2948));

      var rc = GetResult.Option;
      // The loop continues only while Get returns an option; any other result ends it.
      while (GetResult.Option == rc)
      {
        rc = go.Get();
        switch (rc)
        {
          case GetResult.Cancel: return Result.Cancel;
          case GetResult.Nothing: return Result.Nothing;
          case GetResult.Option:
            var op = go.Option();
            // A null option ends the command with a failure instead of looping again.
            if (null == op) return Result.Failure;

            if (indexOfBitmapSize == op.Index)
              BitmapSize = opBitmapSize.CurrentValue;
            else if (indexOfPopUpBitmapSize == op.Index)
              PopUpBitmapSize = opPopUpBitmapSize.CurrentValue;
            else if (indexOfCascadeDelay == op.Index)
              CascadeDelay = opCascadeDelay.CurrentValue;
            else if (indexOfMaxMruButtons == op.Index)
              MaxMruItems = opMaxMruButtons.CurrentValue;
            else
              RhinoApp.WriteLine(AppearanceViewModel.invalidOption);
            break;
          // Any other result prints the message and leaves the loop, because rc is no longer
          // Option, so the method returns Success.
          default:
            RhinoApp.WriteLine(AppearanceViewModel.invalidOption);
            break;
        }
      }

      return Result.Success;
    }

    /// <summary>
    /// Snapshot taken at construction and restored by OnCancel; the snapshot fields below follow
    /// the same pattern.
    /// </summary>
    private TabDisplayStyle _horizontalDisplayStyle = TabPanelSettings.HorizontalDisplayStyle;
    public TabDisplayStyle HorizontalDisplayStyle
    {
      get => TabPanelSettings.HorizontalDisplayStyle;
      set => SetDisplayStyle(HorizontalDisplayStyle, value, v => TabPanelSettings.HorizontalDisplayStyle = v, nameof(HorizontalDisplayStyle));
    }

    private TabDisplayStyle _verticalDisplayStyle = TabPanelSettings.VerticalDisplayStyle;
    public TabDisplayStyle VerticalDisplayStyle
    {
      get => TabPanelSettings.VerticalDisplayStyle;
      set => SetDisplayStyle(VerticalDisplayStyle, value, v => TabPanelSettings.VerticalDisplayStyle = v, nameof(VerticalDisplayStyle));
    }

    private TabDisplayStyle _floatingDisplayStyle = TabPanelSettings.FloatingDisplayStyle;
    public TabDisplayStyle FloatingDisplayStyle
    {
      get => TabPanelSettings.FloatingDisplayStyle;
      set => SetDisplayStyle(FloatingDisplayStyle, value, v => TabPanelSettings.FloatingDisplayStyle = v, nameof(FloatingDisplayStyle));
    }

    /// <summary>
    /// Writes the new style and raises the change only when it differs from the current one, and
    /// returns whether a write happened.
    /// </summary>
    private bool SetDisplayStyle(TabDisplayStyle currentValue, TabDisplayStyle newValue, Action<TabDisplayStyle> setValue, [CallerMemberName] string propertyName = null)
    {
      if (currentValue == newValue)
        return false;

      setValue(newValue);
      RaisePropertyChanged(propertyName);
      return true;
    }

    /// <summary>
    /// The setter clamps the value into the allowed range and reports an invalid value when
    /// clamping changed it. It stores and notifies only when the clamped result differs from the
    /// stored value. For example, a value above MaxMruItemsValue is flagged, reduced to
    /// MaxMruItemsValue, and stored only if that is not already the current value.
    /// </summary>
    public int MaxMruItems
    {
      get => TabPanelSettings.MaxMruItems;
      set
      {
        var itemNum =
          Math.Max(TabPanelSettings.MinMruItemsValue, Math.Min(TabPanelSettings.MaxMruItemsValue, value));
        if (itemNum != value)
          RaiseInvalidPropertyValue(nameof(MaxMruItems));
        if (itemNum != TabPanelSettings.MaxMruItems)
        {
          TabPanelSettings.MaxMruItems = itemNum;
          RaisePropertyChanged(nameof(MaxMruItems));
        }
      }
    }

    private bool? _hideSingleToolBarTab = TabPanelSettings.HideSingleToolBarTab;
    public bool? HideSingleToolBarTab
    {
      get => TabPanelSettings.HideSingleToolBarTab;
      set => SetBoolValue(HideSingleToolBarTab, value, v => TabPanelSettings.HideSingleToolBarTab = v, nameof(HideSingleToolBarTab));
    }

    /// <summary>
    /// Unlike the other snapshots, this one is taken from the drawing tab icon width rather than
    /// from TabPanelSettings.
    /// </summary>
    private int _tabIconSize = Rhino.UI.Internal.TabPanels.Drawing.TabIconSize.Width;
    public int TabIconSize
    {
      get => TabPanelSettings.TabIconSize;
      set
      {
        // The setter reads the stored value back after writing it, so no change is raised when the
        // write leaves the stored value as it was. BitmapSize and PopUpBitmapSize use the same
        // approach.
        var currValue = TabPanelSettings.TabIconSize;
        TabPanelSettings.TabIconSize = value;
        if (currValue != TabPanelSettings.TabIconSize)
          RaisePropertyChanged(nameof(TabIconSize));
      }
    }

    private int _bitmapSize = TabPanelSettings.ToolBarImageSize;
    public int BitmapSize
    {
      get => TabPanelSettings.ToolBarImageSize;
      set
      {
        var currValue = TabPanelSettings.ToolBarImageSize;
        TabPanelSettings.ToolBarImageSize = value;
        if (currValue != TabPanelSettings.ToolBarImageSize)
          RaisePropertyChanged(nameof(BitmapSize));
      }
    }

    private int _popUpBitmapSize = TabPanelSettings.PopUpToolBarImageSize;
    public int PopUpBitmapSize
    {
      get => TabPanelSettings.PopUpToolBarImageSize;
      set
      {
        var currValue = TabPanelSettings.PopUpToolBarImageSize;
        TabPanelSettings.PopUpToolBarImageSize = value;
        if (currValue != TabPanelSettings.PopUpToolBarImageSize)
          RaisePropertyChanged(nameof(PopUpBitmapSize));
      }
    }

    private int _cascadeDelay = TabPanelSettings.CascadeDelay;
    public int CascadeDelay
    {
      get => TabPanelSettings.CascadeDelay;
      set
      {
        if (CascadeDelay != value)
        {
          TabPanelSettings.CascadeDelay = value;
          RaisePropertyChanged(nameof(CascadeDelay));
        }
      }
    }

    public bool? CascadeAsMenu
    {
      get => TabPanelSettings.CascadeAsMenu;
      set => SetBoolValue(CascadeAsMenu, value, v => TabPanelSettings.CascadeAsMenu = v, nameof(CascadeAsMenu));
    }

    /// <summary>
    /// Held only in this model and not written to TabPanelSettings.
    /// </summary>
    private bool? _mruToolBarIsVisible = true;
    public bool? MruToolBarIsVisible
    {
      get => _mruToolBarIsVisible;
      set => SetProperty(value, ref _mruToolBarIsVisible, nameof(MruToolBarIsVisible));
    }

    private bool? _lockDockedWindows = TabPanelSettings.LockDockedWindows;
    public bool? LockDockedWindows
    {
      get => TabPanelSettings.LockDockedWindows;
      set => SetBoolValue(LockDockedWindows, value, v => TabPanelSettings.LockDockedWindows = v, nameof(LockDockedWindows));
    }

    /// <summary>
    /// Compares the nullable values, but a null new value is written as false. For example, a
    /// current value of false and a new value of null differ, so false is written again and a
    /// change is raised.
    /// </summary>
    bool SetBoolValue(bool? currentValue, bool? newValue, Action<bool> setValue, [CallerMemberName] string propertyName = null)
    {
      if (currentValue == newValue)
        return false;
      setValue(newValue ?? false);
      RaisePropertyChanged(propertyName);
      return true;
    }

    /// <summary>
    /// Shows a save dialog filtered to .rui files and appends .rui when the chosen name lacks it,
    /// so "tools" becomes "tools.rui" and "A.RUI" stays as it is. It returns false with a null name
    /// when the dialog is not confirmed.
    /// </summary>
    bool GetSaveFileName(Control owner, string title, out string filename)
    {
      var sfd = new SaveFileDialog
      {
        Title = title,
        Filters =
          {new FileFilter(Localization.LocalizeString("RUI file", this, 2306), "*.rui")}
      };
      if (sfd.ShowDialog(RhinoEtoApp.MainWindow) == DialogResult.Ok)
      {
        filename = sfd.FileName;
        if (!filename.EndsWith(".rui", StringComparison.OrdinalIgnoreCase))
          filename += ".rui";
        return true;
      }

      filename = null;
      return false;
    }

    /// <summary>
    /// Creates an empty RUI file, writes it to disk, and then looks up its controller by the new
    /// file id. An existing entry with the same source path, compared without regard to case, is
    /// reused rather than added twice, and that entry becomes the selection.
    /// </summary>
    public void CreateNewLinedFile(Control owner)
    {
      if (!GetSaveFileName(owner, Localization.LocalizeString("RUI File to Create", this, 2307), out var filename))
        return;

      var ruiFile = RuiFile.CreateFile(false, Guid.Empty, filename);
      if (null != ruiFile)
      {
        var ser = new RuiSerializer(ruiFile);
        ser.Write(filename);
        var file = ToolBarFileController.FromFileId(ruiFile.Id);
        if (null != file)
        {
          var item = LinkedFiles.FirstOrDefault(f =>
            string.Equals(f.Controller.File.Source, file.File.Source, StringComparison.InvariantCultureIgnoreCase));
          if (null == item)
            LinkedFiles.Add(item = new LinkedFileItem(file));
          SelectedLinkedFileItem = item;
        }
      }
    }

    /// <summary>
    /// Links an existing RUI file chosen by the user and selects its entry, reusing an entry with
    /// the same source path. An error box is shown when linking returns nothing.
    /// </summary>
    public void LinkToFile(Control owner)
    {
      if (DialogResult.Ok != ToolBarFileController.GetRuiOpenFileName(out var filename))
        return;

      var file = ToolBarFileController.LinkToFile(Guid.Empty, filename);
      if (null != file)
      {
        var item =
          LinkedFiles.FirstOrDefault(f => string.Equals(f.Controller.File.Source, file?.File?.Source, StringComparison.InvariantCultureIgnoreCase));
        if (null == item)
          LinkedFiles.Add(item = new LinkedFileItem(file));
        SelectedLinkedFileItem = item;
      }
      else
      {
        MessageBox.Show(owner,
          Localization.LocalizeString("Unable to link to file.", this, 2308),
          Localization.LocalizeString("Link File Error", this, 2309), MessageBoxButtons.OK, MessageBoxType.Error);
      }
    }

    /// <summary>
    /// Removes the entry only when the controller reports a successful unlink. The selection is
    /// cleared first, so IsSomethingSelected turns false before the item leaves the collection.
    /// </summary>
    public void UnlinkSelectedItem(Control owner)
    {
      var item = SelectedLinkedFileItem;
      if (null == item)
        return;
      if (ToolBarFileController.UnlinkFile(item.Controller.FileId))
      {
        SelectedLinkedFileItem = null;
        LinkedFiles.Remove(item);
      }
    }

    /// <summary>
    /// Writes the controller's file back to its source path and reports the path. Any exception is
    /// logged and shown as an error box instead of being passed to the caller.
    /// </summary>
    public void SaveSelectedItem(Control owner)
    {
      var item = SelectedLinkedFileItem;
      if (null == item)
        return;
      try
      {
        item.Controller.UpdateSourceFile();
        MessageBox.Show(owner,
          string.Format(Localization.LocalizeString("File saved to\n{0}", this, 2310), item.Controller.File.Source),
          Localization.LocalizeString("Update Original File", this, 2311));
      }
      catch (Exception ex)
      {
        TabPanelUtilities.DumpException(ex);
        MessageBox.Show(owner, Localization.LocalizeString("Error saving the selected file.", this, 2312),
          Localization.LocalizeString("File Save Error", this, 2313), MessageBoxButtons.OK, MessageBoxType.Error);
      }
    }

    public bool IsSomethingSelected => _selectedLinkedFileItem != null;

    private LinkedFileItem _selectedLinkedFileItem;
    /// <summary>
    /// Compares by reference and raises both SelectedLinkedFileItem and IsSomethingSelected,
    /// because the second is derived from the first and has no setter of its own.
    /// </summary>
    public LinkedFileItem SelectedLinkedFileItem
    {
      get => _selectedLinkedFileItem;
      set
      {
        if (!ReferenceEquals(_selectedLinkedFileItem, value))
        {
          _selectedLinkedFileItem = value;
          RaisePropertyChanged(nameof(SelectedLinkedFileItem));
          RaisePropertyChanged(nameof(IsSomethingSelected));
        }
      }
    }
  }
}
