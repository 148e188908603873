/*
 * Status bar pane that shows a warning icon when the host reports the active document has missing
 * assets, along with a borderless popup holding the host's message. Clicking the pane or the popup
 * asks the host to open its missing-assets UI. Activate drives the pane: called with On, Off or
 * Check, it also advances two timers, a 500 ms hover delay before the popup shows and a 5 second
 * popup lifetime. The three DateTime fields use DateTime.MinValue to mean "not running", and
 * CloseTooltip resets both tooltip timers as it closes the popup.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Runtime;
using Rhino.UI.Controls;
using System;
using IStrings = Rhino.UI.LocalizeStringPair;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  internal class MissingAssetsPane : StatusBarPane
  {

    /// <summary>
    /// Off hides the pane, On re-queries and shows the popup if assets are missing, and Check
    /// re-queries only once 60 seconds have passed since the last visible refresh.
    /// </summary>
    public enum ActivateParam
    {
      Off = 0,
      On = 1,
      Check = 2
    }
    private const int IconSize = 18;
    private Form m_toolTip;
    /// <summary>
    /// When the pane last became visible; MinValue while hidden. The next two fields record when
    /// the popup opened and when a hover started waiting for the delay.
    /// </summary>
    private DateTime m_lastTimeStamp = DateTime.MinValue;
    private DateTime m_lastTimeStampTooltip = DateTime.MinValue;
    private DateTime m_lastTimeStampToolTipDelay = DateTime.MinValue;
    

    public MissingAssetsPane(StatusBar bar) : base(bar, "", AutoSizeFixedWidth)
    {
      this.Image = global::Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIdString, new Size(IconSize, IconSize));
      this.Visible = false; // Hide at creation by default
    }

    public override string ResourceIdString => global::Rhino.Resources.ResourceIds.Svg_WarningSvg;

    // kind of ghetto, but everytime a command is run this gets invoked,
    // so I will use this to hide the panel on long running commands of over a minute.
    // Also this function controls to show / hide the tooltip
    public void Activate(ActivateParam s)
    {
      // hide the tool tip if the mouse is hovering for too long and we need to reset it          
      if (m_lastTimeStampTooltip != DateTime.MinValue)
      {
        // Timers are only checked when Activate runs, so the actual 5 second and 500 ms limits
        // depend on how often it is called.
        TimeSpan deltaTooltip = DateTime.Now - m_lastTimeStampTooltip;
        if (deltaTooltip.TotalSeconds > 5) // keep it visible for 5 seconds
        {
          CloseTooltip();
        }
      }
      else if (m_lastTimeStampToolTipDelay != DateTime.MinValue && m_toolTip == null) // We are hovering over the panel &&  haven't opened the tooltip yet
      {
        TimeSpan delta = DateTime.Now - m_lastTimeStampToolTipDelay;
        if (delta.TotalMilliseconds > 500) // wait for 500ms to show the tooltip
        {
          m_lastTimeStampToolTipDelay = DateTime.MinValue;
          ShowTooltip();
        }
      }
      
      // On re-queries the host and restarts the 60 second window only if assets are missing;
      // otherwise the timestamp is cleared.
      if (s == ActivateParam.On)
      {
        Visible = DocumentHasMissingAssets;
        m_lastTimeStamp = Visible ? DateTime.Now : DateTime.MinValue;
        if (Visible) ShowTooltip();
      }
      else if (s == ActivateParam.Off)
      {
        
        Visible = false;
        m_lastTimeStamp = DateTime.MinValue;
        CloseTooltip();
      }        
      else if (m_lastTimeStamp != DateTime.MinValue)
      {
        // Example: shown at 10:00:00, a Check at 10:00:45 returns early (45 ≤ 60) and skips the
        // width update; a Check at 10:01:30 re-queries and restarts the window if assets are still
        // missing.
        var delta = DateTime.Now - m_lastTimeStamp;
        if (delta.TotalSeconds <= 60)
          return;
        Visible = DocumentHasMissingAssets;
        m_lastTimeStamp = Visible ? DateTime.Now : DateTime.MinValue;
      }
      
      // Visible width is the icon plus padding; hiding also closes any popup.
      if (Visible)
        Width = IconSize + TotalHorizontalPadding;
      else
        CloseTooltip();
    }
    
   
    /// <summary>
    /// Returns true only if the host supplied "hasMissingAssets"; the tooltip stays empty if the
    /// host gave none. ShowTooltip ignores both the result and the flag.
    /// </summary>
    private bool DocumentMissingAssetsInfo(out bool hasAssets, out string tooltip)
    {
      hasAssets = false;
      tooltip = "";
      var doc = Document;
      if (doc != null)
      {
        using (var eventArgs = new NamedParametersEventArgs())
        {
          eventArgs.Set("docSerial", doc.RuntimeSerialNumber);
          HostUtils.ExecuteNamedCallback("Rhino.MissingAssets.DocumentMissingAssetsInfo", eventArgs);
          eventArgs.TryGetString("tooltip", out tooltip);
          if (eventArgs.TryGetBool("hasMissingAssets", out hasAssets))
          {
            return true;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// False when there is no document or the host supplies no value.
    /// </summary>
    private bool DocumentHasMissingAssets
    {
      get
      {
        bool value = false;
        var doc = Document;
        if (doc != null)
        {
          using (var eventArgs = new NamedParametersEventArgs())
          {
            eventArgs.Set("docSerial", doc.RuntimeSerialNumber);
            HostUtils.ExecuteNamedCallback("Rhino.MissingAssets.DocumentHasMissingAssets", eventArgs);
            eventArgs.TryGetBool("hasMissingAssets", out value);
          }
        }
        return value;
      }
    }

    /// <summary>
    /// Returns the host's "UiReturnValue" only when the callback reports it ran, otherwise false.
    /// </summary>
    private bool OpenUI()
    {
      var doc = Document;
      if (doc != null)
      {
        using (var eventArgs = new NamedParametersEventArgs())
        {
          eventArgs.Set("docSerial", doc.RuntimeSerialNumber);
          if(HostUtils.ExecuteNamedCallback("Rhino.MissingAssets.OpenMissingAssetsUI", eventArgs))
          {
            eventArgs.TryGetBool("UiReturnValue", out bool ret);
            return ret;
          }          
        }
      }
      return false;
    }

    /// <summary>
    /// Marks the event handled before the base runs, then opens the same host UI as OpenUI but
    /// discards the result.
    /// </summary>
    protected override void OnMouseUp(MouseEventArgs e)
    {
      e.Handled = true;
      base.OnMouseUp(e);
      var doc = Document;
      if (doc != null)
      {
        using (var eventArgs = new NamedParametersEventArgs())
        {
          eventArgs.Set("docSerial", doc.RuntimeSerialNumber);
          if (HostUtils.ExecuteNamedCallback("Rhino.MissingAssets.OpenMissingAssetsUI", eventArgs))
          {
            eventArgs.TryGetBool("UiReturnValue", out bool ret);
          }
        }
      }
    }

    /// <summary>
    /// Only starts the hover timer when no popup is open, no delay is pending and the document has
    /// missing assets; Activate later shows the popup.
    /// </summary>
    protected override void OnMouseEnter(MouseEventArgs e)
    {
      base.OnMouseEnter(e);
      if (m_toolTip == null && m_lastTimeStampToolTipDelay == DateTime.MinValue && DocumentHasMissingAssets)
        m_lastTimeStampToolTipDelay = DateTime.Now;

    }

    protected override void OnMouseLeave(MouseEventArgs e)
    {
      base.OnMouseLeave(e);
      CloseTooltip();
    }

    /// <summary>
    /// Any earlier popup is closed first so at most one exists; the shown time is recorded even
    /// when no popup gets built.
    /// </summary>
    void ShowTooltip()
    {
      m_toolTip?.Close();
      m_toolTip = null;
      DocumentMissingAssetsInfo(out bool hasAssets, out string msg);
      m_lastTimeStampTooltip = DateTime.Now;
      var rect = RectangleToScreen(new RectangleF(Size));
      // The popup is built unless the screen rectangle is both empty and zero.
      if (!rect.IsEmpty || !rect.IsZero)
      {
        var layout = new BaseTableLayout(false) { Padding = new Padding(4, 3, 7, 4), Spacing = new Size(RhinoLayout.Spacing(RhinoLayout.SpacingType.Dialog).Width, 4) };
        layout.Rows.Add(new TableRow(
          new ImageView() { Image = global::Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(global::Rhino.Resources.ResourceIds.Svg_WarningSvg, new Size(16, 16)) },
          new StaticAlignedLabel() { Text = msg }
        ));
        
        var content = new PanelWithBorder() { BorderThickness = 1, Content = layout };

        // Create a tooltip window (An Eto.Forms.Form)
        m_toolTip = new Form()
        {
          Resizable = false,
          WindowStyle = WindowStyle.None,
          CanFocus = false,
          ShowActivated = false, // Also needed or else the form will take the focus
          ShowInTaskbar = false,  // Not needed on PC but needed on Mac
          Topmost = true,
          AutoSize = true,
          Content = content,
          Location = rect.TopLeft.ToEtoPoint(),
          Owner = ParentWindow,
        };
        m_toolTip.UseRhinoStyle();
        // The popup is placed at the pane's top-left, and once loaded and auto-sized it is moved
        // up by its own height so it sits above the pane.
        m_toolTip.LoadComplete += (s, ev) =>
        {
          if (s is Form f)
          {
            var loc = f.Location;
            loc.Y -= f.Height;
            f.Location = loc;
          }
        };

        // Clicking the popup closes it and opens the host UI.
        m_toolTip.MouseUp += (s, ev) =>
        {
          CloseTooltip();
          OpenUI();
        };

        m_toolTip.Show();
      }
    }
    /// <summary>
    /// Clearing both timers lets the next hover start a fresh delay.
    /// </summary>
    void CloseTooltip()
    {
      m_toolTip?.Close();
      m_toolTip = null;
      m_lastTimeStampTooltip = DateTime.MinValue;
      m_lastTimeStampToolTipDelay = DateTime.MinValue;
    }

  }
}
