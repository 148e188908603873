using System;
using System.Linq;
using Eto.Forms;
using Eto.Drawing;
using Rhino.UI.Controls;
using Rhino;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  /// <summary>
  /// TextEditor allows users to manipulate SVG content via text or graphics
  /// keeping the two interactions in sync.
  /// </summary>
  class SvgTextEditor : Panel
  {
    enum ChangeState
    {
      None,       // Neither editor or document are changing
      FromDocument, // Document is causing changes in editor
      FromEditor,    // User is changing text
    }

    SvgViewModel Model { get; set; }
    TextArea TextEditor { get; set; }
    ChangeState State { get; set; } = ChangeState.None;
    ImageButton StatusButton { get; set; }
    ImageButton ZoomInButton { get; set; }
    ImageButton ZoomOutButton { get; set; }
    ImageButton WrapButton { get; set; }

    internal SvgTextEditor(SvgView view)
    {
      Model = view.Model;

      SetSizing();
      InitLayout();
      InitBindings();
    }

    void SetSizing()
    {
      // A width of -1 lets the layout choose the panel width.
      Width = -1;
    }

    void InitLayout()
    {
      var svgButtonSize = new Size(24, 24);

      var isDarkMode = Runtime.HostUtils.RunningInDarkMode;
      StatusButton = SvgCommands.RegisteredCommands.StatusButton.GetButtonRepresentation(svgButtonSize, true).As(32, 32);
      StatusButton.Enabled = false;
      StatusButton.MaskImageWithBackgroundColorWhenDisabled = false;
      ZoomInButton = SvgCommands.RegisteredCommands.ZoomInButton.GetButtonRepresentation(svgButtonSize, true).As(32, 32);
      ZoomOutButton = SvgCommands.RegisteredCommands.ZoomOutButton.GetButtonRepresentation(svgButtonSize, true).As(32, 32);
      WrapButton = SvgCommands.RegisteredCommands.WrapButton.GetButtonRepresentation(svgButtonSize, true).As(32, 32);

      var topDLayout = new DynamicLayout();
      topDLayout.Spacing = new Size(8, 8);

      topDLayout.BeginHorizontal();
      topDLayout.Add(StatusButton, true);
      topDLayout.Add(ZoomInButton, true);
      topDLayout.Add(ZoomOutButton, true);
      topDLayout.Add(WrapButton, true);
      topDLayout.EndHorizontal();


      var layout = new DynamicLayout();
      layout.Spacing = new Size(8, 8);
      layout.Padding = new Padding(8, 8);

      TextEditor = new TextArea()
      {
        Wrap = false,
        ReadOnly = false
      };
      TextEditor.Size = new Size(-1, -1);
      TextEditor.Font = new Font(FontFamilies.Monospace, 10);
      TextEditor.SpellCheck = false;
      TextEditor.TextReplacements = TextReplacements.None;

      layout.BeginVertical();
      layout.Add(TextEditor, false, true);
      layout.Add(topDLayout, true, false);
      layout.EndVertical();

      Content = layout;
    }

    void InitBindings()
    {
      // The text is filled before TextChanged is subscribed, so the first load is not parsed back
      // into the model.
      UpdateTextFromDocument();

      TextEditor.TextChanged += TextEditor_TextChanged;

      Model.OnElementChange += Model_OnElementChange;

      ZoomInButton.Click += (s, e) =>
      {
        TextEditor.Font = new Font(TextEditor.Font.Typeface, TextEditor.Font.Size + 1, TextEditor.Font.FontDecoration);
      };

      ZoomOutButton.Click += (s, e) =>
      {
        // The size is kept positive, so repeated clicks stop before reaching zero.
        if (TextEditor.Font.Size - 1 <= 0)
          return;
        TextEditor.Font = new Font(TextEditor.Font.Typeface, TextEditor.Font.Size - 1, TextEditor.Font.FontDecoration);
      };

      WrapButton.Click += (s, e) =>
      {
        TextEditor.Wrap = !TextEditor.Wrap;
      };
    }

    void Model_OnElementChange(object sender, EventArgs e)
    {
      // A model change raised by our own edit below would rewrite the text mid-typing; the
      // FromEditor guard stops that echo.
      if (State == ChangeState.FromEditor)
        return;

      // State must be reset afterwards, or every later keystroke would be ignored as a document
      // change.
      State = ChangeState.FromDocument;
      UpdateTextFromDocument();
      State = ChangeState.None;
    }

    /// <summary>
    /// Gets SVG content from document and updates text editor
    /// </summary>
    void UpdateTextFromDocument()
    {
      string svg = null;
      Model?.TryGetSvg(out svg, false);
      // When no SVG can be obtained the text shows a placeholder, which will not parse, so editing
      // it leaves the model unchanged.
      TextEditor.Text = svg ?? "Error!";
    }

    /// <summary>
    /// When text is changed, we attempt to update document
    /// </summary>
    void TextEditor_TextChanged(object sender, EventArgs e)
    {
      // Setting Text from the document fires TextChanged; without this guard the refreshed text
      // would be parsed and pushed back into the model.
      if (State == ChangeState.FromDocument)
        return;

      State = ChangeState.FromEditor;

      string text = TextEditor.Text;

      SvgDocument newDoc = null;

      // On a parse failure the model is left untouched, so a half-typed edit never clears the
      // drawing; only the status icon turns red.
      if (!TryGetSvgDoc(out newDoc))
      {
        State = ChangeState.None;

        StatusButton.Image = ImageResources.CreateEtoIcon(
          "Rhino.UI.Resources.svg.render_red.svg",
          typeof(SvgCommands).Assembly,
          24, 24,
          Runtime.HostUtils.RunningInDarkMode
        );
        return;
      }


      // Existing elements are removed and the parsed ones are added, so the current document
      // object stays in place whenever it already has elements.
      Model.WrapDocumentUpdate(() =>
      {

        // If there is no current document, or it has no elements,
        // we just replace the current doc
        if (Model.CurrentDocument == null)
        {
          Model.CurrentDocument = newDoc;
        }
        else if (Model.CurrentDocument.GetElements().Count > 0)
        {
          // First, remove all elements
          foreach (var element in Model.CurrentDocument.GetElements<InteractiveSvgElement>().ToList())
          {
            Model.CurrentDocument.RemoveElement(element);
          }

          // Then, add all elements from the new document
          foreach (var element in newDoc.GetElements<InteractiveSvgElement>())
          {
            Model.CurrentDocument.AddElementToTop(element);
          }
        }
        else
        {
          Model.CurrentDocument = newDoc;
        }
      });

      State = ChangeState.None;
      StatusButton.Image = ImageResources.CreateEtoIcon(
        "Rhino.UI.Resources.svg.render_green.svg",
        typeof(SvgCommands).Assembly,
        24,
        24,
        Runtime.HostUtils.RunningInDarkMode
      );
    }

    /// <summary>
    /// Depending on whether we find an embedded svg or just svg content,
    /// we'll load that as the current svg
    /// </summary>
    bool TryGetSvgDoc(out SvgDocument newDoc)
    {
      var text = TextEditor.Text;

      newDoc = null;

      // Loading as editable content is tried first; the embedded form is tried only when that
      // fails, and newDoc comes from whichever succeeds.
      if (SvgViewModel.TryLoadDataAsEditable(text, 48, out newDoc) != SvgLoadResult.Success && !SvgViewModel.TryGetEmbeddedSvgDoument(text, out newDoc))
      {
        State = ChangeState.None;
        return false;
      }

      return true;
    }
  }
}
