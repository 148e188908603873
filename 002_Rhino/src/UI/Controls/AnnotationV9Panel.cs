/*
 * Builds the editor used to create and edit annotation text: a rich text area, a font quartet
 * drop-down, bold/italic/underline and other formatting buttons, and fields for height, mask,
 * margins, frame, style and model-space scale. The side panel gets a layout of expanders and a
 * dialog gets a flat table. Each control is bound to an AnnotationV9ViewModel, which
 * SetDataContext swaps in after disabling the previous one and flushing its pending numeric edits.
 * Edits reach the annotation when focus leaves a field, when a Rhino command begins, when object
 * properties are about to be modified, or when objects are deselected. The static
 * AnnotationV9ViewModel.UpdatingContext flag is raised while the panel changes the editor itself,
 * so handlers can ignore those changes. The editor zoom is stored in application settings and
 * shared by every editor.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;

using Eto.Drawing;
using Eto.ExtendedRichTextArea;
using Eto.ExtendedRichTextArea.Model;
using Eto.ExtendedRichTextArea.SpellCheck;
using Eto.Forms;

using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.UI.Annotations;
using Rhino.UI.ObjectProperties;
using Rhino.UI.ViewModels;

using Font = Eto.Drawing.Font;

#pragma warning disable CA1416

namespace Rhino.UI.Controls
{
  // not ready for public consumption yet
  class AnnotationV9Panel : Panel
  {
    /// <summary>
    /// Owned by this panel. It is created in the constructor only when spell checking applies and
    /// is supported, and Dispose detaches and releases it.
    /// </summary>
    Eto.ExtendedRichTextArea.SpellCheck.SpellChecker m_spellChecker;

    // Spell checking is controlled by the "AnnotationSpellCheck" and
    // "AnnotationSpellCheckUppercaseWords" settings; both default to on.
    private static bool SpellCheckEnabled => Rhino.PersistentSettings.RhinoAppSettings.GetBool("AnnotationSpellCheck", true);
    /// <summary>
    /// Both settings are read only in the constructor, so changing either setting affects only
    /// panels built after the change.
    /// </summary>
    private static bool SpellCheckUppercaseWords => Rhino.PersistentSettings.RhinoAppSettings.GetBool("AnnotationSpellCheckUppercaseWords", true);

    /// <summary>
    /// Checked before either setting; a subclass that returns false never gets a spell checker.
    /// </summary>
    protected virtual bool SpellCheckApplies => true;

    /// <summary>
    /// The checker is detached from the text area only if the area still holds this same instance,
    /// so a checker assigned from elsewhere stays in place. Nulling the field afterwards makes a
    /// second Dispose skip this block.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && m_spellChecker != null)
      {
        if (m_textarea?.SpellChecker == m_spellChecker)
          m_textarea.SpellChecker = null;
        m_spellChecker.Dispose();
        m_spellChecker = null;
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Controls whose bindings ControlsUpdateBindings re-reads from the view model when the
    /// selected style changes: the font drop-down, height, model-space scale, font color and the
    /// style label.
    /// </summary>
    protected readonly List<Control> m_eto_controls = new List<Control>();

    // Caches whether a font quartet's named face is a vector-stroke (single-stroke or engraving)
    // typeface, keyed on family + "|" + face name.
    private readonly Dictionary<string, bool> m_slfFamilyFaceIsSlf = new Dictionary<string, bool>(StringComparer.Ordinal);

    /// <summary>
    /// True when the quartet's named face is a vector-stroke (single-stroke or engraving) typeface, cached per family +
    /// face name. The single-stroke branch of DisplayFontSubstitution needs it on every segment.
    /// </summary>
    private bool IsSingleStrokeOrEngraving(string familyName, string faceName)
    {
      // An empty family returns false without touching the cache. A null face name gives the same
      // key as an empty one, so "Arial" with a null face is stored as "Arial|".
      if (string.IsNullOrEmpty(familyName))
        return false;
      // Example: family "Arial" with face "Bold" gives the key "Arial|Bold". The separator keeps
      // ("ab","c") and ("a","bc") apart.
      string key = familyName + "|" + faceName;
      if (m_slfFamilyFaceIsSlf.TryGetValue(key, out bool cached))
        return cached;
      bool result = false;
      // A failed lookup or a thrown exception is cached as false like any other result, so the
      // font is not queried again for this panel's lifetime.
      try
      {
        var rf = UI.Annotations.Functions.RhinoFont(familyName, faceName);
        result = rf != null && (rf.IsSingleStrokeFont || rf.IsEngravingFont);
      }
      catch
      {
        result = false;
      }
      m_slfFamilyFaceIsSlf[key] = result;
      return result;
    }

    /// <summary>
    /// Maps each toggle button type to a 16x16 themed SVG icon.
    /// </summary>
    internal static Image GetImage(ToggleButtonType type)
    {
      switch (type)
      {
        case ToggleButtonType.Bold:
          return Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_textBoldSvg, new Size(16, 16));
        case ToggleButtonType.Italic:
          return Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_textItalicSvg, new Size(16, 16));
        case ToggleButtonType.Underline:
          return Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_underlineSvg, new Size(16, 16));
        case ToggleButtonType.AlignLeft:
          return Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_textLeftSvg, new Size(16, 16));
        case ToggleButtonType.AlignCenter:
          return Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_textCenterSvg, new Size(16, 16));
        case ToggleButtonType.AlignRight:
          return Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_textRightSvg, new Size(16, 16));
        case ToggleButtonType.AlignJustify:
          return Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_textJustifySvg, new Size(16, 16));
        case ToggleButtonType.AlignTop:
          return Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_textTopSvg, new Size(16, 16));
        case ToggleButtonType.AlignMiddle:
          return Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_textMiddleSvg, new Size(16, 16));
        case ToggleButtonType.AlignBottom:
          return Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_textBottomSvg, new Size(16, 16));
        case ToggleButtonType.AlignAuto:
          // Reuse text-middle for the auto alignment glyph.
          return Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_textMiddleSvg, new Size(16, 16));
        case ToggleButtonType.Superscript:
          return Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_superscriptSvg, new Size(16, 16));
        case ToggleButtonType.Subscript:
          return Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_subscriptSvg, new Size(16, 16));
      }

      // Any enum value that the switch does not list yields null, which leaves the button without
      // an image.
      return null;
    }

    /// <summary>
    /// Returns the localized tooltip for each toggle button type, using the same cases as GetImage.
    /// Any other value yields null.
    /// </summary>
    internal static string GetToolTip(ToggleButtonType type)
    {
      switch (type)
      {
        case ToggleButtonType.Bold:
          return Localization.LocalizeString("Bold", 1871);
        case ToggleButtonType.Italic:
          return Localization.LocalizeString("Italic", 1872);
        case ToggleButtonType.Underline:
          return Localization.LocalizeString("Underline", 2595);
        case ToggleButtonType.AlignLeft:
          return Localization.LocalizeString("Align left", 2596);
        case ToggleButtonType.AlignCenter:
          return Localization.LocalizeString("Align center", 2734);
        case ToggleButtonType.AlignRight:
          return Localization.LocalizeString("Align right", 2735);
        case ToggleButtonType.AlignJustify:
          return Localization.LocalizeString("Justify", 4907);
        case ToggleButtonType.AlignTop:
          return Localization.LocalizeString("Align top", 5038);
        case ToggleButtonType.AlignMiddle:
          return Localization.LocalizeString("Align middle", 5074);
        case ToggleButtonType.AlignBottom:
          return Localization.LocalizeString("Align bottom", 5312);
        case ToggleButtonType.AlignAuto:
          return Localization.LocalizeString("Align to leader direction", 5313);
        case ToggleButtonType.Superscript:
          return Localization.LocalizeString("Superscript", 5314);
        case ToggleButtonType.Subscript:
          return Localization.LocalizeString("Subscript", 5315);
      }

      return null;
    }

    /// <summary>
    /// Creates the segmented item through the themed-control helper and passes a setup callback
    /// that assigns the type's icon and tooltip.
    /// </summary>
    protected ButtonSegmentedItem CreateButtonSegmentedItem(ToggleButtonType type)
    {
      return this.CreateThemedControl<ButtonSegmentedItem>(c =>
      {
        c.Image = GetImage(type);
        c.ToolTip = GetToolTip(type);
      });
    }

    /// <summary>
    /// Enabled and Visible are switched together, so a hidden control is also disabled. The null
    /// checks let this run safely whichever fields are set.
    /// </summary>
    public void EnableModelSpaceScaleUI(bool bEnable)
    {
      if (m_model_space_scale_label != null)
      {
        m_model_space_scale_label.Enabled = bEnable;
        m_model_space_scale_label.Visible = bEnable;
      }
      if (m_model_space_scale_numeric != null)
      {
        m_model_space_scale_numeric.Enabled = bEnable;
        m_model_space_scale_numeric.Visible = bEnable;
      }
    }

    /// <summary>
    /// Shows or hides the whole mask group together: type, color, margins with their units, and
    /// frame. mask_color_label and mask_color also have Enabled bound to EnableMarginColorControls,
    /// so a later binding update can set Enabled again independently of this call.
    /// </summary>
    public void EnableMaskUI(bool bEnable)
    {
      if (m_mask_label != null)
      {
        m_mask_label.Enabled = bEnable;
        m_mask_label.Visible = bEnable;
      }
      if (m_mask_drop_down != null)
      {
        m_mask_drop_down.Enabled = bEnable;
        m_mask_drop_down.Visible = bEnable;
      }
      if (mask_color_label != null)
      {
        mask_color_label.Enabled = bEnable;
        mask_color_label.Visible = bEnable;
      }
      if (mask_color != null)
      {
        mask_color.Enabled = bEnable;
        mask_color.Visible = bEnable;
      }
      if (margins_label != null)
      {
        margins_label.Enabled = bEnable;
        margins_label.Visible = bEnable;
      }
      if (mask_frame_label != null)
      {
        mask_frame_label.Enabled = bEnable;
        mask_frame_label.Visible = bEnable;
      }
      if (mask_frame_dropdown != null)
      {
        mask_frame_dropdown.Enabled = bEnable;
        mask_frame_dropdown.Visible = bEnable;
      }
      if (margins_up_down != null)
      {
        margins_up_down.Enabled = bEnable;
        margins_up_down.Visible = bEnable;
      }
      if (margins_units != null)
      {
        margins_units.Enabled = bEnable;
        margins_units.Visible = bEnable;
      }
    }

    /// <summary>
    /// Shows or hides the text-fields button, which only some callers need.
    /// </summary>
    public void EnableTextFieldUI(bool bEnable)
    {
      if (m_show_text_field_button != null)
      {
        m_show_text_field_button.Enabled = bEnable;
        m_show_text_field_button.Visible = bEnable;
      }
    }

    /// <summary>
    /// Shows or hides only the underline toggle. The bold and italic items stay as they are.
    /// </summary>
    public void EnableUnderlineUI(bool bEnable)
    {
      if (m_underlineItem != null)
      {
        m_underlineItem.Enabled = bEnable;
        m_underlineItem.Visible = bEnable;
      }
    }

    /// <summary>
    /// Shows or hides the style label and style drop-down as a pair.
    /// </summary>
    public void EnableAnnotationStyleUI(bool bEnable)
    {
      if (m_annotation_styles_label != null)
      {
        m_annotation_styles_label.Enabled = bEnable;
        m_annotation_styles_label.Visible = bEnable;
      }
      if (m_annotation_styles_drop_down != null)
      {
        m_annotation_styles_drop_down.Enabled = bEnable;
        m_annotation_styles_drop_down.Visible = bEnable;
      }
    }

    /// <summary>
    /// True only when the data context is an AnnotationV9ViewModel in Creation mode; false with no
    /// view model. It is evaluated each time it is read, so the constructor's checks see whatever
    /// DataContext exists at that moment.
    /// </summary>
    protected bool CreateMode
    {
      get
      {
        var vm = DataContext as AnnotationV9ViewModel;
        return vm?.CreateEditProperties == Cep.Creation;
      }
    }

    /// <summary>
    /// Read once in the constructor to set the list buttons' visibility and to decide whether they
    /// join the toolbar row.
    /// </summary>
    protected virtual bool ShowListButtons => true;

    /// <summary>
    /// Read once in the constructor for the superscript/subscript pair, in the same way as the list
    /// buttons.
    /// </summary>
    protected virtual bool ShowSuperSubButtons => true;

    /// <summary>
    /// Defaults to false. The pick-height button is only built when a subclass returns true and the
    /// panel is a dialog.
    /// </summary>
    protected virtual bool ShowPickHeightButton => false;

    /// <summary>
    /// Ctrl+Enter (the platform's common modifier) presses the default button of a hosting
    /// CommandDialog. The handler is attached to both the text area and its Content, and the
    /// e.Handled check stops a second run once the first has acted.
    /// </summary>
    private void OnEditorKeyDownCommitDialog(object sender, KeyEventArgs e)
    {
      if (e.Handled)
        return;
      if (e.Key == Keys.Enter && e.Modifiers == Application.Instance.CommonModifier)
      {
        var dlg = ParentWindow as Forms.CommandDialog;
        if (dlg != null)
        {
          e.Handled = true;
          dlg.DefaultButton?.PerformClick();
        }
      }
    }

    /// <summary>
    /// One-shot handler: it unsubscribes itself first, then commits or discards through
    /// OnTextAreaLostFocus. The text area's next GotFocus subscribes it again.
    /// </summary>
    private void OnBeforeModifyObjects(object sender, EventArgs e)
    {
      ObjectPropertiesViewModel.BeforeModifyObjects -= OnBeforeModifyObjects;
      OnTextAreaLostFocus();
    }

    /// <summary>
    /// Unsubscribes first so the handler never stacks. With no view model, or for RTextEdit, it
    /// returns and stays unsubscribed. Otherwise it commits whichever field still has focus and
    /// subscribes again, because focus stays there and later commands must trigger commits too.
    /// </summary>
    private void OnBeginCommand(object sender, CommandEventArgs e)
    {
      Rhino.Commands.Command.BeginCommand -= OnBeginCommand;

      if (!(DataContext is AnnotationV9ViewModel vm) || e.CommandEnglishName.Equals("RTextEdit"))
        return;

      // OnTextAreaLostFocus removes this handler itself, so adding it back after the call leaves
      // exactly one subscription.
      if (m_textarea.HasFocus)
      {
        OnTextAreaLostFocus();
        Rhino.Commands.Command.BeginCommand += OnBeginCommand;
      }
      else if (m_height_updown.HasFocus)
      {
        OnHeightUpDownLostFocus();
        Rhino.Commands.Command.BeginCommand += OnBeginCommand;
      }
      else if (m_model_space_scale_numeric.HasFocus)
      {
        OnModelSpaceScaleUpDownLostFocus();
        Rhino.Commands.Command.BeginCommand += OnBeginCommand;
      }
    }

    /// <summary>
    /// Chooses between committing and discarding the editor text when the text area is done. Text
    /// panels whose text is empty or whitespace-only discard their uncommitted changes, and every
    /// other case commits the text string.
    /// </summary>
    private void OnTextAreaLostFocus()
    {
      // Don't cancel edit if we won't find the text area again after the text area is
      // out of focus for a moment due to the button being clicked.
      if (m_show_text_field_button_has_just_been_clicked)
        return;

      // Both hooks are removed so each focus session commits once. The text area's GotFocus
      // handler adds them back.
      Rhino.Commands.Command.BeginCommand -= OnBeginCommand;
      ObjectPropertiesViewModel.BeforeModifyObjects -= OnBeforeModifyObjects;

      // Only TextV9Panel discards empty text. Trim makes whitespace-only text count as empty, and
      // other panel types commit even empty text.
      if (this is TextV9Panel && string.IsNullOrEmpty(m_textarea.Document.Text.Trim()))
      {
        // While the font drop-down is open, an emptied text is discarded right away only when
        // the text area didn't have focus as the mouse entered the drop-down; otherwise the
        // discard is deferred until the drop-down is done.
        if (m_fontDropDownIsOpen && rt_font_drop_down.HasFocus && !CreateMode)
        {
          // The result turns on whether the text area had focus when the mouse entered the
          // drop-down. False discards now and true sets the deferred flag. With no view model,
          // !null ?? true gives true and the ?. call does nothing.
          if (!(DataContext as AnnotationV9ViewModel)?.DidTextAreaHaveFocus ?? true)
          {
            (DataContext as AnnotationV9ViewModel)?.CancelPreviewAndDiscardUncommittedChanges();
          }
          else
          {
            // The deferred discard runs later through DiscardDeferredEmptiedText, from
            // DropDownClosed, the drop-down's LostFocus on Windows, or SetDataContext. A refocus
            // of the text area from DropDownClosed cancels it.
            m_emptiedTextDiscardDeferred = true;
          }
          // Returning here keeps the code from falling through to the immediate discard below.
          return;
        }
        (DataContext as AnnotationV9ViewModel)?.CancelPreviewAndDiscardUncommittedChanges();
      }
      else
      {
        (DataContext as AnnotationV9ViewModel)?.CommitTextString();
      }
    }

    // Discards an emptied text whose discard was deferred while the font drop-down was open.
    private void DiscardDeferredEmptiedText()
    {
      // The flag is cleared before the discard call, so a re-entrant call from one of the other
      // callers finds it false and does nothing.
      if (!m_emptiedTextDiscardDeferred)
        return;
      m_emptiedTextDiscardDeferred = false;
      (DataContext as AnnotationV9ViewModel)?.CancelPreviewAndDiscardUncommittedChanges();
    }

    /// <summary>
    /// Removes both hooks, then commits TextHeight with EpsilonEquals as the comparer for the old
    /// and new values and a localized label for the change.
    /// </summary>
    private void OnHeightUpDownLostFocus()
    {
      Rhino.Commands.Command.BeginCommand -= OnBeginCommand;
      ObjectPropertiesViewModel.BeforeModifyObjects -= OnBeforeModifyObjects;
      (DataContext as AnnotationV9ViewModel)?.CommitProperty<Rhino.Geometry.AnnotationBase, double>(
        a => a.TextHeight,
        Rhino.UI.Annotations.Functions.EpsilonEquals,
        Localization.LocalizeString("Text Height property change", 75)
      );
    }

    /// <summary>
    /// Same pattern as the height commit, applied to DimensionScale for the model-space scale
    /// field.
    /// </summary>
    private void OnModelSpaceScaleUpDownLostFocus()
    {
      Rhino.Commands.Command.BeginCommand -= OnBeginCommand;
      ObjectPropertiesViewModel.BeforeModifyObjects -= OnBeforeModifyObjects;
      (DataContext as AnnotationV9ViewModel)?.CommitProperty<Rhino.Geometry.AnnotationBase, double>(
        a => a.DimensionScale,
        Rhino.UI.Annotations.Functions.EpsilonEquals,
        Localization.LocalizeString("Dimension Scale property change", 218)
      );
    }

    /// <summary>
    /// Quartet name shown in the drop-down when it opened. DropDownClosed compares it with the
    /// final choice to detect a real change. It is empty when nothing was selected.
    /// </summary>
    private string ControlFontFaceName = "";
    /// <summary>
    /// Three states: -1 means not yet computed, 0 means no properties-editor parent was found, and
    /// 1 means one was found. AlignInOnSize fills it in on first use.
    /// </summary>
    private int _inPropertiesEditorPanel = -1;

    // Controls whose width follows the style drop-down when the panel is resized.
    protected List<Control> controlsToAlign = new List<Control>();

    /// <summary>
    /// Cache filled by FormatItem, keyed by quartet name, of whether the quartet's regular face can
    /// draw its own name in the drop-down.
    /// </summary>
    Dictionary<string, bool> s_fontContainsNameGlyphs = new Dictionary<string, bool>();

    /// <summary>
    /// focusOnShow makes a dialog focus the text on load. inPanel selects the side-panel layout.
    /// runningTextObject drops the style row, the mask rows and the text-fields button, and uses
    /// plain labels.
    /// </summary>
    public AnnotationV9Panel(bool focusOnShow, bool inPanel = false, bool runningTextObject = false)
    {
      // Width appears broken on Mac.
      if (Rhino.Runtime.HostUtils.RunningOnOSX && inPanel)
      {
        Width = 260; // This seems to be the width that matches Windows
      }

      // When any Rhino document closes, the preview conduit is detached from every view model for
      // that document.
      RhinoDoc.CloseDocument += (s, e) =>
      {
        PreviewDisplayConduitV9.Instance.AttachToViewModel(e.Document, null);
      };

      m_runningTextObject = runningTextObject;

      m_in_panel = inPanel;
      m_focusOnShow = focusOnShow;

      // The text area is created first because the spell checker, bindings and handlers below all
      // attach to it.
      m_textarea = new ExtendedRichTextArea();

      // All three conditions must hold. SpellCheckApplies is checked first, so a subclass that
      // opts out never reads the settings.
      if (SpellCheckApplies && SpellCheckEnabled && SpellChecker.IsSupported)
      {
        try
        {
          m_spellChecker = new SpellChecker
          {
            CheckTypes = TextCheckTypes.Word,
            CheckUppercaseWords = SpellCheckUppercaseWords,
          };
          m_textarea.SpellChecker = m_spellChecker;
        }
        catch
        {
          // Spell check is best-effort; fall back to no spell checking.
          m_spellChecker = null;
        }
      }

      // Called with each display font the editor is about to use. Fonts that are not vector-stroke
      // are returned unchanged. Vector-stroke fonts keep their size and decoration but take the
      // default Rhino font's typeface; a 12-pt underlined single-stroke run shows as 12-pt
      // underlined default type. If the default font cannot be converted, the original font is
      // kept.
      m_textarea.DisplayFontSubstitution = displayFont =>
      {
        // Single-stroke and engraving fonts are shown in the editor with the default font's typeface.
        if (displayFont == null || !IsSingleStrokeOrEngraving(displayFont.FamilyName, displayFont.Typeface?.Name))
          return displayFont;
        var defaultEto = Rhino.UI.Annotations.Functions.FontToEto(Rhino.UI.Annotations.Functions.DefaultRhinoFont, FontDecoration.None);
        if (defaultEto?.Typeface == null)
          return displayFont;
        return new Font(defaultEto.Typeface, displayFont.Size, displayFont.FontDecoration);
      };

      // One-paragraph document holding VariesString. SetDataContext shows it as the placeholder
      // when the view model's text string is null, and GotFocus swaps it out.
      m_variesPlaceholder = new Document();
      m_variesPlaceholder.Add(
        new ParagraphElement
        {
          Text = AnnotationViewModel.VariesString
        }
      );

      // Sync both the RichTextArea content and the panel content.
      m_textarea.BindDataContext(
        c => c.Document,
        (AnnotationV9ViewModel m) => m.ExtendedRichTextAreaDocument
      );

      // Caret moves caused by the panel's own context updates are ignored. Only user moves mark
      // the text area as clicked, which the bold/italic/underline ItemClick handler checks.
      m_textarea.CaretIndexChanged += (s, e) =>
      {
        if (!AnnotationV9ViewModel.UpdatingContext)
          m_textAreaClickedSinceLoad = true;
      };

      // Same rule as the caret handler: only selection changes made outside a context update count
      // as user interaction.
      m_textarea.SelectionChanged += (s, e) =>
      {
        if (!AnnotationV9ViewModel.UpdatingContext)
          m_textAreaClickedSinceLoad = true;
      };

      // Zooms only when the modifiers exactly equal Ctrl (Windows) or the Application key (Mac).
      // The factor is 1.1 to the power of the wheel delta: from 1.0, a delta of 2 gives 1.21. At a
      // limit the clamped value equals the old one and nothing is rescaled, but the event is still
      // marked handled.
      m_textarea.MouseWheel += (s, e) =>
      {
        if (e.Modifiers != EditorZoomModifier)
          return;
        e.Handled = true;
        double oldZoom = EditorTextZoom;
        // ClampZoom keeps the result in 0.25 to 10.0. From 0.25 with a delta of -1, the result
        // clamps back to 0.25.
        double newZoom = ClampZoom(oldZoom * Math.Pow(1.1, e.Delta.Height));
        if (Math.Abs(newZoom - oldZoom) < 0.000001)
          return;
        EditorTextZoom = newZoom;
        // The document is scaled by the ratio new/old, because its sizes already include the old
        // zoom. From 1.1 to 1.21 the factor is 1.1.
        ZoomEditorText(newZoom / oldZoom);
      };

      // Modifier+0 resets the zoom. HasFlag accepts extra modifiers here, unlike the exact match
      // the wheel handler requires.
      m_textarea.KeyDown += (s, e) =>
      {
        if (e.Modifiers.HasFlag(EditorZoomModifier) && e.Key == Keys.D0)
        {
          e.Handled = true;
          ResetEditorTextZoom();
        }
      };

      // Attached to the text area and, below, to its Content, so Ctrl+Enter is seen whichever one
      // receives the key.
      m_textarea.KeyDown += OnEditorKeyDownCommitDialog;

      if (m_textarea.Content != null)
        m_textarea.Content.KeyDown += OnEditorKeyDownCommitDialog;

      // The reset-zoom menu item is added after each document change because the context menu may
      // be new; AddZoomResetMenuItem skips it if already present.
      m_textarea.DocumentChanged += (s, e) =>
      {
        AddZoomResetMenuItem();

        // A document change reloads the per-attribute Size values from the model and drops any
        // transient text zoom applied via ZoomEditorText. Rescale to the panel-wide setting.
        double currentZoom = EditorTextZoom;
        // No rescale is needed at zoom 1.0. Otherwise a stored zoom of 1.5 scales freshly loaded
        // model sizes by 1.5.
        if (Math.Abs(currentZoom - 1.0) > 0.000001)
          ZoomEditorText(currentZoom);
      };

      // When the "varies" placeholder is showing, focus replaces it with the view model's focus
      // text appended as a paragraph. If that text is null, the placeholder is only removed.
      m_textarea.GotFocus += (s, e) =>
      {
        // Swap out placeholder text.
        if (m_textarea.Placeholder != null)
        {
          var content = (DataContext as AnnotationV9ViewModel)?.GetEditorTextOnFocus();

          m_textarea.Placeholder = null;

          if (content != null)
          {
            m_textarea.Document.Add(
              new ParagraphElement
              {
                Text = content
              }
            );

            // The caret is moved on a later pass of the event loop, after focus handling is done,
            // so it lands at the end of the newly added paragraph.
            Application.Instance.AsyncInvoke(() =>
            {
              m_textarea.CaretIndex = m_textarea.Document.Length;
            });
          }
        }
      };

      // Commit hooks are wired only outside creation. Focusing the text subscribes BeginCommand
      // and BeforeModifyObjects, so starting a command or a properties change commits the text
      // first.
      if (!CreateMode)
      {
        m_textarea.GotFocus += (s, e) =>
        {
          Rhino.Commands.Command.BeginCommand += OnBeginCommand;
          ObjectPropertiesViewModel.BeforeModifyObjects += OnBeforeModifyObjects;

          // When a text panel gains focus with empty text, the editor document is pushed to the
          // annotation at once.
          if (this is TextV9Panel && !CreateMode && string.IsNullOrEmpty(m_textarea.Document.Text.Trim()))
          {
            (DataContext as AnnotationV9ViewModel)?.ApplyEditorDocumentToAnnotation();
          }
        };

        // Losing focus commits the text, or discards it when it is empty (see
        // OnTextAreaLostFocus).
        m_textarea.LostFocus += (s, e) =>
        {
          OnTextAreaLostFocus();
        };
      }

      // Binding to the selection's attributes. The superscript and subscript items reuse it
      // through Child.
      var rtb = Binding.Property<ExtendedRichTextArea, Attributes>(r => r.SelectionAttributes);

      // The same HasFocus getter is bound twice, once on GotFocus and once on LostFocus, so
      // RichTextAreaHasFocus is refreshed both when focus arrives and when it leaves. Neither
      // binding has a setter on the control side.
      m_textarea.BindDataContext(
        Binding.Delegate<ExtendedRichTextArea, bool>(
          c => c.HasFocus,
          null,
          (c, eh) => c.GotFocus += eh,
          (c, eh) => c.GotFocus -= eh
        ),
        Binding.Property<bool>("RichTextAreaHasFocus")
        );

      m_textarea.BindDataContext(
        Binding.Delegate<ExtendedRichTextArea, bool>(
          c => c.HasFocus,
          null,
          (c, eh) => c.LostFocus += eh,
          (c, eh) => c.LostFocus -= eh
        ),
        Binding.Property<bool>("RichTextAreaHasFocus")
        );

      // The selected text is pushed only toward the view model, on every selection change.
      m_textarea.BindDataContext(
        Binding.Delegate<ExtendedRichTextArea, string>(
          c => c.SelectionText,
          null,
          (c, eh) => c.SelectionChanged += eh,
          (c, eh) => c.SelectionChanged -= eh),
        Binding.Property<string>("SelectedText"),
        DualBindingMode.OneWayToSource);

      // Copies the formatting at the selection start into the view model's font name and its bold,
      // italic and underline flags. It is skipped during context updates so the panel's own
      // changes do not feed back.
      m_textarea.SelectionAttributesChanged += (s, e) =>
      {
        if (AnnotationV9ViewModel.UpdatingContext)
          return;
        var vm = DataContext as AnnotationV9ViewModel;
        if (vm == null)
          return;
        var attributesAtSelectionStart = m_textarea.SelectionAttributes;
        string selectionFamilyName = attributesAtSelectionStart?.Family?.Name;
        string selectionFaceName = attributesAtSelectionStart?.Typeface?.Name;
        if (selectionFamilyName != null && selectionFaceName != null)
        {
          // A family that the view model lists as a missing quartet is reported by name. Otherwise
          // the installed quartet is looked up, and an empty name is used when the lookup fails.
          string missingQuartetName = vm.GetMissingFontQuartetName(selectionFamilyName);
          if (missingQuartetName != null)
          {
            vm.SetSelectedMissingFont(missingQuartetName);
          }
          else
          {
            string installedQuartetName = Rhino.UI.Annotations.Functions.RhinoFont(selectionFamilyName, selectionFaceName)?.QuartetName ?? "";
            vm.SetSelectedInstalledFont(installedQuartetName);
          }
        }

        FontTypeface selectedTypeface = attributesAtSelectionStart?.Typeface;
        // Read after the SetSelected* calls, so any change they made to the quartet name is used
        // below.
        string quartetName = vm.SelectedFontQuartetName;
        // Bold means the typeface equals the quartet's bold or bold-italic member, and italic
        // means its italic or bold-italic member. A typeface equal to the bold-italic member
        // therefore sets both flags.
        vm.FontIsBold = TypefaceIsQuartetVariant(selectedTypeface, quartetName, true, false) || TypefaceIsQuartetVariant(selectedTypeface, quartetName, true, true);
        vm.FontIsItalic = TypefaceIsQuartetVariant(selectedTypeface, quartetName, false, true) || TypefaceIsQuartetVariant(selectedTypeface, quartetName, true, true);
        // Missing attributes or a missing font count as not underlined.
        vm.FontIsUnderlined = attributesAtSelectionStart?.Font?.Underline ?? false;
      };

      // Outside creation, the new view model's document is remembered and the preview conduit
      // follows the view model. A null view model detaches the conduit and keeps the previous
      // m_doc.
      DataContextChanged += (a, b) =>
      {
        var vm = DataContext as AnnotationV9ViewModel;

        if (!CreateMode)
        {
          if (vm != null)
            m_doc = vm.Document;

          PreviewDisplayConduitV9.Instance.AttachToViewModel(m_doc, vm);
        }
      };

      // Running text objects get a plain label with no override emphasis. Other panels get an
      // emphasized label bound to IsFontOverridden.
      var labelFont = LabelText(Localization.LocalizeString("Font:", 190));
      var family_label = runningTextObject ?
        new Label { Text = labelFont } :
        NewEmphasizedLabel(labelFont);

      if (!runningTextObject)
        family_label.BindDataContext<bool>("Emphasize", nameof(AnnotationV9ViewModel.IsFontOverridden));
      family_label.BindDataContext<string>("ToolTip", nameof(AnnotationV9ViewModel.FontDisplaySubstitutionTooltip));

      // Ctrl+double-click on the font label writes the view model's text runs to the command line
      // between "=====" lines. The raw text string is added when the text was not created with
      // runs.
      family_label.MouseDoubleClick += (s, e) =>
      {
        if (e.Modifiers == Keys.Control)
        {
          if (DataContext is AnnotationV9ViewModel vm)
          {
            RhinoApp.WriteLine("=====");
            bool woftr = vm.WasCreatedWithTextRuns;
            var runs = vm.GetTextRuns();
            if (runs is not null)
            {
              RhinoApp.WriteLine($"TextRuns (cr:{woftr}) count:{runs.Length}:");
              for (int i = 0; i < runs.Length; i++)
              {
                Rhino.Geometry.TextRun run = runs[i];
                RhinoApp.WriteLine($"type {run.RunType}: \"{run.Text}\"");
              }
            }
            if (woftr is false)
              RhinoApp.WriteLine(vm.TextString);
            RhinoApp.WriteLine("=====");
          }
        }
      };

      // Items are FontQuartet objects, keyed and shown by quartet name, so SelectedKey binds
      // straight to SelectedFontQuartetName.
      rt_font_drop_down = new DropDown
      {
        ItemKeyBinding = Binding.Delegate<FontQuartet, string>(f => f.QuartetName),
        ItemTextBinding = Binding.Delegate<FontQuartet, string>(f => f.QuartetName),
        Width = DialogNumericWidth
      };

      m_eto_controls.Add(rt_font_drop_down);

      rt_font_drop_down.BindDataContext<IEnumerable<object>>("DataStore", nameof(AnnotationV9ViewModel.FontQuartets));
      rt_font_drop_down.SelectedKeyBinding.BindDataContext(nameof(AnnotationV9ViewModel.SelectedFontQuartetName));

      rt_font_drop_down.BindDataContext<string>("ToolTip", nameof(AnnotationV9ViewModel.FontDisplaySubstitutionTooltip));

      // Records the quartet shown at opening and marks the drop-down as open, which
      // OnTextAreaLostFocus checks.
      rt_font_drop_down.DropDownOpening += OnFontDropDownOpening;

      // Order matters on close. The choice is pushed to the view model, the typeface is applied,
      // non-empty text is committed, focus returns only if the quartet changed, empty documents
      // take the font as default, and any deferred discard runs last.
      rt_font_drop_down.DropDownClosed += (o, e) =>
      {
        var vm = DataContext as AnnotationV9ViewModel;
        var selectedQuartet = rt_font_drop_down.SelectedValue as FontQuartet;
        m_fontDropDownIsOpen = false;
        if (selectedQuartet != null && vm != null)
        {
          vm.SelectedFontQuartetName = selectedQuartet.QuartetName;
        }
        // Choosing the quartet that was already selected, while the text has rich formatting,
        // re-assigns the unchanged name after setting ForceFontNameUpdateEvenIfSameFontSelected.
        if (selectedQuartet != null && ControlFontFaceName == selectedQuartet.QuartetName && vm?.HasRtfFormatting == true)
        {
          vm.ForceFontNameUpdateEvenIfSameFontSelected = true;
          vm.SelectedFontQuartetName = vm.SelectedFontQuartetName;
        }
        if (vm?.SelectedFont != null)
        {
          // The selection typeface follows the chosen font, so typing continues in it.
          m_textarea.SelectionAttributes.Typeface = vm.SelectedFont.Typeface;
        }
        // Only non-empty text is committed here. Empty text is handled by the deferred discard at
        // the end.
        if (!string.IsNullOrEmpty(m_textarea.Document.Text.Trim()))
        {
          vm?.CommitTextString();
        }
        if (vm?.DidTextAreaHaveFocus == true)
        {
          vm.DidTextAreaHaveFocus = false;
          // Only refocus if the selection actually changed.
          if (selectedQuartet != null && ControlFontFaceName != selectedQuartet.QuartetName)
          {
            // Returning focus to the text area means editing continues, so a pending discard of
            // the emptied text is cancelled first.
            m_emptiedTextDiscardDeferred = false;
            m_textarea.Focus();
          }
        }

        vm.UserInteractingWithFontDropDown = false;

        // For an empty document, the chosen typeface, size and underline become the document
        // defaults under UpdatingContext, so the change is not synced back as an edit. The
        // selection typeface is then set for the first typed character.
        if (vm?.SelectedFont != null && string.IsNullOrEmpty(m_textarea.Document.Text.Trim()))
        {
          // Empty text: make the chosen font the document default so typing starts with it.
          AnnotationV9ViewModel.UpdatingContext = true;
          var defaultAttributes = m_textarea.Document.DefaultAttributes;
          defaultAttributes.Typeface = vm.SelectedFont.Typeface;
          defaultAttributes.Size = vm.SelectedFont.Size;
          defaultAttributes.Underline = vm.SelectedFont.Underline;
          AnnotationV9ViewModel.UpdatingContext = false;
          m_textarea.SelectionAttributes = new Attributes { Typeface = vm.SelectedFont.Typeface };
        }

        // Runs only if the deferred discard survived the refocus check above.
        DiscardDeferredEmptiedText();
      };

      // On Windows, SetFamilyPlusFaceNameAction tracks keyboard focus on the drop-down. On Mac it
      // tracks the mouse hovering over it instead (see MouseEnter and MouseLeave).
      if (Rhino.Runtime.HostUtils.RunningOnWindows)
      {
        rt_font_drop_down.GotFocus += (s, e) =>
        {
          var vm = DataContext as AnnotationV9ViewModel;
          if (vm != null)
            vm.SetFamilyPlusFaceNameAction = true;
        };
        rt_font_drop_down.LostFocus += (s, e) =>
        {
          var vm = DataContext as AnnotationV9ViewModel;
          if (vm != null)
            vm.SetFamilyPlusFaceNameAction = false;
          // Leaving the drop-down without a change may not fire DropDownClosed, so discard a
          // deferred emptied text here unless focus went back to the text area.
          if (!m_textarea.HasFocus)
            DiscardDeferredEmptiedText();
        };
      }

      // Runs before the drop-down takes focus. It records whether the caret is at the end and
      // whether the text area had focus or a discard is already pending; OnTextAreaLostFocus and
      // DropDownClosed both read that flag.
      rt_font_drop_down.MouseEnter += (s, e) =>
      {
        SetIsCursorAtEndOfBuffer();
        var vm = DataContext as AnnotationV9ViewModel;
        if (vm != null)
        {
          vm.DidTextAreaHaveFocus = m_textarea.HasFocus || m_emptiedTextDiscardDeferred;
          if (Rhino.Runtime.HostUtils.RunningOnOSX)
          {
            vm.SetFamilyPlusFaceNameAction = true;
          }
        }
      };

      // Leaving the drop-down clears the caret-at-end flag, and on Mac also the family-plus-face
      // flag.
      rt_font_drop_down.MouseLeave += (s, e) =>
      {
        var vm = DataContext as AnnotationV9ViewModel;
        if (vm != null)
        {
          vm.IsCursorAtEndOfBuffer = false;
          if (Rhino.Runtime.HostUtils.RunningOnOSX)
          {
            vm.SetFamilyPlusFaceNameAction = false;
          }
        }
      };

      // Draws each quartet name in its own font when the font is ordinary (not engraving,
      // single-stroke or symbol) and its typeface covers every character code from the lowest to
      // the highest in the display name. The answer is cached per name, and failures are cached as
      // false so the item keeps the drop-down's default font.
      rt_font_drop_down.FormatItem += (s, e) =>
      {
        var rootRenderFont = e.Font;
        var fontName = e.Item?.ToString();
        if (rootRenderFont is null || string.IsNullOrEmpty(fontName))
          return;
        Font explodedRenderFont = null;
        if (!s_fontContainsNameGlyphs.TryGetValue(fontName, out bool fontContainsNameGlyphs))
        {
          try
          {
            var rhinoFont = Functions.RhinoFont(fontName, false, false);
            if (rhinoFont is not null && !rhinoFont.IsEngravingFont && !rhinoFont.IsSingleStrokeFont && !rhinoFont.IsSymbolFont)
            {
              explodedRenderFont = rhinoFont.ToEto(rootRenderFont.Size, FontDecoration.None);
              if (explodedRenderFont?.Typeface is not null)
              {
                if (explodedRenderFont.Typeface.IsSymbol)
                {
                  fontContainsNameGlyphs = false;
                }
                else
                {
                  string fontNameForDisplay = rt_font_drop_down.ItemTextBinding.GetValue(e.Item);
                  if (!string.IsNullOrEmpty(fontNameForDisplay))
                  {
                    // The range spans from the name's smallest character to its largest. For
                    // "Arial" that is 'A' (65) to 'r' (114), so the whole block 65-114 must be
                    // covered, not just the letters used.
                    Range<int> fontNameRange = new Range<int>(fontNameForDisplay.Min(), fontNameForDisplay.Max());
                    fontContainsNameGlyphs = explodedRenderFont.Typeface.HasCharacterRange(fontNameRange);
                  }
                }
              }
            }
            else
            {
              fontContainsNameGlyphs = false;
            }
          }
          catch
          {
            fontContainsNameGlyphs = false;
          }
          s_fontContainsNameGlyphs[fontName] = fontContainsNameGlyphs;
        }
        if (fontContainsNameGlyphs)
        {
          // On a cache hit no font was built above, so it is created here before use.
          explodedRenderFont ??= Functions.RhinoFont(fontName, false, false).ToEto(rootRenderFont.Size, FontDecoration.None);
          e.Font = explodedRenderFont;
        }
      };

      // Resolves the selected quartet's member for the given bold/italic combination and applies
      // it as the selection typeface. It does nothing for an empty or "varies" quartet, or when
      // conversion yields no typeface.
      Action<bool, bool> applyQuartetTypeface = (bold, italic) =>
      {
        string qn = (DataContext as AnnotationV9ViewModel)?.SelectedFontQuartetName;
        if (string.IsNullOrEmpty(qn) || qn == AnnotationV9ViewModel.VariesString)
          return;
        var tf = Functions.RhinoFont(qn, bold, italic);
        var eto = tf != null ? Functions.FontToEto(tf, FontDecoration.None) : null;
        if (eto?.Typeface != null)
          m_textarea.SelectionAttributes.Typeface = eto.Typeface;
      };

      ButtonSegmentedItem boldItem = CreateButtonSegmentedItem(ToggleButtonType.Bold);
      // Selected follows FontIsBold one way. When the binding itself changes the button, the view
      // model already matches, so SelectedChanged returns early and only user toggles apply a
      // typeface.
      boldItem.BindDataContext(c => c.Selected, (AnnotationV9ViewModel m) => m.FontIsBold, DualBindingMode.OneWay);
      boldItem.SelectedChanged += (s, e) =>
      {
        var vm = DataContext as AnnotationV9ViewModel;
        if (vm == null)
          return;
        // Nothing to do when the view model already matches the button.
        if (vm.FontIsBold == boldItem.Selected)
          return;
        // Example: with italic on, turning bold on applies the quartet's bold-italic member.
        applyQuartetTypeface(boldItem.Selected, vm.FontIsItalic);
      };

      // The bold button is disabled when the view model reports that bold cannot be changed for
      // the current font.
      boldItem.BindDataContext(c => c.Enabled, (AnnotationV9ViewModel m) => m.IsBoldChangeable);

      ButtonSegmentedItem italicItem = CreateButtonSegmentedItem(ToggleButtonType.Italic);
      italicItem.BindDataContext(c => c.Selected, (AnnotationV9ViewModel m) => m.FontIsItalic, DualBindingMode.OneWay);
      italicItem.SelectedChanged += (s, e) =>
      {
        var vm = DataContext as AnnotationV9ViewModel;
        if (vm == null)
          return;
        // Nothing to do when the view model already matches the button.
        if (vm.FontIsItalic == italicItem.Selected)
          return;
        applyQuartetTypeface(vm.FontIsBold, italicItem.Selected);
      };
      // Italic mirrors bold, keeping the current bold state when choosing the member: with bold
      // on, italic picks bold-italic.
      italicItem.BindDataContext(c => c.Enabled, (AnnotationV9ViewModel m) => m.IsItalicChangeable);

      // Underline is a decoration rather than a quartet member, so there is no typeface logic
      // here. ItemClick sets the selection's Underline directly.
      m_underlineItem = CreateButtonSegmentedItem(ToggleButtonType.Underline);
      m_underlineItem.BindDataContext(c => c.Selected, (AnnotationV9ViewModel m) => m.FontIsUnderlined, DualBindingMode.OneWay);

      // Multiple selection lets bold, italic and underline toggle independently of one another.
      var sb = new SegmentedButton
      {
        Items = { boldItem, italicItem, m_underlineItem },
        SelectionMode = SegmentedSelectionMode.Multiple,
        Style = "nofocusnoborder"
      };

      // The border emphasis shows when bold, italic or underline is overridden.
      var import = new EmphasizedBorderControl<SegmentedButton>(sb);
      import.BindDataContext<bool>("Emphasize", nameof(AnnotationV9ViewModel.IsBoldItalicOrUnderlineOverridden));

      import.Control.ItemClick += (s, e) =>
      {
        // Button order sets the meaning of the index: 0 is bold, 1 is italic, and any other index
        // is underline. The matching Set*Action flag is raised before each value is assigned.
        if (DataContext is AnnotationV9ViewModel vm)
        {
          // In the side panel, if the user has not moved the caret or selection since the context
          // was set, the view model's RichTextAreaHasFocus is cleared before applying the toggle.
          if (m_in_panel && !m_textAreaClickedSinceLoad)
          {
            vm.RichTextAreaHasFocus = false;
          }

          int index = e.Index;
          if (index == 0)
          {
            vm.SetBoldAction = true;
            vm.FontIsBold = e.Item.Selected;
          }
          else if (index == 1)
          {
            vm.SetItalicAction = true;
            vm.FontIsItalic = e.Item.Selected;
          }
          else
          {
            vm.SetUnderlineAction = true;
            vm.FontIsUnderlined = e.Item.Selected;
            m_textarea.SelectionAttributes.Underline = e.Item.Selected;
          }

          // The selected font's typeface is applied to the selection after every toggle.
          if (vm?.SelectedFont != null)
          {
            m_textarea.SelectionAttributes.Typeface = vm.SelectedFont.Typeface;
          }
        }
        // The caret-at-end flag is refreshed after the click.
        SetIsCursorAtEndOfBuffer();
      };

      var heightLabel = LabelText(Localization.LocalizeString("Height:", 9));
      var height_label = runningTextObject ?
        new Label { Text = heightLabel } :
        NewEmphasizedLabel(heightLabel);

      // Only panels that are not running text objects show override emphasis on the height label.
      if (!runningTextObject)
        height_label.BindDataContext<bool>("Emphasize", nameof(AnnotationV9ViewModel.IsTextHeightOverridden));

      // Windows and Mac differ on how they treat TextChanged events, so use one or the other depending on platform.

      var height_updown = new NumericUpDownWithUnitParsing(true);
      // In the side panel, this field's width follows the style drop-down on resize.
      controlsToAlign.Add(height_updown);
      // The "varies" text disappears once the user changes the value.
      height_updown.HideAlternateTextWhenValueChanges = true;

      // On Windows, focus subscribes the commit hooks and LostFocus commits. Elsewhere a commit
      // happens when typing or stepping finishes, with no hooks.
      if (!CreateMode)
      {
        if (Rhino.Runtime.HostUtils.RunningOnWindows)
        {
          height_updown.GotFocus += (s, e) =>
          {
            Rhino.Commands.Command.BeginCommand += OnBeginCommand;
            ObjectPropertiesViewModel.BeforeModifyObjects += OnBeforeModifyObjects;
          };

          height_updown.LostFocus += (s, e) =>
          {
            OnHeightUpDownLostFocus();
          };
        }
        else
        {
          height_updown.TextChangingDone += (s, e) =>
          {
            OnHeightUpDownLostFocus();
          };

          height_updown.SteppingDone += (s, e) =>
          {
            OnHeightUpDownLostFocus();
          };
        }
      }
      // Stored so OnBeginCommand can check whether the height field holds focus.
      m_height_updown = height_updown;

      // Three decimals, a step of 0.5, and no values below zero.
      height_updown.DecimalPlaces = 3;
      height_updown.Increment = 0.5;
      height_updown.MinValue = 0.0;
      height_updown.AlternateText = AnnotationV9ViewModel.VariesString;
      m_eto_controls.Add(height_updown);

      // The "varies" text shows while the view model marks the text height as invalid.
      height_updown.BindDataContext(c => c.IsAlternateTextVisible, (AnnotationV9ViewModel m) => m.IsTextHeightInvalid);
      height_updown.BindDataContext(c => c.Value, (AnnotationV9ViewModel m) => m.TextHeight);

      var height_label_postfix = new Label
      {
        VerticalAlignment = VerticalAlignment.Center
      };

      // Shows the name of the unit system next to the value.
      height_label_postfix.BindDataContext(c => c.Text, (AnnotationV9ViewModel m) => m.TextHeightUnitSystem);

      Button pick_button = null;
      // The pick button exists only in dialogs whose subclass enables it, and it is visible only
      // during creation.
      if (ShowPickHeightButton && !m_in_panel)
      {
        var icon = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_pickSvg, new Size(20, 20));
        pick_button = new Button
        {
          ToolTip = Localization.LocalizeString("Select text height", 4899),
          Image = icon,
          Width = 22
        };
        pick_button.BindDataContext(c => c.Visible, (AnnotationV9ViewModel m) => m.IsCreation);
        pick_button.Click += (s, e) =>
        {
          // The callback sets TextHeight only when the pick returns a height, so a cancelled pick
          // leaves it unchanged.
          EtoExtensions.PushPickButton(this, (w, ea) =>
          {
            var vm = DataContext as AnnotationV9ViewModel;
            if (vm == null)
              return;
            if (TextHeightPicker.TryPick(out double height))
              vm.TextHeight = height;
          });
          // Return focus to the editor once picking is done.
          Application.Instance.AsyncInvoke(() => m_textarea.Focus());
        };
      }

      // The mask group starts here. Its label emphasizes an override of the mask type.
      m_mask_label = NewEmphasizedLabel(Localization.LocalizeString("Mask:", 10));
      m_mask_label.BindDataContext<bool>("Emphasize", nameof(AnnotationV9ViewModel.IsMaskOverriden));

      m_mask_drop_down = new DropDown();
      m_mask_drop_down.BindDataContext<IEnumerable<object>>("DataStore", nameof(AnnotationV9ViewModel.MaskTypeList));
      m_mask_drop_down.SelectedValueBinding.BindDataContext(nameof(AnnotationV9ViewModel.SelectedMaskType));

      mask_color_label = NewEmphasizedLabel(Localization.LocalizeString("Mask color:", 5584));
      mask_color_label.BindDataContext<bool>("Enabled", nameof(AnnotationV9ViewModel.EnableMarginColorControls));

      // Alpha is editable. The value reaches EtoMaskColor only after the text-changing delay, so
      // rapid drags push fewer updates.
      mask_color = new ColorPicker();
      mask_color.AllowAlpha = true;
      mask_color.BindDataContext<bool>("Enabled", nameof(AnnotationV9ViewModel.EnableMarginColorControls));
      mask_color.BindDataContext(
        Binding.Property<Color>("Value").AfterDelay(Rhino.UI.Runtime.Settings.TextChangingEventsDelay, true),
        Binding.Property<Color>(nameof(AnnotationV9ViewModel.EtoMaskColor))
      );

      // Mask margins use the same numeric limits as height: three decimals, a step of 0.5, and a
      // minimum of 0.
      margins_up_down = new NumericUpDownWithUnitParsing(true)
      {
        DecimalPlaces = 3,
        Increment = 0.5,
        MinValue = 0.0,
        AlternateText = AnnotationV9ViewModel.VariesString,
      };
      controlsToAlign.Add(margins_up_down);
      margins_up_down.HideAlternateTextWhenValueChanges = true;
      // Embedding detection is left to the numeric control.
      margins_up_down.AutoDetectPropertyPanelEmbedding = true;

      margins_up_down.BindDataContext(c => c.IsAlternateTextVisible, (AnnotationV9ViewModel m) => m.IsMaskOffsetInvalid);
      margins_up_down.ValueBinding.BindDataContext(nameof(AnnotationV9ViewModel.MaskOffset));

      margins_label = NewEmphasizedLabel(Localization.LocalizeString("Mask margins:", 5));
      margins_label.BindDataContext<bool>("Emphasize", nameof(AnnotationV9ViewModel.IsMaskOffsetOverridden));

      margins_units = new Label
      {
        VerticalAlignment = VerticalAlignment.Center
      };
      // Margins use the same unit label as text height. Enabled is bound to EnableMarginControls.
      margins_units.BindDataContext(c => c.Text, (AnnotationV9ViewModel m) => m.TextHeightUnitSystem);
      margins_units.BindDataContext<bool>("Enabled", nameof(AnnotationV9ViewModel.EnableMarginControls));

      mask_frame_label = NewEmphasizedLabel(Localization.LocalizeString("Frame around text:", 103));
      mask_frame_label.BindDataContext<bool>("Emphasize", nameof(AnnotationV9ViewModel.IsMaskFrameOverriden));

      // Frame choices come from MaskFramesList, and the selection is bound to SelectedMaskFrame.
      mask_frame_dropdown = new DropDown();
      mask_frame_dropdown.BindDataContext<IEnumerable<object>>("DataStore", nameof(AnnotationV9ViewModel.MaskFramesList));
      mask_frame_dropdown.SelectedValueBinding.BindDataContext(nameof(AnnotationV9ViewModel.SelectedMaskFrame));

      // Model-space scale follows the height field's pattern: emphasis on override, "varies" text,
      // and the same commit wiring per platform.
      m_model_space_scale_label = NewEmphasizedLabel(Localization.LocalizeString("Model space scale:", 74));
      m_model_space_scale_label.BindDataContext(c => c.Emphasize, (AnnotationV9ViewModel m) => m.IsModelSpaceScaleOverridden);

      m_model_space_scale_numeric = new NumericUpDownWithUnitParsing(true);
      m_model_space_scale_numeric.HideAlternateTextWhenValueChanges = true;

      if (!CreateMode)
      {
        if (Rhino.Runtime.HostUtils.RunningOnWindows)
        {
          m_model_space_scale_numeric.GotFocus += (s, e) =>
          {
            Rhino.Commands.Command.BeginCommand += OnBeginCommand;
            ObjectPropertiesViewModel.BeforeModifyObjects += OnBeforeModifyObjects;
          };

          m_model_space_scale_numeric.LostFocus += (s, e) =>
          {
            OnModelSpaceScaleUpDownLostFocus();
          };
        }
        else
        {
          m_model_space_scale_numeric.TextChangingDone += (s, e) =>
          {
            OnModelSpaceScaleUpDownLostFocus();
          };

          m_model_space_scale_numeric.SteppingDone += (s, e) =>
          {
            OnModelSpaceScaleUpDownLostFocus();
          };
        }
      }

      m_model_space_scale_numeric.DecimalPlaces = 3;
      m_model_space_scale_numeric.Increment = 0.5;
      m_model_space_scale_numeric.MinValue = 0.0;
      m_model_space_scale_numeric.AlternateText = AnnotationV9ViewModel.VariesString;
      // This width is set in every layout. The dialog block below sets it again along with the
      // other numeric fields.
      m_model_space_scale_numeric.Width = DialogNumericWidth;
      m_eto_controls.Add(m_model_space_scale_numeric);

      m_model_space_scale_numeric.BindDataContext(c => c.IsAlternateTextVisible, (AnnotationV9ViewModel m) => m.IsModelSpaceScaleInvalid);
      m_model_space_scale_numeric.BindDataContext(c => c.Value, (AnnotationV9ViewModel m) => m.ModelSpaceScale);

      // Font color picker bound to FontColor. It is in m_eto_controls, so a style change refreshes
      // it.
      var color_updown = new ColorPicker();
      color_updown.ValueBinding.BindDataContext(nameof(AnnotationV9ViewModel.FontColor));
      m_eto_controls.Add(color_updown);

      m_annotation_styles_label = NewEmphasizedLabel(Localization.LocalizeString("Style:", 8));
      var annotation_styles_drop_down = new DropDown();
      // The style drop-down placed in the layouts. Its width is fixed only in dialogs.
      m_annotation_styles_drop_down = new AnnotationV9PanelStylesDropDown();
      if (!m_in_panel)
      {
        m_annotation_styles_drop_down.Width = DialogNumericWidth;
      }
      m_annotation_styles_label.BindDataContext<bool>("Emphasize", nameof(AnnotationV9ViewModel.IsStyleOverride));
      m_eto_controls.Add(m_annotation_styles_label);
      annotation_styles_drop_down.BindDataContext<IEnumerable<object>>("DataStore", nameof(AnnotationV9ViewModel.AnnotationStyleNames));
      annotation_styles_drop_down.SelectedKeyBinding.BindDataContext(nameof(AnnotationV9ViewModel.ParentDimensionStyleName));

      // Changing the parent style refreshes every control in m_eto_controls from the view model,
      // because the style can supply new font, height and scale values.
      annotation_styles_drop_down.SelectedKeyChanged += (o, ea) =>
      {
        ControlsUpdateBindings();
      };

      // Rows depend on mode. Dialogs that are not running text objects get a style row. Every mode
      // gets height. Mask rows are added unless running a text object. The scale row appears here
      // only in dialogs; the panel places it in the Style expander instead.
      var fields_layout = new TableLayout
      {
        Spacing = new Size(5, 5),
        Padding = new Padding(0)
      };

      if (!m_in_panel)
      {
        height_updown.Width = DialogNumericWidth;
        margins_up_down.Width = DialogNumericWidth;
        m_model_space_scale_numeric.Width = DialogNumericWidth;
      }

      if (!m_in_panel && !m_runningTextObject)
      {
        fields_layout.Rows.Add(new TableRow(tc(m_annotation_styles_label), tc(m_annotation_styles_drop_down)));
      }

      if (m_in_panel)
      {
        fields_layout.Rows.Add(new TableRow(tc(height_label), tc(height_updown)));
      }
      else
      {
        // Dialog height cell: the field, its unit label, and the pick button when one exists.
        // DialogNumericCell skips null controls.
        fields_layout.Rows.Add(new TableRow(height_label, DialogNumericCell(height_updown, height_label_postfix, pick_button)));
      }

      if (!m_runningTextObject)
      {
        fields_layout.Rows.Add(new TableRow(tc(m_mask_label), tc(m_mask_drop_down)));
        fields_layout.Rows.Add(new TableRow(tc(mask_color_label), tc(mask_color)));
        if (m_in_panel)
        {
          fields_layout.Rows.Add(new TableRow(tc(margins_label), tc(margins_up_down)));
        }
        else
        {
          fields_layout.Rows.Add(new TableRow(margins_label, DialogNumericCell(margins_up_down, margins_units)));
        }
        if (!m_in_panel)
        {
          fields_layout.Rows.Add(new TableRow(m_model_space_scale_label, DialogNumericCell(m_model_space_scale_numeric)));
        }
        fields_layout.Rows.Add(new TableRow(mask_frame_label, mask_frame_dropdown));
      }

      // FieldsLayout is always set, but DialogFieldsLayout is null in the panel. The dialog branch
      // below therefore relies on it.
      FieldsLayout = fields_layout;
      DialogFieldsLayout = m_in_panel ? null : fields_layout;

      var annotationStyleDetailsLayout = new TableLayout
      {
        Padding = new Padding(0)
      };
      annotationStyleDetailsLayout.Rows.Add(new TableRow(fields_layout));
      AnnotationStyleDetailsLayout = annotationStyleDetailsLayout;

      // Action buttons

      m_show_text_field_button = new ImageButton
      {
        ToolTip = Localization.LocalizeString("Text fields", 201),
      };
      // The button's width is set to its height so it stays square.
      this.ApplyTheme(m_show_text_field_button, c => c.Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_textFunctionSvg, new Size(16, 16)));
      m_show_text_field_button.Width = m_show_text_field_button.Height;

      m_show_text_field_button.Click += (object sender, EventArgs e) =>
      {
        // This flag makes OnTextAreaLostFocus ignore the focus loss caused by the text-fields form
        // opening.
        m_show_text_field_button_has_just_been_clicked = true;

        var document = this.DataContext as AnnotationV9ViewModel;
        string token = document.ShowTextFieldsForm(this);

        // A non-blank token from the form is inserted at the caret and committed. A blank result,
        // including a cancelled form, discards uncommitted changes.
        if (!string.IsNullOrWhiteSpace(token))
        {
          m_textarea.InsertText(token);
          document.CommitTextString();
        }
        else
        {
          document.CancelPreviewAndDiscardUncommittedChanges();
        }

        m_show_text_field_button_has_just_been_clicked = false;
      };

      m_list_numbered_button = new ImageButton
      {
        ToolTip = Localization.LocalizeString("Insert ordered list", 3244)
      };
      this.ApplyTheme(m_list_numbered_button, c => c.Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_listNumberedSvg, new Size(16, 16)));
      m_list_numbered_button.Width = m_list_numbered_button.Height;

      // Turns the current selection into a numbered list and returns focus to the editor.
      m_list_numbered_button.Click += (sender, e) =>
      {
        ReplaceSelectionWithList(ListType.Ordered);
      };

      m_list_bulleted_button = new ImageButton
      {
        ToolTip = Localization.LocalizeString("Insert unordered list", 3245)
      };
      this.ApplyTheme(m_list_bulleted_button, c => c.Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_listBulletedSvg, new Size(16, 16)));
      m_list_bulleted_button.Width = m_list_bulleted_button.Height;

      // Turns the current selection into a bulleted list and returns focus to the editor.
      m_list_bulleted_button.Click += (sender, e) =>
      {
        ReplaceSelectionWithList(ListType.Unordered);
      };


      // The editor's width is pushed to TextControlWrapWidth, so wrapping matches what the user
      // sees.
      m_textarea.BindDataContext<int>("Size.Width", nameof(AnnotationV9ViewModel.TextControlWrapWidth), DualBindingMode.OneWayToSource);

      // A document change writes the editor's bindings back to the view model, except when an
      // alignment button caused it or a context update is running. The alignment flag is cleared
      // every time, so it skips only one change.
      m_textarea.DocumentChanged += (sender, e) =>
        {
          if (!horizontalAlignButtonClicked && !AnnotationV9ViewModel.UpdatingContext)
            m_textarea.UpdateBindings(BindingUpdateMode.Source);
          horizontalAlignButtonClicked = false;
        };

      m_stack_button = new ImageButton
      {
        ToolTip = Localization.LocalizeString("Toggle stacking brackets", 134)
      };
      this.ApplyTheme(m_stack_button, c => c.Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_stackedFractionSvg, new Size(16, 16)));
      m_stack_button.Width = m_stack_button.Height;

      m_stack_button.Click += (sender, args) =>
      {
        // The selection is replaced only when the toggle succeeds, so failed text stays as it was.
        if (UI.Annotations.V9Functions.TryToggleStackedBrackets(m_textarea.SelectionText, out var stacked))
          m_textarea.SelectionText = stacked;
      };

      // Facilitates XOR behaviour for Superscript and Subscript.
      ButtonSegmentedItem superscriptItem = CreateButtonSegmentedItem(ToggleButtonType.Superscript);
      // Both items are bound to the selection's Superscript and Subscript attributes.
      superscriptItem.Bind(c => c.Selected, m_textarea, rtb.Child(a => a.Superscript));

      ButtonSegmentedItem subscriptItem = CreateButtonSegmentedItem(ToggleButtonType.Subscript);
      subscriptItem.Bind(c => c.Selected, m_textarea, rtb.Child(a => a.Subscript));

      var supsub_sb = new SegmentedButton { Items = { superscriptItem, subscriptItem } };
      supsub_sb.SelectionMode = SegmentedSelectionMode.Multiple;
      supsub_sb.Style = "nofocusnoborder";

      var supsub_im = new EmphasizedBorderControl<SegmentedButton>(supsub_sb);
      supsub_im.Emphasize = false;

      // Clicking one item deselects the other, so at most one is on. A click on superscript (index
      // 0) clears subscript.
      supsub_im.Control.ItemClick += (s, e) =>
      {
        if (e.Index == 0)
        {
          subscriptItem.Selected = false;
        }
        else
        {
          superscriptItem.Selected = false;
        }
      };

      // Case conversion buttons
      Button case_uppercase_button = null;
      Button case_lowercase_button = null;
      Button case_capitalize_button = null;
      Button case_invert_button = null;

      // Case buttons exist only for text and leader panels. For other panels the variables stay
      // null.
      if (this is TextV9Panel || this is LeaderV9Panel)
      {
        case_uppercase_button = new Button
        {
          Text = "A",
          MinimumSize = new Size(48, 0),
        };
        case_uppercase_button.ToolTip = Localization.LocalizeString("Uppercase", 4);
        // Each case button is disabled when capitalisation cannot be edited, and each click runs
        // CaseOp with its conversion.
        case_uppercase_button.BindDataContext<bool>("Enabled", nameof(AnnotationV9ViewModel.CanCapitalisationBeEdited));

        case_uppercase_button.Click += (sender, args) =>
        {
          CaseOp(m_textarea, ToUppercase, DataContext as AnnotationV9ViewModel);
        };


        case_lowercase_button = new Button
        {
          Text = "a",
          MinimumSize = new Size(48, 0),
        };
        case_lowercase_button.ToolTip = Localization.LocalizeString("Lowercase", 55);
        case_lowercase_button.BindDataContext<bool>("Enabled", nameof(AnnotationV9ViewModel.CanCapitalisationBeEdited));

        case_lowercase_button.Click += (sender, args) =>
        {
          CaseOp(m_textarea, ToLowercase, DataContext as AnnotationV9ViewModel);
        };


        case_capitalize_button = new Button
        {
          Text = "Abc",
          MinimumSize = new Size(48, 0),
        };
        case_capitalize_button.ToolTip = Localization.LocalizeString("Capitalize words", 57);
        case_capitalize_button.BindDataContext<bool>("Enabled", nameof(AnnotationV9ViewModel.CanCapitalisationBeEdited));

        case_capitalize_button.Click += (sender, args) =>
        {
          CaseOp(m_textarea, UppercaseWords, DataContext as AnnotationV9ViewModel);
        };

        case_invert_button = new Button
        {
          Text = "A-a",
          MinimumSize = new Size(48, 0),
        };
        case_invert_button.ToolTip = Localization.LocalizeString("Invert case", 58);
        case_invert_button.BindDataContext<bool>("Enabled", nameof(AnnotationV9ViewModel.CanCapitalisationBeEdited));

        case_invert_button.Click += (sender, args) =>
        {
          CaseOp(m_textarea, Invertcase, DataContext as AnnotationV9ViewModel);
        };
      }
      // The bottom padding of 5 separates the text section from what follows.
      TextAreaLayout = new TableLayout
      {
        Spacing = new Size(5, 5),
        Padding = new Padding(0, 0, 0, 5)
      };

      // The symbol button is given the text area.
      m_text_symbol_button = new TextSymbolButton(m_textarea);

      // Three placements for the font row. In the panel it goes into TextAreaLayout with a
      // stretching drop-down. When DialogFontNextToEditor is set it is exposed as DialogFontRow
      // and DialogCaseButtonsRow for the subclass to place. Otherwise it joins DialogFieldsLayout,
      // with the case buttons below.
      if (m_in_panel)
      {
        var font_drop = new TableRow(family_label, new TableCell(rt_font_drop_down, true) { ScaleWidth = true });
        TextAreaLayout.Rows.Add(new TableLayout(font_drop) { Spacing = new Size(5, 0) });
      }
      else if (DialogFontNextToEditor)
      {
        DialogFontRow = new TableRow(family_label, rt_font_drop_down);
        var case_buttons = new TableLayout
        {
          Spacing = new Size(5, 0)
        };
        // The trailing null cell takes the spare width, so the case buttons stay packed on the
        // left.
        case_buttons.Rows.Add(new TableRow(case_uppercase_button, case_lowercase_button, case_capitalize_button, case_invert_button, null));
        DialogCaseButtonsRow = new TableRow(
          new Label
          {
            Text = Localization.LocalizeString("Change case", 427),
            VerticalAlignment = VerticalAlignment.Center
          },
          case_buttons);
      }
      else
      {
        DialogFieldsLayout.Rows.Add(new TableRow(family_label, rt_font_drop_down));
        if (this is TextV9Panel || this is LeaderV9Panel)
        {
          var case_buttons = new TableLayout
          {
            Spacing = new Size(5, 0),
            Rows =
              {
                new TableRow
                {
                  Cells = { case_uppercase_button, case_lowercase_button, case_capitalize_button, case_invert_button }
                },
              }
          };
          TextAreaLayout.Rows.Add(new TableLayout(new TableRow(case_buttons, null)));
        }
      }

      m_list_numbered_button.Visible = ShowListButtons;
      m_list_bulleted_button.Visible = ShowListButtons;
      supsub_im.Visible = ShowSuperSubButtons;

      // Toolbar order: bold/italic/underline, a divider in the panel, the text-fields button
      // unless running a text object, stack, lists, superscript/subscript, symbols, then a null
      // cell that takes the spare width.
      var BoldItalicUnderlineButtonsRow = new TableRow();
      BoldItalicUnderlineButtonsRow.Cells.Add(import);
      if (m_in_panel)
      {
        BoldItalicUnderlineButtonsRow.Cells.Add(new Divider());
      }
      if (!m_runningTextObject)
        BoldItalicUnderlineButtonsRow.Cells.Add(m_show_text_field_button);
      BoldItalicUnderlineButtonsRow.Cells.Add(m_stack_button);
      if (ShowListButtons)
      {
        BoldItalicUnderlineButtonsRow.Cells.Add(m_list_numbered_button);
        BoldItalicUnderlineButtonsRow.Cells.Add(m_list_bulleted_button);
      }
      if (ShowSuperSubButtons)
      {
        BoldItalicUnderlineButtonsRow.Cells.Add(supsub_im);
      }
      BoldItalicUnderlineButtonsRow.Cells.Add(m_text_symbol_button);
      BoldItalicUnderlineButtonsRow.Cells.Add(null);
      FontBoldItalicUnderlineButtonsRow = new TableLayout
      {
        Spacing = m_in_panel ? Size.Empty : new Size(5, 0),
        Rows = { BoldItalicUnderlineButtonsRow }
      };
      TextAreaLayout.Rows.Add(FontBoldItalicUnderlineButtonsRow);

      // Let the editor fill vertically on Mac and in dialogs.
      bool fill_text_buttons_vertically = Rhino.Runtime.HostUtils.RunningOnOSX || (!m_in_panel);

      // The editor row takes the spare height on Mac and in dialogs.
      TextAreaLayout.Rows.Add(new TableRow { Cells = { m_textarea }, ScaleHeight = fill_text_buttons_vertically });

      Button edit_style_button = null;
      // The Edit Style and Match buttons exist only in the panel, and Match is visible only in the
      // properties panel.
      if (m_in_panel)
      {
        edit_style_button = new Button
        {
          Text = Localization.LocalizeString("Edit Style", 365) + "..."
        };
        edit_style_button.Click += (s, e) =>
        {
          (DataContext as AnnotationV9ViewModel)?.DisplayDocumentPropertiesPage();
        };
        m_match_annotation_button = new Button
        {
          Text = Localization.LocalizeString("Match", 59)
        };
        m_match_annotation_button.ToolTip = Localization.LocalizeString("Match the selected annotation(s) to another one", 5304);
        m_match_annotation_button.BindDataContext<bool>("Visible", nameof(AnnotationV9ViewModel.InProperiesPanel));
        m_match_annotation_button.Click += (object sender, EventArgs args) =>
        {
          (DataContext as AnnotationV9ViewModel)?.UpdateAnnotationToMatch();
        };
      }

      m_dimstyle_len_units_label = NewEmphasizedLabel(Localization.LocalizeString("Unit - Format", 128));
      m_dimstyle_len_units_label.BindDataContext(c => c.Emphasize, (AnnotationV9ViewModel m) => m.PrimaryDimensionLengthDisplayIsOverridden);

      // Items are DimensionLengthDisplayInfo objects, keyed by name and shown by their localized
      // description.
      m_dimstyle_len_units_control = new DropDown
      {
        ItemKeyBinding = Binding.Delegate<DimensionLengthDisplayInfo, string>(lu => lu.DimensionLengthDisplayName),
        ItemTextBinding = Binding.Delegate<DimensionLengthDisplayInfo, string>(lu => lu.LocalizedDescription),
      };
      m_dimstyle_len_units_control.BindDataContext<IEnumerable<object>>("DataStore", nameof(AnnotationV9ViewModel.DimensionLengthDisplayInfos));
      m_dimstyle_len_units_control.SelectedKeyBinding.BindDataContext((AnnotationV9ViewModel m) => m.PrimaryDimensionLengthDisplay);

      if (m_in_panel)
      {
        // In the panel, text and leader panels add the units row, visible only while the text has
        // measurable fields.
        if (this is LeaderV9Panel || this is TextV9Panel)
        {
          m_dimstyle_len_units_label.BindDataContext(c => c.Visible, (AnnotationV9ViewModel vm) => vm.TextHasMeasurableTextFields);
          m_dimstyle_len_units_control.BindDataContext(c => c.Visible, (AnnotationV9ViewModel vm) => vm.TextHasMeasurableTextFields);

          TextAreaLayout.Rows.Add(new TableLayout()
          {
            Rows = {
              m_dimstyle_len_units_label,
              m_dimstyle_len_units_control,
              null,
            }
          });
        }
      }

      MainLayout = new RhinoPropertiesPageTableLayout();
      ExpanderTableLayout = new TableLayout();

      // The panel stacks a Style expander (style, scale, Edit Style and Match) and a Text expander
      // (style fields above the editor). A dialog places the fields above a text section that
      // takes the spare height.
      if (m_in_panel)
      {
        TextAreaLayout.Padding = new Padding(0);
        TextAreaLayout.Rows.Insert(0, AnnotationStyleDetailsLayout);
        var annotationStyleSubLayout = new TableLayout
        {
          Spacing = new Size(5, 5),
          Padding = new Padding(0)
        };
        annotationStyleSubLayout.Rows.Add(new TableRow(tc(m_annotation_styles_label), tc(m_annotation_styles_drop_down)));
        annotationStyleSubLayout.Rows.Add(new TableRow(m_model_space_scale_label, m_model_space_scale_numeric));
        annotationStyleSubLayout.Rows.Add(new TableLayout(new TableRow[]
        {
          new TableRow(new TableCell[] { edit_style_button, null }),
          new TableRow(new TableCell[] { m_match_annotation_button, null })
        }));
        ExpanderTableLayout.Rows.Add(NewEmphasizedExpander(Localization.LocalizeString("Style", 5367), null, annotationStyleSubLayout, expand: true));

        TextAreaExpander = NewEmphasizedExpander(Localization.LocalizeString("Text", 258), null, TextAreaLayout, expand: true);
        ExpanderTableLayout.Rows.Add(TextAreaExpander);

        MainLayout.Rows.Add(ExpanderTableLayout);
      }
      else
      {
        MainLayout.Rows.Add(AnnotationStyleDetailsLayout);
        MainLayout.Rows.Add(new TableRow { Cells = { TextAreaLayout }, ScaleHeight = true });
      }

      if (!fill_text_buttons_vertically)
      {
        MainLayout.Rows.Add(null); // This allows the wider alignment buttons to stay at the top
      }

      // The layout assembled above becomes the panel's visible content.
      Content = MainLayout;

      // Only show size changed when in the panel
      if (m_in_panel)
      {
        SizeChanged += AnnotationPanel_SizeChanged;
      }
      else
      {
        SizeChanged -= AnnotationPanel_SizeChanged;
      }

      // When the editor loads, the view model rebuilds the document. A dialog then focuses the
      // editor, first selecting all of a non-empty text in Edit or Unknown mode. Unknown mode also
      // refreshes from the annotation.
      m_textarea.LoadComplete += (s, e) =>
      {
        if (!(DataContext is AnnotationV9ViewModel vm))
          return;

        // Load/edit/behavior update.
        vm.UpdateDocument();

        if (!m_in_panel)
        {
          if (m_focusOnShow && !string.IsNullOrEmpty(vm.TextString))
          {
            if ((vm.CreateEditProperties == Cep.Edit) || (vm.CreateEditProperties == Cep.Unknown))
              m_textarea.Selection = m_textarea.Document.GetRange(0, m_textarea.Document.Length);
          }
          m_textarea.Focus();
        }

        if (vm.CreateEditProperties == Cep.Unknown)
          vm.RefreshFromAnnotation();
      };
    }

    /// <summary>
    /// Set from the view model outside creation. It is used for the preview conduit and to match
    /// deselect events by runtime serial number.
    /// </summary>
    RhinoDoc m_doc;
    protected readonly ExtendedRichTextArea m_textarea;
    readonly Document m_variesPlaceholder;

    protected readonly DropDown rt_font_drop_down;
    /// <summary>
    /// Kept as a field so OnBeginCommand can test its focus.
    /// </summary>
    NumericUpDownWithUnitParsing m_height_updown;

    protected readonly bool m_runningTextObject;
    EmphasizedLabel m_model_space_scale_label;
    NumericUpDownWithUnitParsing m_model_space_scale_numeric;

    EmphasizedLabel m_mask_label = null;
    DropDown m_mask_drop_down = null;
    EmphasizedLabel mask_color_label = null;
    ColorPicker mask_color = null;
    EmphasizedLabel margins_label = null;
    EmphasizedLabel mask_frame_label = null;
    DropDown mask_frame_dropdown = null;
    NumericUpDownWithUnitParsing margins_up_down = null;
    Label margins_units = null;

    ImageButton m_show_text_field_button;
    /// <summary>
    /// True only while the text-fields form is open from its button.
    /// </summary>
    bool m_show_text_field_button_has_just_been_clicked = false;
    ImageButton m_list_numbered_button;
    ImageButton m_list_bulleted_button;
    protected ImageButton m_stack_button;
    protected Button m_match_annotation_button;

    protected TextSymbolButton m_text_symbol_button;

    /// <summary>
    /// Assigned once in the constructor. EnableUnderlineUI shows and hides it.
    /// </summary>
    readonly ButtonSegmentedItem m_underlineItem;
    EmphasizedLabel m_annotation_styles_label;
    AnnotationV9PanelStylesDropDown m_annotation_styles_drop_down;

    protected bool m_in_panel;
    protected bool m_focusOnShow;
    // Set once the caret or selection changes outside a data context update;
    // reset on each data context assignment.
    bool m_textAreaClickedSinceLoad = false;
    // Set while the font drop-down is open so that the text area's LostFocus can defer
    // discarding an emptied text.
    bool m_fontDropDownIsOpen = false;

    // Set when discarding an emptied text was deferred while the font drop-down was open.
    bool m_emptiedTextDiscardDeferred = false;

    /// <summary>
    /// The label and drop-down for dimension length display, shown only in the panel for text and
    /// leader panels.
    /// </summary>
    protected EmphasizedLabel m_dimstyle_len_units_label;
    protected DropDown m_dimstyle_len_units_control;

    protected TableLayout MainLayout;
    protected TableLayout TextAreaLayout;

    protected EmphasizedExpander TextAreaExpander = null;

    protected TableLayout AnnotationStyleDetailsLayout = null;
    protected TableLayout ExpanderTableLayout = null;

    protected TableRow FontBoldItalicUnderlineButtonsRow = null;

    /// <summary>
    /// Checked and cleared by the DocumentChanged handler that writes editor bindings back to the
    /// view model.
    /// </summary>
    protected bool horizontalAlignButtonClicked;
    protected bool insideSegmentedButton;

    /// <summary>
    /// Null in the panel and equal to the fields table in dialogs.
    /// </summary>
    protected TableLayout DialogFieldsLayout { get; private set; }
    protected TableLayout FieldsLayout { get; private set; }

    /// <summary>
    /// Width for dialog numeric fields, the font drop-down and drop-downs that have no width.
    /// </summary>
    protected const int DialogNumericWidth = 100;

    const int DialogTextBoxMinimumLines = 3;

    /// <summary>
    /// Left indent for expanders in the side panel.
    /// </summary>
    const int expanderLeftPadding = 15;
    const int expanderRightPadding = 0;

    /// <summary>
    /// Subclasses return true to take the font and case rows as DialogFontRow and
    /// DialogCaseButtonsRow instead of the default dialog placement.
    /// </summary>
    protected virtual bool DialogFontNextToEditor => false;
    protected TableRow DialogFontRow { get; private set; }
    protected TableRow DialogCaseButtonsRow { get; private set; }

    /// <summary>
    /// Builds a single row: the input, any non-null trailing controls, then a null cell that
    /// absorbs extra width so the input keeps its own width.
    /// </summary>
    protected TableLayout DialogNumericCell(Control input, params Control[] trailing)
    {
      var row = new TableRow(input);
      foreach (var c in trailing)
      {
        if (c != null)
          row.Cells.Add(c);
      }
      row.Cells.Add(null);  // consume extra width
      return new TableLayout
      {
        Spacing = new Size(5, -1),
        Rows = { row }
      };
    }

    /// <summary>
    /// When the panel loads, the dialog sizes itself to its content once, then fixes that width as
    /// the minimum. The minimum height lets the editor shrink to about three lines: with the dialog
    /// 400 high, a preferred editor height of 200 and 20-pixel lines, it shrinks by 140 to 260. A
    /// negative difference shrinks nothing.
    /// </summary>
    internal void SizeDialogToContent(Window dialog)
    {
      dialog.Resizable = true;
      LoadComplete += (s, e) =>
      {
        // Fix dialog minimum height and width.
        dialog.AutoSize = true;
        dialog.AutoSize = false;
        var lineHeight = m_textarea.Document.DefaultFont.LineHeight;
        float fixedHeight = m_textarea.GetPreferredSize().Height - 3 * lineHeight;
        var sizeBeforeMinimum = dialog.Size;
        dialog.MinimumSize = new Size(sizeBeforeMinimum.Width, sizeBeforeMinimum.Height - (int)Math.Max(0, Math.Floor(fixedHeight)));
      };
    }

    /// <summary>Finds the widest of the labels and unifies the width so they align against the editor.</summary>
    /// <param name="topTables">TableLayouts that only have children as tablerows.</param>
    /// <param name="sectionTables">TableLayouts that only have children as sectionTables.</param>
    protected void AlignDialogLabelColumns(IEnumerable<TableLayout> topTables, IEnumerable<TableLayout> sectionTables)
    {
      // Dialog-only. The measurement waits for LoadComplete, when the controls can report
      // preferred sizes.
      if (m_in_panel)
        return;

      LoadComplete += (s, e) =>
      {
        // Give drop-downs and text boxes without a width the dialog's numeric width before
        // measuring label widths.
        foreach (var dropDown in topTables.Concat(sectionTables)
          .SelectMany(t => t.Children)
          .Where(c => (c is DropDown || c is TextBox) && c.Width <= 0))
        {
          // Drop-downs and text boxes without a width first get the numeric width, so the layout
          // is measured with them at that size.
          dropDown.Width = DialogNumericWidth;
        }

        var topLabels = (topTables.SelectMany(t => t.Rows).Select(r => r.Cells.FirstOrDefault()?.Control)).Where(c => c != null).ToList();
        var secondaryLabels = FirstColumnControls(sectionTables).ToList();

        var firstTopPreferredLength = topLabels.Select(PreferredWidth).DefaultIfEmpty(0).Max();

        // Labels inside sections are indented by DialogSectionIndent.
        var maxLabelWidth = Math.Max(firstTopPreferredLength, secondaryLabels.Select(c => PreferredWidth(c) + DialogSectionIndent).DefaultIfEmpty(0).Max());

        foreach (var topLabelWidget in topLabels)
        {
          topLabelWidget.Width = maxLabelWidth;
        }
        foreach (var secondaryLabelWidget in secondaryLabels)
        {
          // Section labels get the common width minus the indent (75 in the example), so their
          // right edges line up with the top labels.
          secondaryLabelWidget.Width = maxLabelWidth - DialogSectionIndent;
        }
      };
    }

    /// <summary>
    /// Section padding per platform. NewEmphasizedExpander applies it to dialog sections and adds
    /// its left value to DialogSectionIndent.
    /// </summary>
    protected static Padding DialogSectionPadding =>
      Rhino.Runtime.HostUtils.RunningOnOSX ?
      new Padding(14, 2, 0, 9) :
      new Padding(14, 0, 0, 1);
    /// <summary>
    /// Zero until NewEmphasizedExpander builds a dialog section. The last section built sets the
    /// value.
    /// </summary>
    protected int DialogSectionIndent { get; private set; }

    /// <summary>
    /// In the panel, cells scale so a label and its control share the width. Dialog cells keep
    /// their natural width.
    /// </summary>
    protected TableCell tc(Control ctrl)
    {
      var tc = new TableCell(ctrl, false);
      if (m_in_panel)
        tc.ScaleWidth = true;
      return tc;
    }

    /// <summary>
    /// True when controls are aligned on resize: always on Mac; elsewhere decided once from
    /// the parent chain and its PropertiesEditorPanel type check.
    /// </summary>
    private bool AlignInOnSize
    {
      get
      {
        if (Rhino.Runtime.HostUtils.RunningOnOSX)
          return true;
        // The parent chain is walked on first use only. A parent matches when its type is
        // PropertiesEditorPanel or a type PropertiesEditorPanel derives from. The result stays
        // cached even if the panel is later reparented, and a panel with no parent yet caches 0.
        if (_inPropertiesEditorPanel < 0)
        {
          _inPropertiesEditorPanel = 0;
          var propertiesEditorTypeToCheckParentsInCaseWeAreInPropertiesPanel = typeof(ObjectProperties.PropertiesEditorPanel);
          for (var p = Parent; _inPropertiesEditorPanel < 1 && p is not null; p = p.Parent)
          {
            if (p.GetType().IsAssignableFrom(propertiesEditorTypeToCheckParentsInCaseWeAreInPropertiesPanel))
            { _inPropertiesEditorPanel = 1; }
          }
        }
        // Aligns only when no matching parent was found.
        return _inPropertiesEditorPanel == 0;
      }
    }

    /// <summary>
    /// Only subscribed in the panel. When AlignInOnSize holds, each control in controlsToAlign is
    /// resized from the style drop-down's width.
    /// </summary>
    private void AnnotationPanel_SizeChanged(object sender, EventArgs e)
    {
      if (!AlignInOnSize)
        return;

      foreach (var c in controlsToAlign)
      {
        // Numeric controls follow the style drop-down's width; the others are 5 narrower.
        int width = c is NumericUpDownWithUnitParsing ? m_annotation_styles_drop_down.Width : m_annotation_styles_drop_down.Width - 5;
        // Numeric fields take the drop-down's width and others take 5 less, with a floor of 1. At
        // a width of 180 the results are 180 and 175; at 3, the others become 1.
        c.Width = width > 0 ? width : 1; // keep the width positive
      }
    }

    /// <summary>
    /// Checks whether a typeface is the quartet member with the requested bold/italic state,
    /// comparing face and family names ordinally (case-sensitive) against that member's English
    /// names. It returns false for a null typeface, an empty or "varies" quartet, or a missing
    /// member.
    /// </summary>
    private static bool TypefaceIsQuartetVariant(FontTypeface tf, string quartetName, bool wantBold, bool wantItalic)
    {
      if (tf == null || string.IsNullOrEmpty(quartetName) || quartetName == AnnotationV9ViewModel.VariesString)
        return false;
      var target = DocObjects.Font.FromQuartetProperties(quartetName, wantBold, wantItalic);
      if (target == null)
        return false;
      if (string.CompareOrdinal(tf.Name, target.EnglishFaceName) != 0)
        return false;
      return string.CompareOrdinal(tf.Family?.Name, target.EnglishFamilyName) == 0;
    }

    private void SetIsCursorAtEndOfBuffer()
    {
      // The end index counts text with Environment.NewLine removed. On Windows "ab\r\ncd" gives 4,
      // so a focused caret at 4 or beyond counts as at the end. Without focus the flag is always
      // false.
      if (DataContext is AnnotationV9ViewModel vm)
      {
        var idx = m_textarea.CaretIndex;
        var lastIndex = m_textarea.Document.Text.Replace(Environment.NewLine, "").Length;
        vm.IsCursorAtEndOfBuffer = m_textarea.HasFocus && idx >= lastIndex;
      }
    }

    /// <summary>
    /// Call this function from the constructor of the custom panel to add
    /// the text area controls to the bindings.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="mTextarea"></param>
    /// <param name="gettextstring">
    /// The view model property that supplies the text string shown in the text area.
    /// </param>
    protected void SetTextAreaBindings<T>(RichTextArea mTextarea, Expression<Func<T, string>> gettextstring) where T : AnnotationV9ViewModel
    {
      // These bindings target an Eto RichTextArea passed by a subclass, not the extended editor.
      // Here plain text flows one way into PlainText.
      mTextarea.BindDataContext(
        c => c.Text,
        (AnnotationV9ViewModel m) => m.PlainText,
        DualBindingMode.OneWayToSource
      );

      mTextarea.BindDataContext(
        Binding.Delegate<RichTextArea, string>(
          c => c.SelectedText,
          null,
          (c, eh) => c.SelectionChanged += eh,
          (c, eh) => c.SelectionChanged -= eh),
        Binding.Property<string>("SelectedText"),
        DualBindingMode.OneWayToSource);

      // The control's font follows the view model's "Font" property one way, and editing is
      // enabled only while the text string can be edited.
      mTextarea.BindDataContext<Font>("Font", "Font", DualBindingMode.OneWay);
      mTextarea.BindDataContext<bool>("Enabled", nameof(AnnotationV9ViewModel.CanPropertyTextStringBeEdited));

      mTextarea.BindDataContext(
        Binding.Delegate<RichTextArea, string>(
          ctrl => ctrl.Rtf,
          new Action<RichTextArea, string>((ctrl, str) =>
          {
            // Null or empty content clears the buffer. Text starting with {\rtf loads as RTF and
            // anything else as plain text.
            if (string.IsNullOrEmpty(str))
            {
              ctrl.Buffer.Clear();
              return;
            }
            var format = str.StartsWith("{\\rtf") ? RichTextAreaFormat.Rtf : RichTextAreaFormat.PlainText;
            var vm = DataContext as AnnotationV9ViewModel;
            // When the first character's font is engraving or single-stroke, the editor shows
            // plain text in the default font at size 10, using the text with fields when the view
            // model supplies one.
            if ((vm.FirstCharFont?.IsEngravingFont ?? false) || (vm.FirstCharFont?.IsSingleStrokeFont ?? false))
            {
              var defaultFont = Functions.DefaultRhinoFont;
              ctrl.Font = EtoExtensions.ToEto(defaultFont, 10f);
              format = RichTextAreaFormat.PlainText;
              if (vm.PlainTextWithFields != null)
                str = vm.PlainTextWithFields;
            }
            SafeSetContent(ctrl, format, str);
          }),
          (ctrl, ehandler) => ctrl.TextChanged += ehandler,
          (ctrl, ehandler) => ctrl.TextChanged -= ehandler),
        Binding.Property<T, string>(gettextstring),
        DualBindingMode.OneWay);

      mTextarea.BindDataContext(
        Binding.Delegate<RichTextArea, string>(
          c =>
          {
            // The getter reports the view model's quartet when it resolves to a vector-stroke
            // font. Otherwise it reports the quartet of the selection's family and typeface, or an
            // empty string with no font.
            Binding.Property<bool>("FontIsBold");
            if (DataContext is AnnotationV9ViewModel vm)
            {
              var font = Functions.RhinoFont(vm.SelectedFontQuartetName, vm.FontIsBold, vm.FontIsItalic);
              if (font.IsEngravingFont || font.IsSingleStrokeFont)
                return vm.SelectedFontQuartetName;
            }
            if (c.Font is null)
              return "";
            return Functions.RhinoFont(c.SelectionFamily.Name, c.SelectionTypeface.Name)?.QuartetName ?? "";
          },
          (c, v) =>
          {
            var vm = DataContext as AnnotationV9ViewModel;
            // The setter ignores empty or "varies" names, and quartets that are not installed or
            // have no view model.
            if (string.IsNullOrEmpty(v) || string.CompareOrdinal(v, AnnotationV9ViewModel.VariesString) == 0 || (vm?.QuartetNameFontIsNotInstalled ?? true))
              return;
            // Bold comes from the selection font's quartet member, falling back to the control's
            // SelectionBold when the lookup fails.
            var bold = Functions.RhinoFont(c.SelectionFont.FamilyName, c.SelectionFont.Typeface.Name)?.Bold ?? c.SelectionBold;
            var font = Functions.RhinoFont(v, bold, c.SelectionItalic);
            if (font.IsEngravingFont || font.IsSingleStrokeFont)
            {
              // Single-stroke and engraving fonts switch all the text to the default font.
              font = Functions.DefaultRhinoFont;
              // A vector-stroke choice applies the default font to all the text, then restores the
              // user's selection.
              var originalSelection = c.Selection;
              c.SelectAll();
              var fnt = Functions.FontToEto(font, FontDecoration.None);
              SafeSetSelectionFont(c, fnt);
              c.Selection = originalSelection;
              return;
            }

            var ff = Functions.FontToEto(font, FontDecoration.None);
            SafeSetSelectionFont(c, ff);
          },
          (c, eh) => c.SelectionChanged += eh,
          (c, eh) => c.SelectionChanged -= eh),
        Binding.Property<string>(nameof(AnnotationV9ViewModel.SelectedFontQuartetName)));

      mTextarea.BindDataContext(
        Binding.Delegate<RichTextArea, bool>(
          c => c.SelectionBold,
          (c, v) =>
          {
            if (c.Font is null)
              return;
            var vm = DataContext as AnnotationV9ViewModel;
            // Precedence reads as blank text OR (a partial, non-empty selection). Either case
            // clears the caret-at-end flag.
            if (string.IsNullOrWhiteSpace(c.Text) || c.SelectedText != "" && c.SelectedText != c.Text)
              if (vm?.IsCursorAtEndOfBuffer == true)
                vm.IsCursorAtEndOfBuffer = false;
            if (vm?.QuartetNameFontIsNotInstalled == true)
              return;
            // Rebuilds the selection's quartet member with the requested bold state and the
            // current italic. It keeps the control's size (20 with no font) and the selection's
            // underline, and writes bold only when it differs.
            var etoFont = Functions.FontToEto(Functions.RhinoFont(
              Functions.RhinoFont(c.SelectionFont.FamilyName, c.SelectionTypeface.Name).QuartetName,
              v,
              c.SelectionItalic
              ), FontDecoration.None);
            etoFont = new Font(etoFont.Typeface, c.Font?.Size ?? 20f,
              c.SelectionUnderline ? FontDecoration.Underline : FontDecoration.None);
            if (c.SelectionBold != etoFont.Bold)
            {
              c.SelectionBold = etoFont.Bold;
            }
          },
          (c, eh) => c.SelectionChanged += eh,
          (c, eh) => c.SelectionChanged -= eh),
        Binding.Property<bool>(nameof(AnnotationV9ViewModel.FontIsBold)),
        DualBindingMode.TwoWay);

      mTextarea.BindDataContext(
        Binding.Delegate<RichTextArea, bool>(
          c => c.SelectionItalic,
          (c, v) =>
          {
            if (c.Font is null)
              return;
            var vm = DataContext as AnnotationV9ViewModel;
            if (string.IsNullOrWhiteSpace(c.Text) || c.SelectedText != "" && c.SelectedText != c.Text)
              if (vm?.IsCursorAtEndOfBuffer == true)
                vm.IsCursorAtEndOfBuffer = false;
            if (vm?.QuartetNameFontIsNotInstalled == true)
              return;
            // Same as the bold setter with the roles swapped: the current bold is kept and the
            // requested italic is applied.
            var etoFont = Functions.FontToEto(Functions.RhinoFont(
                Functions.RhinoFont(c.SelectionFont.FamilyName, c.SelectionTypeface.Name).QuartetName,
                c.SelectionBold,
                v
                ), FontDecoration.None);
            etoFont = new Font(etoFont.Typeface, c.Font?.Size ?? 20f,
              c.SelectionUnderline ? FontDecoration.Underline : FontDecoration.None);
            if (c.SelectionItalic != etoFont.Italic)
            {
              c.SelectionItalic = etoFont.Italic;
            }
          },
          (c, eh) => c.SelectionChanged += eh,
          (c, eh) => c.SelectionChanged -= eh
          ),
        Binding.Property<bool>(nameof(AnnotationV9ViewModel.FontIsItalic)),
        DualBindingMode.TwoWay);

      mTextarea.BindDataContext(
        Binding.Delegate<RichTextArea, bool>(
          c => c.SelectionUnderline,
          (c, v) =>
          {
            if (c.Font is null)
              return;
            var vm = DataContext as AnnotationV9ViewModel;
            if (string.IsNullOrWhiteSpace(c.Text) || c.SelectedText != "" && c.SelectedText != c.Text)
              if (vm?.IsCursorAtEndOfBuffer == true)
                vm.IsCursorAtEndOfBuffer = false;
            if (vm?.QuartetNameFontIsNotInstalled == true)
              return;
            // Underline is set directly after the same guards, with no quartet lookup, and only
            // when the value differs.
            if (c.SelectionUnderline != v)
            {
              c.SelectionUnderline = v;
            }
          },
          (c, eh) => c.SelectionChanged += eh,
          (c, eh) => c.SelectionChanged -= eh
          ),
        Binding.Property<bool>(nameof(AnnotationV9ViewModel.FontIsUnderlined)),
        DualBindingMode.TwoWay);
    }

    /// <summary>
    /// The RTF is saved before the font change. If the change throws, the saved RTF is restored, a
    /// localized error naming the font family is written, and the exception is reported. On WPF the
    /// parent layout is refreshed after success.
    /// </summary>
    private void SafeSetSelectionFont(RichTextArea ctrl, Font f)
    {
      var fallBackRtf = ctrl.Rtf;
      try
      {
        ctrl.SelectionFont = f;
        if (ctrl.Platform.IsWpf)
        {
          ctrl.FindParent<Layout>()?.Update();
        }
      }
      catch (Exception ex)
      {
        ctrl.Rtf = fallBackRtf;
        RhinoApp.WriteLine(string.Format(Localization.LocalizeString("Error: Font '{0}' cannot be used. {1}", 767), f.Family?.LocalizedName, ex.Message));
        Rhino.Runtime.HostUtils.ExceptionReport(ex);
      }
    }

    /// <summary>
    /// SuppressChangeEvent is raised while content is loaded, so the load is not seen as an edit.
    /// The catch handles every exception, so the flag is always lowered at the end.
    /// </summary>
    private void SafeSetContent(RichTextArea ctrl, RichTextAreaFormat rtafmt, string str)
    {
      AnnotationV9ViewModel.SuppressChangeEvent = true;
      try
      {
        if (rtafmt == RichTextAreaFormat.Rtf)
          ctrl.Rtf = str;
        else
          ctrl.Text = str;
        if (ctrl.Platform.IsWpf)
        {
          ctrl.FindParent<Layout>()?.Update();
        }
        // A successful load clears the red background and the disabled state left by an earlier
        // failed load.
        m_textarea.BackgroundColor = Colors.Transparent;
        m_textarea.Enabled = true;
      }
      catch (Exception ex)
      {
        // A failed load disables the editor, turns it red and shows a localized message in place
        // of the content, then logs and reports the exception.
        m_textarea.Enabled = false;
        m_textarea.BackgroundColor = Colors.Red;
        ctrl.Text = Localization.LocalizeString("Invalid text or unusable font. See log for details.", 768);
        RhinoApp.WriteLine(string.Format(Localization.LocalizeString("Error loading text: {0}", 769), ex.Message));
        Rhino.Runtime.HostUtils.ExceptionReport(ex);
      }
      AnnotationV9ViewModel.SuppressChangeEvent = false;
    }

    /// <summary>
    /// Walks the control tree depth-first, skipping null or disposed controls. Each
    /// NumericUpDownWithUnitParsing flushes its pending change events and its children are not
    /// visited.
    /// </summary>
    static void FlushPendingNumericEdits(Control control)
    {
      if (control is null || control.IsDisposed)
        return;
      if (control is NumericUpDownWithUnitParsing numeric)
      {
        numeric.FlushPendingChangeEvents();
        return;
      }
      if (control is Container container)
      {
        foreach (var child in container.Children)
          FlushPendingNumericEdits(child);
      }
    }

    /// <summary>
    /// Deselect events are watched only while the panel is loaded. OnUnLoad removes them.
    /// </summary>
    protected override void OnLoadComplete(EventArgs e)
    {
      base.OnLoadComplete(e);
      RhinoDoc.DeselectObjects += OnRhinoDeselectObjects;
      RhinoDoc.DeselectAllObjects += OnRhinoDeselectAllObjects;
    }

    protected override void OnUnLoad(EventArgs e)
    {
      RhinoDoc.DeselectObjects -= OnRhinoDeselectObjects;
      RhinoDoc.DeselectAllObjects -= OnRhinoDeselectAllObjects;
      base.OnUnLoad(e);
    }

    private void OnRhinoDeselectObjects(object sender, DocObjects.RhinoObjectSelectionEventArgs e)
    {
      FlushPendingEditsOnDeselect(e.Document);
    }

    private void OnRhinoDeselectAllObjects(object sender, DocObjects.RhinoDeselectAllObjectsEventArgs e)
    {
      FlushPendingEditsOnDeselect(e.Document);
    }

    /// <summary>
    /// Guards against re-entry while a flush is running.
    /// </summary>
    bool m_flushing_pending_edits;
    private void FlushPendingEditsOnDeselect(RhinoDoc doc)
    {
      if (m_flushing_pending_edits)
        return;
      // Acts only for the panel's own document, matched by runtime serial number, and only while
      // the view model is enabled.
      if (doc is null || m_doc is null || doc.RuntimeSerialNumber != m_doc.RuntimeSerialNumber)
        return;
      if (!(DataContext is AnnotationV9ViewModel vm) || !vm.Enabled)
        return;

      m_flushing_pending_edits = true;
      try
      {
        FlushPendingNumericEdits(this);
      }
      finally
      {
        m_flushing_pending_edits = false;
      }
    }

    /// <summary>
    /// Switches the panel to a new view model. Pending work is settled on the old one first: the
    /// deferred discard, then numeric edits when the view model changes. The old one is then
    /// disabled and the new one enabled, bound and synced, all under UpdatingContext.
    /// </summary>
    public void SetDataContext(AnnotationV9ViewModel vm)
    {
      var previousVm = DataContext as AnnotationV9ViewModel;
      // A deferred empty-text discard must apply to the old view model before it is replaced.
      DiscardDeferredEmptiedText();
      // Numeric edits are flushed only into an enabled previous view model that differs from the
      // new one.
      if (previousVm != null && previousVm.Enabled && !ReferenceEquals(previousVm, vm))
        FlushPendingNumericEdits(this);
      // Raised for the whole switch and lowered on both exit paths, so the panel's handlers ignore
      // the changes it makes.
      AnnotationV9ViewModel.UpdatingContext = true;
      // Whether the old view model was live decides below between rebuilding the document and
      // carrying it over.
      var was_enabled = previousVm?.Enabled ?? false;
      if (previousVm != null)
        previousVm.Enabled = false;

      // A null view model detaches the conduit and returns. DataContext keeps the old, now
      // disabled, view model.
      if (vm == null)
      {
        PreviewDisplayConduitV9.Instance.AttachToViewModel(m_doc, null);
        AnnotationV9ViewModel.UpdatingContext = false;
        return;
      }

      vm.Enabled = true;

      // A disposed panel keeps its DataContext, but the new view model is still enabled and synced
      // below.
      if (!IsDisposed)
      {
        DataContext = vm;
      }

      // Keep the new view model's flag in step with whether the font drop-down holds focus.
      if (Rhino.Runtime.HostUtils.RunningOnWindows && rt_font_drop_down != null)
        vm.SetFamilyPlusFaceNameAction = rt_font_drop_down.HasFocus;

      if (!CreateMode) // Creation mode would show an empty conduit preview.
        PreviewDisplayConduitV9.Instance.AttachToViewModel(m_doc, vm);

      // An available size is given only once the editor has a real size.
      var clientSize = m_textarea.ClientSize;
      if (clientSize.Width > 0 && clientSize.Height > 0)
      {
        vm.ExtendedRichTextAreaDocument.AvailableSize = new SizeF(clientSize.Width, clientSize.Height);
      }

      // A new context starts with no user interaction recorded.
      m_textAreaClickedSinceLoad = false;

      // If the editor is not focused, or the old view model was disabled, the document is rebuilt
      // from the new view model and synced with its style. Otherwise, when switching between
      // distinct live view models while focused, the open document moves to the new one so the
      // edit in progress survives, and its defaults are refreshed.
      if (!m_textarea.HasFocus || !was_enabled)
      {
        m_textarea.SelectionAttributes = null;
        vm?.UpdateDocument();
        vm.SyncPropertiesWithAnnotationStyle();
      }
      else if (previousVm != null && !ReferenceEquals(previousVm, vm))
      {
        var previousDocument = previousVm.ExtendedRichTextAreaDocument;
        previousVm.ExtendedRichTextAreaDocument = null;
        vm.ExtendedRichTextAreaDocument = previousDocument;
        vm.RefreshDocumentDefaultAttributes();
      }

      // Show the placeholder when the text string is null.
      m_textarea.Placeholder = vm.TextStringIsNull ? m_variesPlaceholder : null;

      AnnotationV9ViewModel.UpdatingContext = false;
    }

    /// <summary>
    /// Re-reads each registered control from the view model (a destination update). It runs after
    /// the style changes.
    /// </summary>
    private void ControlsUpdateBindings()
    {
      foreach (var c in m_eto_controls)
      {
        c.UpdateBindings(BindingUpdateMode.Destination);
      }
    }

    /// <summary>
    /// Signature shared by the case conversions used by CaseOp.
    /// </summary>
    private delegate string CaseFunc(string s, CultureInfo c);

    static string ToUppercase(string s, CultureInfo culture) => s.ToUpper(culture);

    static string ToLowercase(string s, CultureInfo culture) => s.ToLower(culture);

    /// <summary>
    /// Letters after whitespace, and the very first letter, are uppercased; every other letter is
    /// lowercased. "hELLO wORLD" becomes "Hello World", and "o'neil-smith" becomes "O'neil-smith"
    /// because only whitespace starts a word. Empty input returns empty.
    /// </summary>
    static string UppercaseWords(string s, CultureInfo culture)
    {
      char[] inputChrs = s.ToCharArray();

      if (inputChrs.Length >= 1)
      {
        inputChrs[0] = char.ToUpper(inputChrs[0], culture);
      }

      for (int i = 1; i < inputChrs.Length; ++i)
      {
        if (char.IsWhiteSpace(inputChrs[i - 1]))
        {
          inputChrs[i] = char.ToUpper(inputChrs[i], culture);
        }
        else
        {
          inputChrs[i] = char.ToLower(inputChrs[i], culture);
        }
      }
      return new string(inputChrs);
    }


    /// <summary>
    /// Swaps the case of each letter and leaves other characters alone: "Abc1" becomes "aBC1". The
    /// test ignores culture, but the conversion uses it.
    /// </summary>
    static string Invertcase(string s, CultureInfo culture)
    {
      char[] chars = s.ToCharArray();

      for (int i = 0; i < chars.Length; ++i)
      {
        if (char.IsLower(chars[i]))
          chars[i] = char.ToUpper(chars[i], culture);
        else if (char.IsUpper(chars[i]))
          chars[i] = char.ToLower(chars[i], culture);
      }
      return new string(chars);
    }

    /// <summary>
    /// Ctrl on Windows and the Application key elsewhere. The wheel needs an exact match; the reset
    /// shortcut only needs this flag set.
    /// </summary>
    static Keys EditorZoomModifier => Rhino.Runtime.HostUtils.RunningOnWindows ? Keys.Control : Keys.Application;

    /// <summary>
    /// Clamps a zoom to 0.25 to 10.0.
    /// </summary>
    static double ClampZoom(double zoom) => Math.Max(MinEditorZoom, Math.Min(MaxEditorZoom, zoom));

    /// <summary>
    /// Bounds for any single font size after ZoomEditorText scales it.
    /// </summary>
    const float MinEditorTextSize = 1f;
    const float MaxEditorTextSize = 1000f;

    // Text-editor zoom level (1.0 = actual size), shared across all editors
    // (dialog and side panel) and persisted between sessions.
    const double MinEditorZoom = 0.25;
    const double MaxEditorZoom = 10.0;
    /// <summary>
    /// Settings key for the stored zoom. Deleting it returns the getter to 1.0.
    /// </summary>
    const string EditorTextZoomKey = "annotation_text_editor.text_zoom";

    /// <summary>
    /// Both reading and writing clamp, so an out-of-range stored value still yields a zoom in
    /// 0.25-10.0.
    /// </summary>
    static double EditorTextZoom
    {
      get => ClampZoom(Rhino.PersistentSettings.RhinoAppSettings.GetDouble(EditorTextZoomKey, 1.0));
      set => Rhino.PersistentSettings.RhinoAppSettings.SetDouble(EditorTextZoomKey, ClampZoom(value));
    }

    /// <summary>
    /// Deleting the key makes the stored zoom 1.0, and the document is scaled by 1/old to match:
    /// from 2.0 the factor is 0.5. Nothing is rescaled when the old zoom was already 1.0.
    /// </summary>
    private void ResetEditorTextZoom()
    {
      double old = EditorTextZoom;
      Rhino.PersistentSettings.RhinoAppSettings.DeleteItem(EditorTextZoomKey);
      if (Math.Abs(old - 1.0) > 0.000001)
        ZoomEditorText(1.0 / old);
    }

    /// <summary>
    /// Adds a separator and a "Reset text zoom" command to the editor's context menu once. An
    /// existing item with the same localized title means it is already there, which makes the
    /// repeat calls on each document change harmless.
    /// </summary>
    private void AddZoomResetMenuItem()
    {
      var contextMenu = m_textarea?.ContextMenu;
      if (contextMenu?.Items is null)
        return;
      string title = Localization.LocalizeString("Reset text zoom", 5004);
      foreach (var item in contextMenu.Items)
      {
        if (string.Equals(item.Text, title, StringComparison.Ordinal))
          return;
      }
      contextMenu.Items.Add(new SeparatorMenuItem());
      contextMenu.Items.Add(new Eto.Forms.Command((s, e) => ResetEditorTextZoom()) { MenuText = title }, 0);
    }

    /// <summary>
    /// Multiplies every font size in the document and its default size by factor, clamping each
    /// result to 1-1000. The selection or caret is kept. Clamping makes a zoom not always undo
    /// exactly: 800 x 1.5 clamps to 1000, and scaling back gives about 667.
    /// </summary>
    private void ZoomEditorText(double factor)
    {
      float Scale(float size) => (float)Math.Max(MinEditorTextSize, Math.Min(MaxEditorTextSize, size * factor));

      var document = m_textarea?.Document;
      if (document is null)
        return;
      var selection = m_textarea.Selection;
      int caret = m_textarea.CaretIndex;
      // Characters without an explicit size use the default font's size, or 20 when there is no
      // default font.
      float defaultSize = document.DefaultFont?.Size ?? 20f;

      // Suppress sync events while the document is changed so that applying the
      // zoom the panel just read back doesn't reapply it to the annotation.
      bool wasUpdating = AnnotationV9ViewModel.UpdatingContext;
      AnnotationV9ViewModel.UpdatingContext = true;
      try
      {
        // Rewrite each run of identical effective size as a single attribute run so that
        // the number of attribute entries stays fixed across zoom steps.
        int length = document.Length;
        // Runs of equal size (within 0.0001) are scaled as one span. Sizes [10,10,20] at 1.5
        // become 15 for the first two characters and 30 for the third.
        for (int i = 0; i < length;)
        {
          float size = document.GetAttributes(i, i + 1)?.Size ?? defaultSize;
          int j = i + 1;
          while (j < length && Math.Abs((document.GetAttributes(j, j + 1)?.Size ?? defaultSize) - size) <= 0.0001f)
            j++;
          document.SetAttributes(i, j, new Attributes { Size = Scale(size) });
          i = j;
        }
        // The default size is scaled too, so newly typed text matches the zoomed text.
        var defaults = document.DefaultAttributes;
        if (defaults != null)
          defaults.Size = Scale(defaults.Size ?? defaultSize);
      }
      finally
      {
        AnnotationV9ViewModel.UpdatingContext = wasUpdating;
      }

      // A selection is restored when one existed; otherwise the caret goes back to its saved
      // index.
      if (selection != null)
        m_textarea.Selection = selection;
      else
        m_textarea.CaretIndex = caret;
    }

    /// <summary>
    /// Converts the selection, or the whole document when nothing is selected, using the culture of
    /// the current Rhino language. It restores the selection range, focuses the editor and commits.
    /// It warns on the command line if formatting was there before and is gone after: ToUppercase
    /// turns "abc" into "ABC".
    /// </summary>
    private static void CaseOp(ExtendedRichTextArea rta, CaseFunc func, AnnotationV9ViewModel vm)
    {
      if (vm == null)
        return;
      bool hadFormatting = vm.HasRtfFormatting;
      var selection = rta.Selection;
      if (selection == null || selection.Length < 1)
      {
        rta.Selection = rta.Document.DocumentRange;
        selection = rta.Selection;
      }
      string selectedText = rta.SelectionText;
      var originalCulture = new CultureInfo(Localization.CurrentLanguageId);
      rta.SelectionText = func(selectedText, originalCulture);
      rta.Selection = selection;
      rta.Focus();
      vm?.CommitTextString();
      // Replacing the selection text can drop formatting; tell the user when that happened.
      if (hadFormatting && !vm.HasRtfFormatting)
      {
        RhinoApp.WriteLine(Localization.LocalizeString("Case change removed text formatting.", 250));
      }
    }

    /// <summary>
    /// In a dialog, every trailing colon, full-width colon, space and no-break space is removed:
    /// "Font:" becomes "Font" and "Height： " becomes "Height".
    /// </summary>
    protected string LabelText(string text)
    {
      // Panel labels keep the full text.
      if (m_in_panel)
      {
        return text;
      }

      // Dialogs drop the trailing colon.
      return text.TrimEnd(':', '：', ' ', '\u00A0');
    }

    /// <summary>
    /// Applies LabelText and centers the text vertically. In the panel the label doesn't wrap and
    /// its tooltip shows the full text.
    /// </summary>
    protected EmphasizedLabel NewEmphasizedLabel(string text)
    {
      var label = new EmphasizedLabel
      {
        Text = LabelText(text),
        VerticalAlignment = VerticalAlignment.Center
      };
      if (m_in_panel)
      {
        // In the panel, labels don't wrap and show the full text on hover.
        label.ToolTip = text;
        label.Wrap = WrapMode.None;
      }
      return label;
    }

    /// <summary>
    /// In the panel the expander is indented by expanderLeftPadding. In a dialog the content gets
    /// the platform section padding, and DialogSectionIndent becomes the expander's left padding
    /// plus that padding's left value.
    /// </summary>
    protected EmphasizedExpander NewEmphasizedExpander(string title, string toolTip, TableLayout content, bool expand = false)
    {
      var expander = new EmphasizedExpander(title)
      {
        Expanded = expand,
        Content = content
      };
      if (m_in_panel)
      {
        expander.Padding = new Padding(expanderLeftPadding, 0, 0, 0);
      }
      else
      {
        content.Padding = DialogSectionPadding;
        DialogSectionIndent = expander.Padding.Left + DialogSectionPadding.Left;
      }
      if (!string.IsNullOrWhiteSpace(toolTip))
      {
        expander.ToolTip = toolTip;
      }

      return expander;
    }

    /// <summary>
    /// Binds the editor's text alignment to an annotation-backed view model property.
    /// </summary>
    protected void BindEditorTextAlignment<TViewModel>(Expression<Func<TViewModel, TextAlignment>> alignment)
      where TViewModel : AnnotationV9ViewModel
    {
      // The getter falls back to Left when there is no document, and the setter ignores a missing
      // document. The alignment flows one way from the view model; after a document swap, the
      // handler below pushes it onto the new document.
      var binding = m_textarea.BindDataContext(
        Binding.Delegate<ExtendedRichTextArea, TextAlignment>(
          c => c.Document?.TextAlignment ?? TextAlignment.Left,
          (c, value) =>
          {
            var document = c.Document;
            if (document != null)
              document.TextAlignment = value;
          }),
        Binding.Property(alignment),
        DualBindingMode.OneWay);
      // Re-apply the bound alignment when the document is replaced.
      m_textarea.DocumentChanged += (s, e) =>
      {
        binding.Update(BindingUpdateMode.Destination);
      };
    }

    /// <summary>
    /// Saves the current quartet name (empty if none) for DropDownClosed to compare. It marks the
    /// drop-down as open and tells the view model the user is working with it.
    /// </summary>
    private void OnFontDropDownOpening(object o, EventArgs e)
    {
      ControlFontFaceName = (rt_font_drop_down.SelectedValue as FontQuartet)?.QuartetName ?? "";

      m_fontDropDownIsOpen = true;
      (DataContext as AnnotationV9ViewModel).UserInteractingWithFontDropDown = true;
    }

    /// <summary>
    /// Converts the selection to a list of the given type and returns focus to the editor.
    /// </summary>
    private void ReplaceSelectionWithList(ListType type)
    {
      m_textarea.Selection.ReplaceWithList(type);
      m_textarea.Focus();
    }

    /// <summary>
    /// Returns the first-cell control of every row in the given tables. Rows whose first cell is
    /// empty or missing are left out.
    /// </summary>
    internal static IEnumerable<Control> FirstColumnControls(IEnumerable<TableLayout> tables) => tables.SelectMany(t => t.Rows).Select(r => r.Cells.FirstOrDefault()?.Control).Where(c => c != null);

    /// <summary>
    /// Rounds the preferred width up, so 87.2 becomes 88 and the text is not clipped.
    /// </summary>
    internal static int PreferredWidth(Control c) => (int)Math.Ceiling(c.GetPreferredSize().Width);
  }
}
