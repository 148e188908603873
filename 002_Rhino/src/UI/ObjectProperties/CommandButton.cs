/*
 * Wraps user-interface commands of a texture mapping section as toolbar buttons and as Eto
 * commands. A CommandButton builds a multi-scale icon from the command's image and works out its
 * enabled state from flags read off the TextureMappingSection. After it runs the command, it asks
 * that section to refresh. ToolBarCommand only forwards execution to the wrapped command.
 */
using System;
using System.Collections.Generic;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Render;
using Rhino.UI.Controls;

namespace Rhino.UI.ObjectProperties
{
  class CommandButton : ImageButton
  {
    readonly UserInterfaceCommand m_cmd;
    readonly TextureMappingSection m_sec;

    public uint Id => m_cmd.Id;

    public CommandButton(TextureMappingSection s, UserInterfaceCommand cmd)
    {
      m_sec = s;
      m_cmd = cmd;

      Style = "noborder";

      // Disabled buttons show their icon masked with the back colour.
      MaskImageWithBackgroundColorWhenDisabled = true;

      LoadImage();
      // The callback registered with ApplyTheme rebuilds the icon frames through the same
      // LoadImage path.
      EtoExtensions.ApplyTheme(this, this, static c => c.LoadImage());

      // Set the command's tool tip.
      ToolTip = cmd.ToolTipString();

      EnableDisableButton();
    }

    private void LoadImage()
    {
      var frames = new List<IconFrame>();
      foreach (var scale in Rhino.Resources.EtoAssets.IconFrameScales())
      {
        // The pixel size of each frame scales the fixed glyph size, e.g. a scale of 1.5 gives
        // Math.Round(36.0) = 36 px.
        int px = (int)Math.Round(GlyphSize * scale);
        var bitmap = MappingIcons.ToIconFrameBitmap(m_cmd.Image(new System.Drawing.Size(px, px)));
        if (bitmap is not null)
          frames.Add(new IconFrame(scale, bitmap));
      }

      // If no scale yields a bitmap, the previous Image and Size are left as they were.
      if (frames.Count == 0)
        return;

      // Render the icon at 24px in the button's glyph slot. Intentionally the
      // same for every button so the toolbar keeps a uniform glyph size.
      Image = new Icon(frames.ToArray());
      // Adds 8 px around the glyph, so the button is 32 by 32.
      Size = new Size(GlyphSize + 8, GlyphSize + 8);
    }

    const int GlyphSize = 24;

    public void RefreshEnabledState()
    {
      EnableDisableButton();
    }

    private void EnableDisableButton()
    {
      // Each id test is independent; a command whose id matches none of them keeps whatever
      // Enabled value it already has.
      if (m_cmd.Id == 20 || m_cmd.Id == 30 ||
         m_cmd.Id == 40 || m_cmd.Id == 50 ||
          m_cmd.Id == 60 || m_cmd.Id == 70)
      {
        Enabled = m_sec.EnableChannels;
      }

      if (m_cmd.Id == 10 || m_cmd.Id == 105)
      {
        Enabled = (m_sec.SelectedObjectNum >= 1) && !m_sec.MappingWidget;
      }

      if (m_cmd.Id == 100)
      {
        Enabled = !m_sec.MappingWidget;
      }

      if (m_cmd.Id == 101)
      {
        Enabled = m_sec.NumbOfChannels > 0 && m_sec.Advanced && !m_sec.HasOCS;
      }

      if (m_cmd.Id == 80) Enabled = m_sec.OnlyObjects && m_sec.CanShowGrid;
      if (m_cmd.Id == 104) Enabled = m_sec.OnlyObjects && m_sec.CanShowGrid && m_sec.MappingWidgetsInDocument;
    }


    protected override void OnClick(EventArgs e)
    {
      base.OnClick(e);
      // The command runs first, so the section refresh that follows reads the state the command
      // left behind.
      m_cmd.Execute();

      // Ask the section to re-read its state and push a fresh UI snapshot.
      m_sec?.RefreshAfterToolbarCommand();
    }
  }

  class ToolBarCommand : Command
  {
    readonly UserInterfaceCommand m_cmd;
    public ToolBarCommand(UserInterfaceCommand cmd)
    {
      m_cmd = cmd;
      // Enabled and ToolTip are copied once here; nothing in this class updates them later.
      Enabled = cmd.Enabled;
      ToolTip = cmd.ToolTipString();
      Tag = cmd.Id;
    }

    protected override void OnExecuted(EventArgs e)
    {
      base.OnExecuted(e);
      m_cmd.Execute();
    }
  }
}
