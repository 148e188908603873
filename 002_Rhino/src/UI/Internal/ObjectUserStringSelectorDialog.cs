/*
 * Borderless dialog that lists the key/value user strings of a document object in a read-only
 * grid, so the user can pick one key, exposed through SelectedKey. The constructor fills the grid
 * from the active document. Once loading completes it positions the window beside a world point in
 * a viewport, and when it is shown it selects the preselected or first row. Enter or a
 * double-click closes it with Success, and Escape closes it with Cancel.
 */
namespace Rhino.UI.Internal
{
  using System;
  using System.Collections.Generic;
  using System.Linq;

  using Eto.Drawing;
  using Eto.Forms;

  using Rhino.Commands;
  using Rhino.DocObjects;
  using Rhino.Geometry;
  using Rhino.UI.Forms;

  internal class ObjectUserStringSelectorDialog : CommandDialog
  {
    private readonly GridView<UserStringItem> _gridView;

    /// <summary>
    /// Null when no row is selected, for instance when the object has no user strings.
    /// </summary>
    public string SelectedKey => _gridView.SelectedItem?.Key;

    /// <summary>
    /// Shared by all instances, so a resized dialog reopens at the same size. It is only updated
    /// while the dialog is visible, so sizing during construction and layout does not overwrite it.
    /// </summary>
    private static Size? _lastDialogSize = null;

    public ObjectUserStringSelectorDialog(Guid objectId, Guid viewportId, Point3d point, int direction, string preselect)
    {
      Title = string.Empty;
      Padding = Eto.Drawing.Padding.Empty;
      Resizable = true;
      ShowInTaskbar = false;
      WindowStyle = WindowStyle.None;
      Maximizable = false;
      Minimizable = false;
      Size = _lastDialogSize ?? new Size(200, 130);
      SizeChanged += (sender, e) =>
      {
        if (Visible)
          _lastDialogSize = Size;
      };

      Buttons = ShowButtons.OKCancel;

      _gridView = new GridView<UserStringItem>
      {
        Columns =
        {
          new GridColumn
          {
            HeaderText = "Key",
            DataCell = new TextBoxCell
            {
              Binding = Eto.Forms.Binding.Property<UserStringItem, string>(item => item.Key)
            },
            Editable = false
          },

          new GridColumn
          {
            HeaderText = "Value",
            DataCell = new TextBoxCell
            {
              Binding = Eto.Forms.Binding.Property<UserStringItem, string>(item => item.Value)
            },
            Editable = false
          }
        }
      };

      // The grid handles these keys itself, so Escape and Enter close the dialog while the grid
      // has focus. Result tells the caller which key ended it.
      _gridView.KeyDown += (sender, e) =>
      {
        if (e.Key == Keys.Escape)
        {
          Result = Result.Cancel;
          Close();
          e.Handled = true;
        }
        else if (e.Key == Keys.Enter)
        {
          Result = Result.Success;
          Close();
          e.Handled = true;
        }
      };

      _gridView.CellDoubleClick += (sender, e) =>
      {
        Result = Result.Success;
        Close();
        e.Handled = true;
      };

      // Kept in a local because the Shown handler searches this same list for the preselected key.
      List<UserStringItem> userStrings = GetUserStrings(objectId);
      _gridView.DataStore = userStrings;

      Content = _gridView;

      // Calculate position after the window is fully loaded
      LoadComplete += (sender, e) =>
      {

        // Positioning is skipped, leaving the default location, when there is no active document,
        // the view is not found, or the view has no active viewport.
        var view = RhinoDoc.ActiveDoc?.Views.Find(viewportId);
        var vp = view?.ActiveViewport;
        if (vp is not null)
        {
          var p = vp.WorldToClient(point);
          // Converts the world point to viewport client pixels, then to screen pixels, then to Eto
          // screen coordinates.
          var pt = view.ClientToScreen(new System.Drawing.Point((int)p.X, (int)p.Y)).ToEtoScreen(screen: null);

          // On macOS the point is also divided by the view's display DPI scale.
          if (Rhino.Runtime.HostUtils.RunningOnOSX)
          {
            pt /= view.DisplayPipeline.DpiScale;
          }

          var size = this.Size;
          var x = pt.X;

          // direction of -1 means to the left, otherwise show to the right for 0 or 1
          if (direction == -1)
            x -= size.Width;

          // Vertically centred on the point: a 130-pixel-high window at pt.Y 500 gets y = 435.
          var y = pt.Y - size.Height / 2;

          // ensure the window is within the screen bounds
          var screen = Screen.FromPoint(pt);

          if (screen is not null)
          {
            var screenBounds = screen.WorkingArea;
            // Clamps so the whole window stays in the working area; e.g. x 1850 with width 200 and
            // Right 1920 becomes 1720. If the window is larger than the area, the Left and Top
            // bounds win because Math.Max is applied last.
            x = Math.Max(screenBounds.Left, Math.Min(x, screenBounds.Right - size.Width));
            y = Math.Max(screenBounds.Top, Math.Min(y, screenBounds.Bottom - size.Height));
          }

          Location = new Eto.Drawing.Point((int)x, (int)y);
        }
      };

      // Select and focus the first row after window is shown
      Shown += (sender, e) =>
      {
        // Uses an ordinal, case-sensitive match on the key, and the first match wins. Row 0 is
        // used when preselect is empty or not found.
        int selectedRow = 0;

        if (!string.IsNullOrEmpty(preselect))
        {
          for (int i = 0; i < userStrings.Count; i++)
          {
            if (string.Equals(userStrings[i].Key, preselect, StringComparison.Ordinal))
            {
              selectedRow = i;
              break;
            }
          }
        }

        // An empty list gets no selection or focus, so SelectedKey stays null.
        if (userStrings.Count > 0)
        {
          _gridView.SelectedRow = selectedRow;
          _gridView.Focus();
        }
      };
    }

    /// <summary>
    /// Returns an empty list, not null, when there is no active document or no object with that id.
    /// Otherwise it adds one item per key, in the order of AllKeys.
    /// </summary>
    private List<UserStringItem> GetUserStrings(Guid objectId)
    {
      var items = new List<UserStringItem>();
      var doc = RhinoDoc.ActiveDoc;
      if (doc is null)
      {
        return items;
      }

      var rhinoObject = doc.Objects.FindId(objectId);
      if (rhinoObject is null)
      {
        return items;
      }

      var userStrings = rhinoObject.Attributes.GetUserStrings();
      foreach (string key in userStrings.AllKeys)
      {
        var value = userStrings.Get(key);
        items.Add(new UserStringItem { Key = key, Value = value });
      }

      return items;
    }

    /// <summary>
    /// Row model read by the two grid column bindings.
    /// </summary>
    private class UserStringItem
    {
      public string Key { get; set; }

      public string Value { get; set; }
    }
  }
}
