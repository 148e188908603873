/*
 * Hosts an SVG source editor made of two text areas: an editable light version and a read-only
 * dark copy derived from it, with buttons for parse status, font zoom and wrapping. Edits flow
 * from the light text into the model: the text is parsed into a document and merged, and the
 * status icon turns red or green depending on whether parsing worked. Model element changes flow
 * the other way and rewrite both text areas. A ChangeState flag keeps each direction from
 * triggering the other. Focus changes toggle a menu command.
 */
using System;
using System.Linq;

using Eto.Drawing;
using Eto.Forms;

using Rhino;
using Rhino.Runtime;
using Rhino.UI;
using Rhino.UI.Controls;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  internal class SvgTextPanel : SvgTabPanel
  {
    /// <summary>
    /// None means idle, FromDocument marks a text refresh from the model, and FromEditor marks a
    /// merge of edited text into the model.
    /// </summary>
    private enum ChangeState
    {
      None,
      FromDocument,
      FromEditor
    }

    private TextArea LightTextEditor { get; set; }
    private TextArea DarkTextEditor { get; set; }
    private ChangeState State { get; set; }
    private ImageButton StatusButton { get; set; }
    private ImageButton ZoomInButton { get; set; }
    private ImageButton ZoomOutButton { get; set; }
    private ImageButton WrapButton { get; set; }
    private SvgView View { get; }

    /// <summary>
    /// The base constructor runs InitLayout and InitBindings before this body, so View is still
    /// null during them and they must use the view argument instead.
    /// </summary>
    internal SvgTextPanel(SvgView view, SvgViewOptions options) 
      : base(view, options)
    {
      SetSizing();
      View = view;
    }

    protected override void OnGotFocus(EventArgs e)
    {
      // When the editor has focus we want to diable the FlipStrokeAndFill command
      // cause Windows uses the same keys for both (lol).
      UpdateMenuItem(SvgCommands.RegisteredCommands.FlipStrokeAndFill, mi => mi.Enabled = false);
      base.OnGotFocus(e);
    }

    protected override void OnLostFocus(EventArgs e)
    {
      // Restores the command that OnGotFocus disabled.
      UpdateMenuItem(SvgCommands.RegisteredCommands.FlipStrokeAndFill, mi => mi.Enabled = true);
      base.OnLostFocus(e);
    }

    private void UpdateMenuItem(Command command, Action<MenuItem> setter)
    {
      // Entries whose command is not an SvgCommand become null here; the null-conditional access
      // in the comparison below handles them.
      var menuItems = View.Menu.GetChildren().OfType<MenuItem>()
        .Select(mi => mi.Command as SvgCommands.SvgCommand)
        .ToList();

      foreach (var menuItem in menuItems)
      {
        if (string.Equals(menuItem?.MenuText, command?.MenuText, StringComparison.InvariantCultureIgnoreCase))
        {
          setter.Invoke(command);
        }
      }
    }

    private void SetSizing()
    {
      // -1 lets the layout size the width; the host sets 600 when this tab is opened.
      Width = -1;
    }

    protected override void InitLayout(SvgView view, SvgViewOptions options)
    {
      const int buttonsize = 24;

      var buttonsize2 = new Size(buttonsize, buttonsize);
      // Disabled so it acts only as a status indicator; turning off masking keeps its red or green
      // icon visible while disabled.
      StatusButton = SvgCommands.RegisteredCommands.StatusButton.GetButtonRepresentation(buttonsize2, view.Model, view, true, true).As(32, 32);
      StatusButton.Enabled = false;
      StatusButton.MaskImageWithBackgroundColorWhenDisabled = false;
      ZoomInButton = SvgCommands.RegisteredCommands.ZoomInButton.GetButtonRepresentation(buttonsize2, view.Model, view, true, true).As(32, 32);
      ZoomOutButton = SvgCommands.RegisteredCommands.ZoomOutButton.GetButtonRepresentation(buttonsize2, view.Model, view, true, true).As(32, 32);
      WrapButton = SvgCommands.RegisteredCommands.WrapButton.GetButtonRepresentation(buttonsize2, view.Model, view, true, true).As(32, 32);

      var buttonPanel = new DynamicLayout
      {
        Spacing = new Size(8, 8),
      };
      buttonPanel.BeginHorizontal();
      buttonPanel.Add(StatusButton, true);
      buttonPanel.Add(ZoomInButton, true);
      buttonPanel.Add(ZoomOutButton, true);
      buttonPanel.Add(WrapButton, true);
      buttonPanel.EndHorizontal();

      var dynamicLayout = new DynamicLayout
      {
        Spacing = new Size(8, 8),
        Padding = new Padding(8, 8),
      };
      // Fixed at 460 pixels tall. Spell check and text replacements are off so typing aids cannot
      // alter the SVG source.
      LightTextEditor = new TextArea
      {
        Wrap = false,
        Height = 428 + 32,
        ReadOnly = false,
        Font = new Font(FontFamilies.Monospace, 10.0f),
        SpellCheck = false,
        TextReplacements = TextReplacements.None,
      };
      DarkTextEditor = new TextArea
      {
        Wrap = false,
        ReadOnly = true,
        Font = new Font(FontFamilies.Monospace, 10.0f),
        SpellCheck = false,
        TextReplacements = TextReplacements.None,
      };
      // A vertical splitter stacks the light editor above the dark one, and neither pane can
      // shrink below 60 pixels.
      var splitter = new Splitter
      {
        Panel1 = GetTextArea("Light Svg", LightTextEditor),
        Panel2 = GetTextArea("Dark Svg (Readonly)", DarkTextEditor),
        Orientation = Orientation.Vertical,
        Panel1MinimumSize = 60,
        Panel2MinimumSize = 60,
        AllowDrop = false,
        FixedPanel = SplitterFixedPanel.None
      };
      dynamicLayout.BeginVertical();
      dynamicLayout.Add(splitter, false, true);
      dynamicLayout.Add(buttonPanel, true, false);
      dynamicLayout.EndVertical();
      
      Content = dynamicLayout;
    }

    private static DynamicLayout GetTextArea(string title, TextArea area)
    {
      var dynamicLayout = new DynamicLayout
      {
        Padding = new Padding(0, 4)
      };

      dynamicLayout.BeginVertical();
      dynamicLayout.Add(new Label
      {
        Text = title,
        VerticalAlignment = VerticalAlignment.Top,
        TextAlignment = TextAlignment.Left,
        Enabled = false,
        Size = new Size(-1, 20)
      });
      dynamicLayout.Add(area, true, true);
      dynamicLayout.EndVertical();

      return dynamicLayout;
    }

    protected override void InitBindings(SvgView view, SvgViewOptions options)
    {
      // The text is filled before TextChanged is subscribed, so the initial fill is not parsed and
      // merged back into the model.
      UpdateTextFromDocument();

      LightTextEditor.TextChanged += TextEditor_TextChanged;
      Model.OnElementChange += Model_OnElementChange;

      ZoomInButton.Click += (s, e) =>
      {
        LightTextEditor.Font = new Font(LightTextEditor.Font.Typeface, LightTextEditor.Font.Size + 1, LightTextEditor.Font.FontDecoration);
        DarkTextEditor.Font = new Font(DarkTextEditor.Font.Typeface, DarkTextEditor.Font.Size + 1, DarkTextEditor.Font.FontDecoration);
      };
      ZoomOutButton.Click += (s, e) =>
      {
        // Both editors stop at size 1 together so their sizes stay in step; zooming in has no
        // upper check.
        if (LightTextEditor.Font.Size <= 1 || DarkTextEditor.Font.Size <= 1) { return; }
        LightTextEditor.Font = new Font(LightTextEditor.Font.Typeface, LightTextEditor.Font.Size - 1, LightTextEditor.Font.FontDecoration);
        DarkTextEditor.Font = new Font(DarkTextEditor.Font.Typeface, DarkTextEditor.Font.Size - 1, DarkTextEditor.Font.FontDecoration);
      };
      WrapButton.Click += (s, e) =>
      {
        // Both areas start unwrapped, so toggling both keeps them matched.
        LightTextEditor.Wrap = !LightTextEditor.Wrap;
        DarkTextEditor.Wrap = !DarkTextEditor.Wrap;
      };
    }

    private void Model_OnElementChange(object sender, EventArgs e)
    {
      // Changes raised while the editor's own merge runs are ignored. Otherwise the text is
      // rewritten under FromDocument, so TextChanged refreshes the dark copy but skips parsing.
      if (State == ChangeState.FromEditor) { return; }
      State = ChangeState.FromDocument;
      UpdateTextFromDocument();
      State = ChangeState.None;
    }

    private void UpdateTextFromDocument()
    {
      string data;
      
      // The return value is not checked. A null result shows "Error!" in the light editor, while
      // the dark editor is given the null data itself.
      Model.TryGetSvg(out data);

      LightTextEditor.Text = data ?? "Error!";
      DarkTextEditor.Text = ImageResources.ModifySvgForCustomDarkModeAttributes(data, out var _);
    }

    private void TextEditor_TextChanged(object sender, EventArgs e)
    {
      // Without a current document nothing happens, not even the dark refresh.
      if (Model?.CurrentDocument is null) { return; }

      string data = LightTextEditor.Text;
      // Updated before the state check, so the dark copy tracks both editor typing and document
      // refreshes.
      DarkTextEditor.Text = ImageResources.ModifySvgForCustomDarkModeAttributes(data, out var _);
      if (State == ChangeState.FromDocument) { return; }

      State = ChangeState.FromEditor;

      // A parse failure leaves the model untouched and only turns the status icon red.
      if (!TryGetSvgDoc(out var newDoc))
      {
        State = ChangeState.None;
        StatusButton.Image = ImageResources.CreateEtoIcon("Rhino.UI.Resources.svg.render_red.svg", typeof(SvgCommands).Assembly, 24, 24, HostUtils.RunningInDarkMode);

        return;
      }

      // Remove interactive svg object.
      Model.WrapDocumentUpdate(() =>
      {
        foreach (var interactiveObject in Model.CurrentDocument.GetElementsWithoutDocument<InteractiveSvgObject>())
        {
          Model.CurrentDocument.RemoveElement(interactiveObject);
        }

        // Runs inside WrapDocumentUpdate after the interactive objects are removed. Any
        // OnElementChange raised meanwhile returns early because State is still FromEditor.
        Model.MergeDocuments(newDoc);
      });

      // The merge succeeded, so the flag is cleared and the status icon turns green.
      State = ChangeState.None;
      StatusButton.Image = ImageResources.CreateEtoIcon("Rhino.UI.Resources.svg.render_green.svg", typeof(SvgCommands).Assembly, 24, 24, HostUtils.RunningInDarkMode);
    }

    private bool TryGetSvgDoc([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out ISvgDocument newDoc)
    {
      string data = LightTextEditor.Text;
      newDoc = null;

      // The editable load is tried first; only if it fails is the text tried again as embedded
      // SVG, and either success yields a non-null document.
      var working = SvgViewModel.TryLoadDataAsEditable(data, 48, Model.Options, out newDoc);
      if (working != SvgLoadResult.Success &&
          !SvgViewModel.TryGetEmbeddedSvgDocument(data, 48, out newDoc))
      {
        // Also cleared by the caller on a false return, so the flag is never left at FromEditor
        // after a failed parse.
        State = ChangeState.None;
        return false;
      }

      return true;
    }
  }
}
