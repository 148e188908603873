using System;
using System.Collections.Generic;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Runtime;
using Rhino.Resources;

namespace Rhino.UI.Controls
{
  /// <summary>
  /// A segmented button control which creates a typical set of controls for adding
  /// and removing items to/from a list. However, it's agnostic as to what will happen
  /// when the add or remove actions are performed, no notion of a type of dialog content, etc.
  /// </summary>
  public class AddRemoveButton : SegmentedButton
  {
    /// <summary>
    /// Gets or sets a value indicating if the adding action is allowed.
    /// </summary>
    public bool AddEnabled
    {
      // Inserted buttons are placed at index 0, so the Add item always sits right after them, at
      // the index equal to their count.
      get { return Items[InsertedItems.Count].Enabled; }
      set { Items[InsertedItems.Count].Enabled = value; }
    }

    /// <summary>
    /// An action taken when the 'Add' button is clicked.
    /// </summary>
    public event EventHandler Added;

    /// <summary>
    /// Does the work of the `Added` event. Called when the 'Add' button is clicked.
    /// Conforms to .NET Best practices, however you can just use the Added event directly.
    /// </summary>
    /// <param name="e">The event arguments</param>
    protected virtual void OnAdded(EventArgs e)
    {
      Added?.Invoke(this, e);
      // The event handlers run before the command, so a handler sees the state before the command
      // executes.
      addCommand?.Execute();
    }

    Command addCommand;
    /// <summary>
    /// Gets or sets a command associated with the `Add` button.
    /// </summary>
    public Command AddCommand
    {
      get { return addCommand; }
      set
      {
        // Unhooks the old command first so a replaced command can no longer change the button's
        // enabled state.
        if (addCommand != null)
          addCommand.EnabledChanged -= AddCommand_EnabledChanged;
        addCommand = value;
        if (addCommand != null)
          addCommand.EnabledChanged += AddCommand_EnabledChanged;
      }
    }

    void AddCommand_EnabledChanged(object sender, EventArgs e)
    {
      // A null command leaves the button enabled.
      AddEnabled = addCommand?.Enabled ?? true;
    }

    /// <summary>
    /// Gets or sets a value indicating if the removal action is allowed.
    /// </summary>
    public bool RemoveEnabled
    {
      // Remove always follows Add, one index past the inserted buttons.
      get { return Items[InsertedItems.Count + 1].Enabled; }
      set
      {
        Items[InsertedItems.Count + 1].Enabled = value;
        // On Windows the icon is swapped as well, so a disabled Remove shows a gray image.
        if (HostUtils.RunningOnWindows)
          Items[InsertedItems.Count + 1].Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(value ? ResourceIds.Svg_namedItemDeleteHotSvg:ResourceIds.Svg_namedItemDeleteGraySvg,ImageSize);
      }
    }

    /// <summary>
    /// An action taken when the 'Remove' button is clicked.
    /// </summary>
    public event EventHandler Removed;

    /// <summary>
    /// Does the work of the `Removed` event. Called when the 'Remove' button is clicked.
    /// Conforms to .NET Best practices, however you can just use the Removed event directly.
    /// </summary>
    /// <param name="e">The event arguments</param>
    protected virtual void OnRemoved(EventArgs e)
    {
      Removed?.Invoke(this, e);
      removeCommand?.Execute();
    }

    Command removeCommand;
    /// <summary>
    /// Gets or sets a command associated with the `Remove` button.
    /// </summary>
    public Command RemoveCommand
    {
      get { return removeCommand; }
      set
      {
        if (removeCommand != null)
          removeCommand.EnabledChanged -= RemoveCommand_EnabledChanged;
        removeCommand = value;
        if (removeCommand != null)
          removeCommand.EnabledChanged += RemoveCommand_EnabledChanged;
      }
    }

    void RemoveCommand_EnabledChanged(object sender, EventArgs e)
    {
      RemoveEnabled = removeCommand?.Enabled ?? true;
    }

    /// <summary>
    /// Gets or sets the tool tip for the add button
    /// </summary>
    public string AddToolTip
    {
      get => Items[InsertedItems.Count].ToolTip;
      set => Items[InsertedItems.Count].ToolTip = value;
    }

    /// <summary>
    /// Gets or sets the tool tip for the remove button
    /// </summary>
    public string RemoveToolTip
    {
      get => Items[InsertedItems.Count + 1].ToolTip;
      set => Items[InsertedItems.Count + 1].ToolTip = value;
    }

    /// <summary>
    /// Holds one click handler per inserted button, newest first, in the same order as Items.
    /// </summary>
    List<Action<object, EventArgs>> InsertedItems { get; } = new List<Action<object, EventArgs>>();

    /// <summary>
    /// Initializes a new instance of the <see cref="AddRemoveButton"/> class.
    /// </summary>
    /// <param name="style">An optional style parameter for the purposes of laying out
    /// the button on a Mac. You should not provide any style parameter on Windows.</param>
    public AddRemoveButton(string style = "mac-small")
    {
      var add = new ButtonSegmentedItem();
      var remove = new ButtonSegmentedItem();

      // On the Mac the platform styles draw the plus and minus glyphs, so no images are loaded
      // there; the style argument is not used and the Mac style is always applied.
      if (HostUtils.RunningOnOSX)
      {
        Style = "mac-small";
        add.Style = "mac-image-add";
        remove.Style = "mac-image-remove";
      }
      else
      {
        add.Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.AddSvg, ImageSize);
        remove.Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.DeletePng);
      }

      Items.Add(add);
      Items.Add(remove);

      ItemClick += OnItemClick;
    }

    Size ImageSize => new Size(16, 16);

    /// <summary>
    /// Insert a button in the segmented button control, presumably to the left of the Add button. The button
    /// provided will receive the Segmented button styling and display the image loaded from the given resource.
    /// </summary>
    /// <param name="resourceId">Identified the resource associated with an image that should be loaded into the button.</param>
    /// <param name="toolTip">Text for the tooltip to be displayed when the mouse hovers above the button.</param>
    /// <param name="click">An action invoked when the button is clicked.</param>
    /// <returns>Control object reference to the newly added button.</returns>
    public ButtonSegmentedItem InsertButton(string resourceId, string toolTip, Action<object, EventArgs> click)
    {
      var addCladdingButton = new ButtonSegmentedItem
      {
        Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(resourceId, ImageSize),
        ToolTip = toolTip
      };
      // Each new button goes to the far left, so the Add and Remove indices move up by one with
      // every insert.
      Items.Insert(0, addCladdingButton);
      // Handlers are prepended like the buttons, so each item index calls its own handler.
      InsertedItems.Insert(0, click);
      return addCladdingButton;
    }

    /// <summary>
    /// Handles item selections.
    /// </summary>
    /// <param name="sender">The object sending the event.</param>
    /// <param name="e">The Eto.Forms.SegmentedItemClickEventArgs providing information related to the click event.</param>
    void OnItemClick(object sender, SegmentedItemClickEventArgs e)
    {
      // Indices below the inserted count belong to inserted buttons, the next index is Add and the
      // one after it is Remove; any other index is ignored.
      if (e.Index >= 0 && e.Index < InsertedItems.Count)
      {
        InsertedItems[e.Index](sender, e);
      }
      else if (e.Index == InsertedItems.Count)
        OnAdded(EventArgs.Empty);
      else if (e.Index == InsertedItems.Count + 1)
        OnRemoved(EventArgs.Empty);
    }
  }

  internal class AddRemoveGearButtonRow : StackLayout
  {
    public AddRemoveButton AddRemove { get; } = new AddRemoveButton();
    public GearMenuButton Gear { get; } = new GearMenuButton();

    public AddRemoveGearButtonRow() :base()
    {
      Orientation = Eto.Forms.Orientation.Horizontal;
      Spacing = HostUtils.RunningOnOSX ? 0 : 1;
      Items.Add(AddRemove);
      // The null entry pushes Gear away from the add/remove group toward the far end of the row.
      Items.Add(null);
      Items.Add(Gear);
    }
  }
}
