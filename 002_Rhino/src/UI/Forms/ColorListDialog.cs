#pragma warning disable 419

using sd = System.Drawing;
using sdi = System.Drawing.Imaging;
using System;
using System.ComponentModel;
using System.Linq;
using Rhino;
using Rhino.UI;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Forms
{
  /// <summary>
  /// Provides a display for selecting a known color or creating a custom color.
  /// </summary>
  [Eto.Handler(typeof(IHandler))]
  public class ColorListDialog : Eto.Forms.ColorDialog
  {
    /// <summary>
    /// One callback instance is shared by every dialog, so it must not hold per-dialog state; the
    /// widget is passed into each call instead.
    /// </summary>
    private static Callback s_callback = new Callback();

    /// <summary>
    /// Constant defining the Event name
    /// </summary>
    /// <remarks>Use this with <see cref="Control.Properties">Properties</see> directly when creating your own handlers</remarks>
    public const string IsActiveChangedEvent = "ColorListDialog.Detached";

    /// <summary>
    /// Gets the handler providing functionality for his control
    /// </summary>
    /// <remarks>
    /// Even though this is available in all controls, it should not be used by consumers of the control.
    /// It is intended as a way to extend the control.
    /// </remarks>
    private new IHandler Handler
    {
      // The cast assumes the platform registered a handler for this IHandler, as the Eto.Handler
      // attribute declares; a plain ColorDialog handler would fail here.
      get { return (IHandler)base.Handler; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance will automatically detach when another Tool Window is shown.
    /// </summary>
    /// <value>
    /// <c>true</c> if it can detach otherwise, <c>false</c>.
    /// </value>
    [DefaultValue(true)]
    public bool AutoDetatch
    {
      get => Handler.AutoDetatch;
      set => Handler.AutoDetatch = value;
    }

    /// <summary>
    /// Gets or sets the color list.
    /// </summary>
    /// <value>
    /// The color list.
    /// </value>
    public ColorList ColorList
    {
      get => Handler.ColorList;
      set => Handler.ColorList = value;
    }

    /// <summary>
    /// Gets or sets the selected <see cref="ColorListEntry"/>
    /// </summary>
    /// <value>
    /// The selected entry.
    /// </value>
    public ColorListEntry SelectedEntry
    {
      get
      {
        var s = this.ColorList;
        // Returns the first entry whose color equals the current Color, so with duplicate colors
        // in the list the earlier entry always wins; null when the list is null or nothing
        // matches.
        return s?.FirstOrDefault(r => r.Color == Color);
      }
      set
      {
        // A null entry leaves the current color unchanged rather than clearing it.
        if (value == null)
          return;
        Color = value.Color;
      }
    }

    /// <summary>
    /// Occurs when the selected color entry has changed.
    /// </summary>
    public event EventHandler<EventArgs> SelectedEntryChanged
    {
      // There is no separate selection event; subscribers get every color change, including custom
      // colors that match no entry.
      add { base.ColorChanged += value; }
      remove { base.ColorChanged -= value; }
    }

    /// <summary>
    /// Raised when the dialog goes from attached/inactive to detached/active.
    /// </summary>
    public event EventHandler<EventArgs> IsActiveChanged
    {
      add
      {
        // Stored in Properties under IsActiveChangedEvent, so the handler only raises it through
        // the callback once a subscriber exists.
        Properties.AddHandlerEvent(IsActiveChangedEvent, value);
      }
      remove
      {
        Properties.RemoveEvent(IsActiveChangedEvent, value);
      }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is active (detached from the Rhino dialog).
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is detached; otherwise, <c>false</c>.
    /// </value>
    /// <since>8.0</since>
    public bool IsActive => Handler.IsActive;

    /// <summary>
    /// Raises the <see cref="IsActiveChanged"/> event.
    /// </summary>
    /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
    protected virtual void OnIsActiveChanged(EventArgs e)
    {
      // Raised by the platform handler through Callback.OnIsActiveChanged, not directly by this
      // class.
      Properties.TriggerEvent(IsActiveChangedEvent, this, e);
    }

    /// <summary>
    /// Deactivates the current tool window, making it grey
    /// </summary>
    /// <since>8.0</since>
    public void Deactivate() => Handler.Deactivate();

    /// <summary>
    /// Shows the dialog as a modal dialog.
    /// </summary>
    public DialogResult ShowDialog(Control parent)
    {
      return Handler.ShowDialog(parent);
    }

    /// <summary>
    /// Eto asks for the callback when the handler is created; returning the shared static instance
    /// is what makes the handler's events reach OnIsActiveChanged.
    /// </summary>
    protected override object GetCallback()
    {
      return s_callback;
    }

    #region callback

    /// <summary>
    /// Defines the <see cref="IHandler">handler</see> for a <see cref="ColorListDialog"/>.
    /// </summary>
    public new interface IHandler : Eto.Forms.ColorDialog.IHandler
    {
      /// <summary>
      /// Gets or sets the color list.
      /// </summary>
      /// <value>
      /// The color list.
      /// </value>
      ColorList ColorList { get; set; }

      /// <summary>
      /// Gets or sets a value indicating whether this instance will automatically detach when another Tool Window is shown.
      /// </summary>
      /// <value>
      /// <c>true</c> if it can detach otherwise, <c>false</c>.
      /// </value>
      bool AutoDetatch { get; set; }

      /// <summary>
      /// Gets a value indicating whether this instance is detached (activated).
      /// </summary>
      /// <value>
      /// <c>true</c> if this instance is detached; otherwise, <c>false</c>.
      /// </value>
      /// <since>8.0</since>
      bool IsActive { get; }

      /// <summary>
      /// Deactivates the current tool window, making it grey
      /// </summary>
      /// <since>8.0</since>
      void Deactivate();

      /// <summary>
      /// Shows the dialog as a modal dialog.
      /// </summary>
      DialogResult ShowDialog(Control parent);

    }

    /// <summary>
    /// Defines the <see cref="ICallback"/> methods for <see cref="ColorListDialog"/>
    /// </summary>
    /// <remarks>
    /// This interface is used to implement the communcation between the frontend and the platform specific code.
    /// It differs from the <see cref="IHandler"/> as it is for the frontend to use.  It defines methods that can only
    /// be called from the frontend.
    /// </remarks>
    public new interface ICallback : Eto.Forms.ColorDialog.ICallback
    {
      /// <summary>
      /// Called when the panel is detached or reattached
      /// </summary>
      /// <param name="widget"></param>
      /// <param name="e"></param>
      void OnIsActiveChanged(ColorListDialog widget, EventArgs e);
    }

    /// <summary>
    /// Callback implementation for handlers
    /// </summary>
    protected new class Callback : Eto.Forms.ColorDialog.Callback, ICallback
    {
      /// <summary>
      /// Raises the <see cref="IsActiveChanged"/> event.
      /// </summary>
      /// <param name="widget">The ColorListDialog.</param>
      /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
      public void OnIsActiveChanged(ColorListDialog widget, EventArgs e)
      {
        // The event is raised inside the platform context so subscribers run with the platform's
        // UI state in place.
        using (widget.Platform.Context)
        {
          widget.OnIsActiveChanged(e);
        }
      }
    }

    #endregion
  }
}
