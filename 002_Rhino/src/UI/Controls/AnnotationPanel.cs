/*
 * Builds the Eto panel for editing annotation text and its style properties, binding each control
 * to an AnnotationViewModel supplied through DataContext. The constructor creates the rich text
 * area and the font, bold/italic/underline, height, mask, margin, frame, model space scale, style
 * and case controls. It lays them out either inside a collapsible expander when hosted in a panel,
 * or as plain table rows otherwise. Most values flow from the view model to the controls through
 * one-way bindings, while text, selection and font toggles flow back through two-way or
 * one-way-to-source bindings and explicit Commit calls. Outside creation mode, focus handlers hook
 * Command.BeginCommand so that an edit in progress is committed before another command starts.
 * Static flags on AnnotationViewModel are raised around context swaps and content writes so that
 * those writes are not echoed back as user edits.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input;
using static Rhino.PersistentSettings;
using Rhino.Render;
using Rhino.Resources;
using Rhino.Runtime;
using Rhino.UI.Annotations;
using Rhino.UI.Controls;
using Rhino.UI.ViewModels;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Policy;
using Eto.Forms.ThemedControls;
using Rhino.UI.ObjectProperties;

namespace Rhino.UI.Controls
{
  /// <summary>
  /// Several members are tested with "this is RTextPanel", "RLeaderPanel" or "RTextObjectPanel", so
  /// derived panels get extra rows (case buttons, unit format) or different focus behaviour from
  /// the same constructor.
  /// </summary>
  class AnnotationPanel : Panel
  {
    /// <summary>
    /// Document taken from the view model whenever a non-creation context is set; it is kept when
    /// the context becomes null, so the preview conduit can then be detached from that same
    /// document.
    /// </summary>
    RhinoDoc m_doc;
    /// <summary>
    /// Wraps the RichTextArea and shows AlternateText (the view model's "varies" string) in its
    /// place whenever TextStringIsNull is true.
    /// </summary>
    protected readonly RichTextAreaWithAlternateText m_textarea;
    protected readonly DropDown rt_font_drop_down;
    readonly NumericUpDownWithUnitParsing m_height_updown;
    protected readonly bool m_runningTextObject;
    readonly EmphasizedLabel m_model_space_scale_label;
    readonly NumericUpDownWithUnitParsing m_model_space_scale_numeric;
    readonly EmphasizedLabel m_mask_label;
    readonly DropDown m_mask_drop_down;
    readonly EmphasizedLabel mask_color_label;
    readonly ColorPicker mask_color;
    readonly EmphasizedLabel margins_label;
    readonly EmphasizedLabel mask_frame_label;
    readonly DropDown mask_frame_dropdown;
    readonly NumericUpDownWithUnitParsing margins_up_down;
    readonly Label margins_units;
    readonly ImageButton m_show_text_field_button;
    /// <summary>
    /// True only while the text field button's Click handler runs, so the focus loss caused by
    /// opening the text fields form does not commit or cancel text through OnTextAreaLostFocus.
    /// </summary>
    bool m_show_text_field_button_has_just_been_clicked;
    protected ImageButton m_stack_button;
    protected ImageButton m_superscript_button;
    protected ImageButton m_subscript_button;
    protected Button m_match_annotation_button;
    protected TextSymbolLayout m_text_symbol_layout;
    readonly ButtonSegmentedItem m_underlineItem;
    readonly EmphasizedLabel m_annotation_styles_label;
    readonly AnnotationPanelStylesDropDown m_annotation_styles_drop_down;
    /// <summary>
    /// When true, labels get tooltips and no wrapping, tc cells scale their width, the layout is
    /// wrapped in an expander, and SizeChanged keeps the control widths aligned.
    /// </summary>
    protected bool m_in_panel;
    protected EmphasizedLabel m_dimstyle_len_units_label;
    protected DropDown m_dimstyle_len_units_control;

    protected TableLayout MainLayout;
    protected TableLayout TextAreaLayout;
    protected EmphasizedExpander TextAreaExpander;
    protected TableLayout AnnotationStyleDetailsLayout;
    protected TableLayout ExpanderTableLayout;
    protected TableRow FontBoldItalicUnderlineButtonsRow;

    /// <summary>
    /// Horizontal paddings that NewEmphasizedExpander applies to every expander it creates.
    /// </summary>
    const int expanderLeftPadding = 15;
    const int expanderRightPadding = 0;

    /// <summary>
    /// The setting is read once, on first access in the constructor, and defaults to true when
    /// missing.
    /// </summary>
    Lazy<bool> spellCheckAnnotationText = new Lazy<bool>(() => RhinoAppSettings.GetBool("AnnotationSpellCheck", true));

    /// <summary>
    /// Controls whose bindings ControlsUpdateBindings refreshes from the view model after the
    /// annotation style changes.
    /// </summary>
    protected readonly List<Control> m_eto_controls = new List<Control>();
    /// <summary>
    /// When set, the next TextChanged on the text area skips pushing its text to the view model;
    /// the TextChanged handler clears it after every change.
    /// </summary>
    protected bool horizontalAlignButtonClicked;
    protected bool insideSegmentedButton;
    /// <summary>
    /// Quartet name that was selected when the font drop-down opened; on close it is compared with
    /// the new selection to tell a reselection of the same font from a real change.
    /// </summary>
    string ControlFontFaceName = "";

    /// <summary>
    /// Maps a toggle type to its 16x16 SVG icon. AlignAuto reuses the middle-alignment icon, and
    /// any unmapped type yields null without a resource lookup.
    /// </summary>
    internal static Image GetImage(ToggleButtonType type)
    {
      var svgName = type switch
      {
        ToggleButtonType.Bold => ResourceIds.Svg_textBoldSvg,
        ToggleButtonType.Italic => ResourceIds.Svg_textItalicSvg,
        ToggleButtonType.Underline => ResourceIds.Svg_underlineSvg,
        ToggleButtonType.AlignLeft => ResourceIds.Svg_textLeftSvg,
        ToggleButtonType.AlignCenter => ResourceIds.Svg_textCenterSvg,
        ToggleButtonType.AlignRight => ResourceIds.Svg_textRightSvg,
        ToggleButtonType.AlignJustify => ResourceIds.Svg_textJustifySvg,
        ToggleButtonType.AlignTop => ResourceIds.Svg_textTopSvg,
        ToggleButtonType.AlignMiddle => ResourceIds.Svg_textMiddleSvg,
        ToggleButtonType.AlignBottom => ResourceIds.Svg_textBottomSvg,
        ToggleButtonType.AlignAuto => ResourceIds.Svg_textMiddleSvg,
        _ => null
      };
      return svgName == null ? null : Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(svgName, new Size(16, 16));
    }

    protected ButtonSegmentedItem CreateButtonSegmentedItem(ToggleButtonType type)
    {
      // The image is set inside the theme callback, so it is assigned through the theming
      // mechanism and not only once at creation.
      return this.CreateThemedControl<ButtonSegmentedItem>(c => c.Image = GetImage(type));
    }

    /// <summary>
    /// Each Enable* method sets Enabled and Visible to the same flag, so disabling a group also
    /// hides it and frees its layout space; every control is null-checked before use.
    /// </summary>
    public void EnableModelSpaceScaleUI(bool bEnable)
    {
      if (null != m_model_space_scale_label)
      {
        m_model_space_scale_label.Enabled = bEnable;
        m_model_space_scale_label.Visible = bEnable;
      }
      if (null != m_model_space_scale_numeric)
      {
        m_model_space_scale_numeric.Enabled = bEnable;
        m_model_space_scale_numeric.Visible = bEnable;
      }
    }

    /// <summary>
    /// Covers the whole mask group together: mask type, mask colour, margins with their units
    /// label, and the frame drop-down.
    /// </summary>
    public void EnableMaskUI(bool bEnable)
    {
      if (null != m_mask_label)
      {
        m_mask_label.Enabled = bEnable;
        m_mask_label.Visible = bEnable;
      }
      if (null != m_mask_drop_down)
      {
        m_mask_drop_down.Enabled = bEnable;
        m_mask_drop_down.Visible = bEnable;
      }
      if (null != mask_color_label)
      {
        mask_color_label.Enabled = bEnable;
        mask_color_label.Visible = bEnable;
      }
      if (null != mask_color)
      {
        mask_color.Enabled = bEnable;
        mask_color.Visible = bEnable;
      }
      if (null != margins_label)
      {
        margins_label.Enabled = bEnable;
        margins_label.Visible = bEnable;
      }
      if (null != mask_frame_label)
      {
        mask_frame_label.Enabled = bEnable;
        mask_frame_label.Visible = bEnable;
      }
      if (null != mask_frame_dropdown)
      {
        mask_frame_dropdown.Enabled = bEnable;
        mask_frame_dropdown.Visible = bEnable;
      }
      if (null != margins_up_down)
      {
        margins_up_down.Enabled = bEnable;
        margins_up_down.Visible = bEnable;
      }
      if (null != margins_units)
      {
        margins_units.Enabled = bEnable;
        margins_units.Visible = bEnable;
      }
    }

    public void EnableTextFieldUI(bool bEnable)
    {
      if (null != m_show_text_field_button)
      {
        m_show_text_field_button.Enabled = bEnable;
        m_show_text_field_button.Visible = bEnable;
      }
    }

    public void EnableUnderlineUI(bool bEnable)
    {
      if (null != m_underlineItem)
      {
        m_underlineItem.Enabled = bEnable;
        m_underlineItem.Visible = bEnable;
      }
    }

    public void EnableAnnotationStyleUI(bool bEnable)
    {
      if (null != m_annotation_styles_label)
      {
        m_annotation_styles_label.Enabled = bEnable;
        m_annotation_styles_label.Visible = bEnable;
      }
      if (null != m_annotation_styles_drop_down)
      {
        m_annotation_styles_drop_down.Enabled = bEnable;
        m_annotation_styles_drop_down.Visible = bEnable;
      }
    }

    /// <summary>
    /// Evaluated at each access from the current DataContext; it is true only for a view model
    /// whose CreateEditProperties is Cep.Creation, and false when no view model is set.
    /// </summary>
    protected bool CreateMode => (DataContext as AnnotationViewModel)?.CreateEditProperties == Cep.Creation;

    void OnBeginCommand(object? sender, CommandEventArgs e)
    {
      // Unsubscribes first so the handler runs once per command start. Each branch below commits
      // the focused control and then resubscribes, while the early returns leave it detached until
      // the next GotFocus subscribes it again.
      Rhino.Commands.Command.BeginCommand -= OnBeginCommand;

      // check that text editor is open
      if (DataContext is not AnnotationViewModel)
        return;

      // make sure that RTextEdit command is not attempting to be called again because it is already open
      if (e.CommandEnglishName.Equals("RTextEdit"))
        return;

      // Only the control that still holds focus is committed. For example, typing 2.5 into the
      // height box and then starting another command commits TextHeight before that command runs,
      // because the box never lost focus.
      if (m_textarea.RichTextArea.HasFocus)
      {
        // fires when text editor is open and user clicks another command in the command line/menu/toolbar, lastFocusedControl is m_textarea.RichTextArea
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

    void OnTextAreaLostFocus()
    {
      // Opening the text fields form takes focus from the text area; the click handler itself
      // commits or cancels, so nothing is done here during that click.
      if (m_show_text_field_button_has_just_been_clicked)
        return;
      Rhino.Commands.Command.BeginCommand -= OnBeginCommand;

      // For RTextPanel, empty or whitespace-only text discards the preview and any uncommitted
      // changes instead of committing an empty string; every other panel commits the current text.
      if (this is RTextPanel && string.IsNullOrEmpty(m_textarea.RichTextArea.Text.Trim()))
        (DataContext as AnnotationViewModel)?.CancelPreviewAndDiscardUncommittedChanges();
      else
        (DataContext as AnnotationViewModel)?.CommitTextString();
    }

    void OnHeightUpDownLostFocus()
    {
      // Commits TextHeight as one named, localized action; Functions.EpsilonEquals is passed as
      // the equality test for the property value.
      Rhino.Commands.Command.BeginCommand -= OnBeginCommand;
      (DataContext as AnnotationViewModel)?.CommitProperty<AnnotationBase, double>
      (
          propValue: a => a.TextHeight,
          compare: Functions.EpsilonEquals,
          actionName: Localization.LocalizeString("Text Height property change", 75)
      );
    }

    void OnModelSpaceScaleUpDownLostFocus()
    {
      // Same pattern as the height commit, applied to DimensionScale, which the model space scale
      // box edits.
      Rhino.Commands.Command.BeginCommand -= OnBeginCommand;
      (DataContext as AnnotationViewModel)?.CommitProperty<AnnotationBase, double>
      (
          propValue: a => a.DimensionScale,
          compare: Functions.EpsilonEquals,
          actionName: Localization.LocalizeString("Dimension Scale property change", 218)
      );
    }

    /// <summary>
    /// focusOnShow selects and focuses the text on first show; runningTextObject uses plain labels
    /// with no override emphasis; addTextControls false leaves out height, mask, colour, margins,
    /// frame and all the text area rows, so only style and model space scale remain.
    /// </summary>
    public AnnotationPanel(bool focusOnShow, bool inPanel = false, bool runningTextObject = false, bool addTextControls = true)
    {
      // Mac RichTextArea buttons require width:260
      if (HostUtils.RunningOnOSX)
        Width = 260;

      // When any document closes, the preview conduit attachment for that document is cleared by
      // passing a null view model.
      RhinoDoc.CloseDocument += (_, e) =>
      {
        PreviewDisplayConduit.Instance.AttachToViewModel(e.Document, null);
      };

      m_runningTextObject = runningTextObject;
      m_in_panel = inPanel;
      m_textarea = new RichTextAreaWithAlternateText() { AlternateText = AnnotationViewModel.VariesString };
      m_textarea.RichTextArea.TextReplacements = TextReplacements.Text | TextReplacements.Spelling;
      m_textarea.RichTextArea.Style = "wpf-RichTextArea-style";
      // HasFocus is pushed to RichTextAreaHasFocus twice, once triggered by GotFocus and once by
      // LostFocus, so the view model sees both transitions.
      m_textarea.RichTextArea.BindDataContext(
        Binding.Delegate((RichTextArea c) => c.HasFocus, null, (c, eh) => c.GotFocus += eh, (c, eh) => c.GotFocus -= eh),
        Binding.Property((AnnotationViewModel m) => m.RichTextAreaHasFocus),
        DualBindingMode.OneWay);
      m_textarea.RichTextArea.BindDataContext(
        Binding.Delegate((RichTextArea c) => c.HasFocus, null, (c, eh) => c.LostFocus += eh, (c, eh) => c.LostFocus -= eh),
        Binding.Property((AnnotationViewModel m) => m.RichTextAreaHasFocus),
        DualBindingMode.OneWay);
      // Shows the alternate "varies" text instead of the editor whenever the view model reports
      // the text string as null.
      m_textarea.BindDataContext(c => c.ShowAlternateText, (AnnotationViewModel m) => m.TextStringIsNull, DualBindingMode.OneWay);
      m_textarea.RichTextArea.SpellCheck = this.spellCheckAnnotationText.Value;
      m_textarea.RichTextArea.Wrap = true;

      // increments any time a leader or standalone text object is created
      if (!CreateMode)
      {
        // BeginCommand is only hooked while the text area has focus; losing focus then commits or
        // cancels through OnTextAreaLostFocus, which also unhooks it.
        m_textarea.RichTextArea.GotFocus += (_, _) => Rhino.Commands.Command.BeginCommand += OnBeginCommand;
        m_textarea.RichTextArea.LostFocus += (_, _) => OnTextAreaLostFocus();
      }
      m_eto_controls.Add(m_textarea.RichTextArea);

      if (focusOnShow)
        m_textarea.RichTextArea.Shown += (sender, args) =>
        {

          // By operator precedence, RTextObjectPanel always selects all; other panels select all
          // only when TextString is non-empty and the mode is Edit or Creation. Focus is taken in
          // every case.
          if (this is RTextObjectPanel || !string.IsNullOrEmpty((DataContext as AnnotationViewModel)?.TextString) && ((DataContext as AnnotationViewModel)?.CreateEditProperties == Cep.Edit || (DataContext as AnnotationViewModel)?.CreateEditProperties == Cep.Creation))
          {
            m_textarea.RichTextArea.SelectAll();
          }
          m_textarea.RichTextArea.Focus();
        };

      // Installs the text, selection, font and bold/italic/underline bindings between the rich
      // text area and the view model.
      this.SetTextAreaBindings<AnnotationViewModel>(m_textarea.RichTextArea, m => m.TextString);

      DataContextChanged += (_, _) =>
      {
        // Outside creation mode the preview conduit is reattached to the stored document with the
        // new view model, or with null when the context is cleared; the font is copied only when a
        // view model is present.
        var vm = DataContext as AnnotationViewModel;
        if (!CreateMode)
        {

          if (vm is not null)
            m_doc = vm.Document;
          PreviewDisplayConduit.Instance.AttachToViewModel(m_doc, vm);

        }
        if (vm == null)
          return;
        m_textarea.RichTextArea.Font = vm.SelectedFont;
      };

      string labelText = Localization.LocalizeString("Font:", 190);
      // Running text objects use a plain Label, so the cast to EmphasizedLabel on the next line is
      // guarded by the same flag.
      Label fontLabel = runningTextObject
          ? new Label { Text = labelText }
          : NewEmphasizedLabel(labelText);

      if (!runningTextObject) ((EmphasizedLabel)fontLabel).BindDataContext(c => c.Emphasize, (AnnotationViewModel m) => m.IsFontOverridden, DualBindingMode.OneWay);


      // diagnostic double-click
      fontLabel.MouseDoubleClick += (s, e) =>
      {
        // Ctrl+double-click on the font label writes a diagnostic dump to the command line: text
        // runs, base and selection fonts, the first character font, raw RTF, the selection and the
        // label font size.
        if (e.Modifiers == Keys.Control)
        {
          if (DataContext is AnnotationViewModel vm)
          {
            RhinoApp.WriteLine("=====");

            var runs = vm.GetTextRuns();
            if (runs != null)
            {
              RhinoApp.WriteLine(string.Format("TextRuns count:{0}:", runs.Length));
              for (int i = 0; i < runs.Length; i++)
              {
                var run = runs[i];
                RhinoApp.WriteLine(string.Format("type {0}: \"{1}\"", run.RunType, run.Text));
              }
            }

            var baseFont = m_textarea.RichTextArea.Font;
            var selFont = m_textarea.RichTextArea.SelectionFont;
            RhinoApp.WriteLine(string.Format("RTA BaseFont fam: {0}, face: {1}, b:{2}, i:{3}",
                                             baseFont.FamilyName, baseFont.Typeface.Name, baseFont.Bold, baseFont.Italic));
            RhinoApp.WriteLine(string.Format("RTA SelectionFont fam: {0}, face: {1}, b:{2}, i:{3}",
                                             selFont.FamilyName, selFont.Typeface.Name, selFont.Bold, selFont.Italic));

            var rhinoFont = vm.FirstCharFont;
            if (rhinoFont != null)
              RhinoApp.WriteLine(string.Format("1stCF fam:{0}({1}), face: {2}, b:{3}, i:{4}",
                                               rhinoFont.EnglishFamilyName, rhinoFont.FamilyName, rhinoFont.FaceName, rhinoFont.Bold, rhinoFont.Italic));

            RhinoApp.WriteLine("<" + m_textarea.RichTextArea.Rtf + ">");
            RhinoApp.WriteLine(string.Format("Selection: {0}", m_textarea.RichTextArea.Selection));

            RhinoApp.WriteLine(string.Format("label font size: {0}", fontLabel.Font.Size));

            RhinoApp.WriteLine("=====");
          }
        }
      };


      // Items are FontQuartet objects keyed and displayed by QuartetName, so the view model's
      // SelectedFontQuartetName selects the matching item by key.
      rt_font_drop_down = new DropDown
      {
        ItemKeyBinding = Binding.Delegate((FontQuartet f) => f.QuartetName),
        ItemTextBinding = Binding.Delegate((FontQuartet f) => f.QuartetName)
      };
      rt_font_drop_down.Width = 100;
      m_eto_controls.Add(rt_font_drop_down);

      rt_font_drop_down.BindDataContext(c => c.DataStore, (AnnotationViewModel m) => m.FontQuartets, DualBindingMode.OneWay);
      rt_font_drop_down.SelectedKeyBinding.BindDataContext((AnnotationViewModel m) => m.SelectedFontQuartetName, DualBindingMode.OneWay);

      // Opening records the current quartet name and marks the view model as interacting with the
      // drop-down.
      rt_font_drop_down.DropDownOpening += OnFontDropDownOpening;
      rt_font_drop_down.DropDownClosed += (o, e) =>
      {
        var viewModel = DataContext as AnnotationViewModel;
        var selected = rt_font_drop_down.SelectedValue as FontQuartet;

        // Reselecting the quartet that was already chosen, when the text carries RTF formatting,
        // forces the view model to reapply the font by setting the force flag and reassigning the
        // name to itself.
        if (null != selected && ControlFontFaceName == selected.QuartetName && (viewModel?.HasRtfFormatting ?? false))
        {
          viewModel.ForceFontNameUpdateEvenIfSameFontSelected = true;
          viewModel.SelectedFontQuartetName = viewModel.SelectedFontQuartetName; // simply ViewModel.SelectedFontFaceName = ControlFontFaceName; will not work because ControlFontFaceName = selected.FaceName and therefore the attempt to set viewModel.SelectedFontFaceName = selected.FaceName is rendered as having not changed
        }

        // Non-empty text is committed after every close, whether or not the font changed.
        if (!string.IsNullOrEmpty(m_textarea.RichTextArea.Text.Trim()))
          viewModel?.CommitTextString();

        // IMPORTANT this must happen after calls to viewModel.CommitTextString() above
        if (viewModel?.DidTextAreaHaveFocus == true)
        {
          viewModel.DidTextAreaHaveFocus = false;
          if (null != selected && ControlFontFaceName != selected.QuartetName)
            m_textarea.RichTextArea.Focus();
        }


        // We have to switch of roundtrip update here.
        // The rtf action might destroy a radiobutton, which is underneath the cursor
        // This triggers a MouseEnter-Event for the new instance and a MouseLeave event for the old one (which cannot be found anymore)
        // These events will set this flag back to 'true' for control currently under cursor
        viewModel.UserInteractingWithFontDropDown = false;
      };

      // There's no such thing as focus on Mac... HasFocus() just returns if a window text field is selected (i.e. if a colour edit box is being edited)
      if (HostUtils.RunningOnWindows)
      {
        // On Windows, SetFamilyPlusFaceNameAction tracks the drop-down's own focus; on Mac the
        // MouseEnter and MouseLeave handlers below set it instead.
        rt_font_drop_down.GotFocus += (s, e) =>
        {
          var viewModel = DataContext as AnnotationViewModel;
          if (viewModel != null)
          {
            viewModel.SetFamilyPlusFaceNameAction = true;
          }
        };

        rt_font_drop_down.LostFocus += (s, e) =>
        {
          var viewModel = DataContext as AnnotationViewModel;
          if (viewModel != null)
          {
            viewModel.SetFamilyPlusFaceNameAction = false;
          }
        };
      }

      // Captures the caret-at-end state and whether the text area had focus before the drop-down
      // takes focus, since that information is gone once the drop-down opens.
      rt_font_drop_down.MouseEnter += (sender, e) =>
      {
        SetIsCursorAtEndOfBuffer();

        var viewModel = DataContext as AnnotationViewModel;
        if (viewModel != null)
        {
          viewModel.DidTextAreaHaveFocus = m_textarea.HasFocus;

          // Simulate LosingFocus and GettingFocus ... Mac can't as HasFocus() Only checks if a window text field is focused
          if (HostUtils.RunningOnOSX)
          {
            viewModel.SetFamilyPlusFaceNameAction = true;
          }
        }
      };

      // Leaving the drop-down always clears IsCursorAtEndOfBuffer, so the caret state is
      // recomputed on the next MouseEnter.
      rt_font_drop_down.MouseLeave += (s, e) =>
      {
        var viewModel = DataContext as AnnotationViewModel;
        if (viewModel != null)
        {
          viewModel.IsCursorAtEndOfBuffer = false;

          if (HostUtils.RunningOnOSX)
          {
            viewModel.SetFamilyPlusFaceNameAction = false;
          }
        }
      };
      // Each font item is drawn in its own typeface when FormatFontDropDownItems finds the face
      // can render its name.
      rt_font_drop_down.FormatItem += (s, e) => FormatFontDropDownItems(e, rt_font_drop_down);

      // Bold and italic are bound two-way for selection and one-way for Enabled; underline has a
      // selection binding only and is shown or hidden through EnableUnderlineUI.
      var bold_segment_item = CreateButtonSegmentedItem(ToggleButtonType.Bold);
      bold_segment_item.BindDataContext((ButtonSegmentedItem c) => c.Selected, (AnnotationViewModel m) => m.FontIsBold, DualBindingMode.TwoWay);
      bold_segment_item.BindDataContext((ButtonSegmentedItem c) => c.Enabled, (AnnotationViewModel m) => m.IsBoldChangeable, DualBindingMode.OneWay);
      var italic_segment_item = CreateButtonSegmentedItem(ToggleButtonType.Italic);
      italic_segment_item.BindDataContext((ButtonSegmentedItem c) => c.Selected, (AnnotationViewModel m) => m.FontIsItalic, DualBindingMode.TwoWay);
      italic_segment_item.BindDataContext((ButtonSegmentedItem c) => c.Enabled, (AnnotationViewModel m) => m.IsItalicChangeable, DualBindingMode.OneWay);
      m_underlineItem = CreateButtonSegmentedItem(ToggleButtonType.Underline);
      m_underlineItem.BindDataContext((ButtonSegmentedItem c) => c.Selected, (AnnotationViewModel m) => m.FontIsUnderlined, DualBindingMode.TwoWay);

      var bold_italic_underline_buttons = new SegmentedButton();
      bold_italic_underline_buttons.Items.Add(bold_segment_item);
      bold_italic_underline_buttons.Items.Add(italic_segment_item);
      bold_italic_underline_buttons.Items.Add(m_underlineItem);
      bold_italic_underline_buttons.SelectionMode = SegmentedSelectionMode.Single;

      bold_italic_underline_buttons.Style = "nofocusnoborder";

      // Wraps the button group in a border that is emphasized when bold, italic or underline is
      // overridden.
      EmphasizedBorderControl<SegmentedButton> bold_italic_underline_container = new EmphasizedBorderControl<SegmentedButton>(bold_italic_underline_buttons);
      bold_italic_underline_container.BindDataContext(r => r.Emphasize, (AnnotationViewModel m) => m.IsBoldItalicOrUnderlineOverridden, DualBindingMode.OneWay);

      // Item index 0 is bold, 1 is italic and any other is underline; the matching Set*Action flag
      // is raised before the font property is assigned from the item's Selected state.
      bold_italic_underline_container.Control.ItemClick += (s, e) =>
      {
        var viewModel = DataContext as AnnotationViewModel;
        if (viewModel != null)
        {
          switch (e.Index)
          {
            case 0:
              viewModel.SetBoldAction = true;
              viewModel.FontIsBold = e.Item.Selected;
              break;
            case 1:
              viewModel.SetItalicAction = true;
              viewModel.FontIsItalic = e.Item.Selected;
              break;
            default:
              viewModel.SetUnderlineAction = true;
              viewModel.FontIsUnderlined = e.Item.Selected;
              break;
          }
        }

        // If SelectedText is "", then Bold/Italic/Underline button click event will change "Font Name" drop-down entry and pro-actively can trigger need to update Bold/Italic/Underline button images
        SetIsCursorAtEndOfBuffer();
      };

      var heightText = Localization.LocalizeString("Height:", 9);
      Label height_label = runningTextObject
          ? new Label { Text = heightText }
          : NewEmphasizedLabel(heightText);

      if (!runningTextObject) ((EmphasizedLabel)height_label).BindDataContext(c => c.Emphasize, (AnnotationViewModel m) => m.IsTextHeightOverridden, DualBindingMode.OneWay);

      // Added to controlsToAlign so its width follows the style drop-down when the panel resizes.
      var heightUpDown = new NumericUpDownWithUnitParsing(true /*useDoubleBindings*/);
      controlsToAlign.Add(heightUpDown);
      heightUpDown.HideAlternateTextWhenValueChanges = true;
      // increments any time a leader or standalone text object is created
      if (!CreateMode)
      {
        // On Windows the value is committed on focus loss, with BeginCommand hooked while focused;
        // elsewhere it is committed when typing finishes or a step completes.
        if (HostUtils.RunningOnWindows)
        {
          heightUpDown.GotFocus += (s, e) => Rhino.Commands.Command.BeginCommand += OnBeginCommand;
          heightUpDown.LostFocus += (s, e) => OnHeightUpDownLostFocus();
        }
        else
        {
          heightUpDown.TextChangingDone += (s, e) => OnHeightUpDownLostFocus();
          heightUpDown.SteppingDone += (s, e) => OnHeightUpDownLostFocus();
        }
      }
      
      m_height_updown = heightUpDown;
      heightUpDown.DecimalPlaces = 3;
      heightUpDown.Increment = .5;
      // Values cannot go below 0 and show three decimals; each step adds or removes 0.5, so 2.5
      // steps up to 3.000.
      heightUpDown.MinValue = 0;
      heightUpDown.AlternateText = AnnotationViewModel.VariesString;
      m_eto_controls.Add(heightUpDown);
      // Shows the "varies" text while IsTextHeightInvalid is true;
      // HideAlternateTextWhenValueChanges clears it once the user enters a value.
      heightUpDown.BindDataContext(c => c.IsAlternateTextVisible, (AnnotationViewModel m) => m.IsTextHeightInvalid, DualBindingMode.OneWay);
      heightUpDown.BindDataContext(c => c.Value, (AnnotationViewModel m) => m.TextHeight, DualBindingMode.OneWay);

      var textHeightUnitsLabel = new Label { VerticalAlignment = VerticalAlignment.Center };
      textHeightUnitsLabel.BindDataContext(c => c.Text, (AnnotationViewModel m) => m.TextHeightUnitSystem, DualBindingMode.OneWay);

      m_mask_label = NewEmphasizedLabel(Localization.LocalizeString("Mask:", 10));
      m_mask_label.BindDataContext(c => c.Emphasize, (AnnotationViewModel m) => m.IsMaskOverriden, DualBindingMode.OneWay);
      m_mask_drop_down = new DropDown();
      m_mask_drop_down.BindDataContext(c => c.DataStore, (AnnotationViewModel m) => m.MaskTypeList, DualBindingMode.OneWay);
      m_mask_drop_down.SelectedValueBinding.BindDataContext((AnnotationViewModel m) => m.SelectedMaskType, DualBindingMode.OneWay);

      mask_color_label = NewEmphasizedLabel(Localization.LocalizeString("Mask Color:", 256));
      // Label and picker are enabled together from EnableMarginColorControls.
      mask_color_label.BindDataContext(c => c.Enabled, (AnnotationViewModel m) => m.EnableMarginColorControls, DualBindingMode.OneWay);
      mask_color = new ColorPicker();
      mask_color.AllowAlpha = true;
      mask_color.BindDataContext(c => c.Enabled, (AnnotationViewModel m) => m.EnableMarginColorControls, DualBindingMode.OneWay);
      // The colour value binding waits for the text-changing delay from settings before it
      // updates, so intermediate picker values are skipped.
      mask_color.BindDataContext(
        Binding.Property((ColorPicker c) => c.Value).AfterDelay(Rhino.UI.Runtime.Settings.TextChangingEventsDelay, true),
        Binding.Property((AnnotationViewModel m) => m.EtoMaskColor),
        DualBindingMode.OneWay);

      // Same numeric setup as the height box: three decimals, step 0.5, minimum 0 and the "varies"
      // alternate text, bound to IsMaskOffsetInvalid and MaskOffset.
      margins_up_down = new NumericUpDownWithUnitParsing(true/*useDoubleBindings*/) { DecimalPlaces = 3, Increment = .5, MinValue = 0, AlternateText = AnnotationViewModel.VariesString };
      controlsToAlign.Add(margins_up_down);
      margins_up_down.HideAlternateTextWhenValueChanges = true;
      margins_up_down.AutoDetectPropertyPanelEmbedding = true;
      margins_up_down.BindDataContext(c => c.IsAlternateTextVisible, (AnnotationViewModel m) => m.IsMaskOffsetInvalid, DualBindingMode.OneWay);
      margins_up_down.ValueBinding.BindDataContext((AnnotationViewModel m) => m.MaskOffset, DualBindingMode.OneWay);

      margins_label = NewEmphasizedLabel(Localization.LocalizeString("Mask margins:", 5));
      margins_label.BindDataContext(c => c.Emphasize, (AnnotationViewModel m) => m.IsMaskOffsetOverridden, DualBindingMode.OneWay);
      margins_units = new Label { VerticalAlignment = VerticalAlignment.Center };
      // Reuses the text height unit system for the margins, and is enabled per
      // EnableMarginControls.
      margins_units.BindDataContext(c => c.Text, (AnnotationViewModel m) => m.TextHeightUnitSystem, DualBindingMode.OneWay);
      margins_units.BindDataContext(c => c.Enabled, (AnnotationViewModel m) => m.EnableMarginControls, DualBindingMode.OneWay);

      mask_frame_label = NewEmphasizedLabel(Localization.LocalizeString("Frame around text:", 103));
      mask_frame_label.BindDataContext(c => c.Emphasize, (AnnotationViewModel m) => m.IsMaskFrameOverriden, DualBindingMode.OneWay);
      mask_frame_dropdown = new DropDown();
      mask_frame_dropdown.BindDataContext(c => c.DataStore, (AnnotationViewModel m) => m.MaskFramesList, DualBindingMode.OneWay);
      mask_frame_dropdown.SelectedValueBinding.BindDataContext((AnnotationViewModel m) => m.SelectedMaskFrame, DualBindingMode.OneWay);

      string modelSpaceScaleText = Localization.LocalizeString("Model space scale:", 74);
      m_model_space_scale_label = NewEmphasizedLabel(modelSpaceScaleText);
      m_model_space_scale_label.BindDataContext(c => c.Emphasize, (AnnotationViewModel m) => m.IsModelSpaceScaleOverridden, DualBindingMode.OneWay);
      // Mirrors the height box: same numeric limits, same platform-dependent commit events and the
      // same "varies" handling, but with a fixed width of 100.
      m_model_space_scale_numeric = new NumericUpDownWithUnitParsing(true);
      m_model_space_scale_numeric.HideAlternateTextWhenValueChanges = true;
      // increments any time a leader or standalone text object is created
      if (!CreateMode)
      {
        if (HostUtils.RunningOnWindows)
        {
          m_model_space_scale_numeric.GotFocus += (s, e) => Rhino.Commands.Command.BeginCommand += OnBeginCommand;
          m_model_space_scale_numeric.LostFocus += (s, e) => OnModelSpaceScaleUpDownLostFocus();
        }
        else
        {
          m_model_space_scale_numeric.TextChangingDone += (s, e) => OnModelSpaceScaleUpDownLostFocus();
          m_model_space_scale_numeric.SteppingDone += (s, e) => OnModelSpaceScaleUpDownLostFocus();
        }
      }
      
      m_model_space_scale_numeric.DecimalPlaces = 3;
      m_model_space_scale_numeric.Increment = .5;
      m_model_space_scale_numeric.MinValue = 0;
      m_model_space_scale_numeric.AlternateText = AnnotationViewModel.VariesString;
      m_model_space_scale_numeric.Width = 100;
      m_eto_controls.Add(m_model_space_scale_numeric);
      m_model_space_scale_numeric.BindDataContext(c => c.IsAlternateTextVisible, (AnnotationViewModel m) => m.IsModelSpaceScaleInvalid, DualBindingMode.OneWay);
      m_model_space_scale_numeric.BindDataContext(c => c.Value, (AnnotationViewModel m) => m.ModelSpaceScale, DualBindingMode.OneWay);

      ColorPicker ColorPicker = new ColorPicker();
      ColorPicker.ValueBinding.BindDataContext((AnnotationViewModel m) => m.FontColor, DualBindingMode.OneWay);
      m_eto_controls.Add(ColorPicker);

      // The label is emphasized when the annotation overrides its parent style.
      m_annotation_styles_label = NewEmphasizedLabel(Localization.LocalizeString("Style:", 8));
      var annotation_styles_drop_down = new DropDown();
      m_annotation_styles_drop_down = new AnnotationPanelStylesDropDown();
      // The width is fixed only outside a panel; inside a panel AnnotationPanel_SizeChanged copies
      // this drop-down's width to the aligned controls.
      if (!m_in_panel) m_annotation_styles_drop_down.Width = 100;
      m_annotation_styles_label.BindDataContext(c => c.Emphasize, (AnnotationViewModel m) => m.IsStyleOverride, DualBindingMode.OneWay);
      m_eto_controls.Add(m_annotation_styles_label);
      annotation_styles_drop_down.BindDataContext(c => c.DataStore, (AnnotationViewModel m) => m.AnnotationStyleNames, DualBindingMode.OneWay);
      annotation_styles_drop_down.SelectedKeyBinding.BindDataContext((AnnotationViewModel m) => m.ParentDimensionStyleName, DualBindingMode.OneWay);
      annotation_styles_drop_down.SelectedKeyChanged += (o, ea) =>
      {
        // Refreshes every registered control from the view model first, so the font, height and
        // mask controls show the new style before the text is restyled.
        ControlsUpdateBindings();

        var viewModel = DataContext as AnnotationViewModel;
        if (viewModel == null)
          return;

        // Covers the whole text, with an inclusive end: for 5 characters the range is 0..4.
        var range = new Range<int>(0, m_textarea.RichTextArea.Text.Length - 1);

        if (viewModel.ParentDimensionStyle != null)
        {
          // Applies the parent style's bold, italic and underline to the entire text, replacing
          // any run-level settings.
          m_textarea.RichTextArea.Buffer.SetBold(range, viewModel.ParentDimensionStyle.Font.Bold);
          m_textarea.RichTextArea.Buffer.SetItalic(range, viewModel.ParentDimensionStyle.Font.Italic);
          m_textarea.RichTextArea.Buffer.SetUnderline(range, viewModel.ParentDimensionStyle.Font.Underlined);
        }
      };

      // Row order is: style; then, when text controls are included, height, mask, mask colour and
      // margins; then model space scale; then frame. Outside a panel, height and margins sit in
      // nested layouts with their units label.
      var annotate_stuff = new TableLayout
      {
        Spacing = new Size(5, 5),
        Padding = new Padding(0)
      };
      annotate_stuff.Rows.Add(new TableRow(tc(m_annotation_styles_label), tc(m_annotation_styles_drop_down)));

      if (addTextControls)
      {
        if (m_in_panel)
          annotate_stuff.Rows.Add(new TableRow(tc(height_label), tc(heightUpDown)));
        else
        {
          annotate_stuff.Rows.Add(new TableRow(height_label, new TableLayout
          {
            Spacing = new Size(5, -1),
            Rows = { new TableRow(new TableCell(heightUpDown, true), textHeightUnitsLabel) }
          }));
        }

        annotate_stuff.Rows.Add(new TableRow(tc(m_mask_label), tc(m_mask_drop_down)));
        annotate_stuff.Rows.Add(new TableRow(tc(mask_color_label), tc(mask_color)));

        if (m_in_panel)
          annotate_stuff.Rows.Add(new TableRow(tc(margins_label), tc(margins_up_down)));
        else
        {
          annotate_stuff.Rows.Add(new TableRow(margins_label, new TableLayout
          {
            Spacing = new Size(5, -1),
            Rows = { new TableRow(new TableCell(margins_up_down, true), margins_units) }
          }));
        }
      }

      annotate_stuff.Rows.Add(new TableRow(m_model_space_scale_label, m_model_space_scale_numeric));

      if (addTextControls)
      {
        annotate_stuff.Rows.Add(new TableRow(mask_frame_label, mask_frame_dropdown));
      }

      var wrapper = new TableLayout { Padding = new Padding(0) };
      wrapper.Rows.Add(new TableRow(annotate_stuff));
      AnnotationStyleDetailsLayout = wrapper;
  
      // Made square by setting its width to its height after theming.
      m_show_text_field_button = new ImageButton
      {
        ToolTip = Localization.LocalizeString("Text fields", 201)
      };
      this.ApplyTheme(m_show_text_field_button, c =>
      {
        c.Image = Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_textFunctionSvg, new Size(16, 16));
      });
      m_show_text_field_button.Width = m_show_text_field_button.Height;
      // Opens the text fields form with the click flag raised. A non-blank result replaces the
      // current selection and is committed, while a blank or whitespace result cancels the
      // preview.
      m_show_text_field_button.Click += (sender, e) =>
      {
        m_show_text_field_button_has_just_been_clicked = true;
        var annotationViewModel = (AnnotationViewModel)DataContext;
        var textToAdd = annotationViewModel.ShowTextFieldsForm(this);
        if (!string.IsNullOrWhiteSpace(textToAdd))
        {
          m_textarea.RichTextArea.SelectedText = textToAdd;
          annotationViewModel.CommitTextString();
        }
        else
        {
          annotationViewModel.CancelPreviewAndDiscardUncommittedChanges();
        }
        m_show_text_field_button_has_just_been_clicked = false;
      };

      // The text area's width is pushed one way into the view model's TextControlWrapWidth.
      m_textarea.RichTextArea.BindDataContext<int>("Size.Width", "TextControlWrapWidth", DualBindingMode.OneWayToSource);

      m_textarea.RichTextArea.TextChanged += (sender, e) =>
      {
        // Text is pushed to the view model unless an alignment button caused the change or a
        // context swap is in progress; the alignment flag is reset after every change either way.
        if (!horizontalAlignButtonClicked && !AnnotationViewModel.UpdatingContext)
        {
          m_textarea.RichTextArea.UpdateBindings(BindingUpdateMode.Source);
        }
        horizontalAlignButtonClicked = false;
      };


      m_stack_button = new ImageButton
      {
        ToolTip = Localization.LocalizeString("Toggle stacking brackets", 134),
      };
      this.ApplyTheme(m_stack_button, c =>
      {
        c.Image = Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_stackedFractionSvg, new Size(16, 16));
      });
      m_stack_button.Width = m_stack_button.Height;
      m_stack_button.Click += (sender, args) =>
      {
        // The selected text is replaced only when TryToggleStackedBrackets reports success;
        // otherwise it is left untouched.
        if (V9Functions.TryToggleStackedBrackets(m_textarea.RichTextArea.SelectedText, out var setvalue))
          m_textarea.RichTextArea.SelectedText = setvalue;
      };

      m_superscript_button = new ImageButton
      {
        ToolTip = Localization.LocalizeString("Toggle superscript formatting", 3836)
      };
      this.ApplyTheme(m_superscript_button, c =>
      {
        c.Image = Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_superscriptSvg, new Size(16, 16));
      });
      m_superscript_button.Width = m_superscript_button.Height;
      // Wraps the trimmed selection in the superscript markers while keeping surrounding spaces: "
      // x2 " becomes " [[x2/_]] ". Whitespace-only text comes back unchanged.
      Func<string, string> addSuperscript = s => s.Trim().Length == 0 ? s : s.Replace(s.Trim(), "[[" + s.Trim() + "/_]]");

      m_superscript_button.Click += (sender, args) =>
      {
        if (m_textarea.RichTextArea.SelectedText.Length > 0)
        {
          // Toggles: if the trimmed selection already starts with "[[" and ends with "/_]]", every
          // such marker is removed, so "[[x2/_]]" becomes "x2"; otherwise the selection is
          // wrapped.
          m_textarea.RichTextArea.SelectedText = m_textarea.RichTextArea.SelectedText.Trim().StartsWith("[[") && m_textarea.RichTextArea.SelectedText.Trim().EndsWith("/_]]") ? m_textarea.RichTextArea.SelectedText.Replace("[[", "").Replace("/_]]", "") : addSuperscript(m_textarea.RichTextArea.SelectedText);
        }
      };

      m_subscript_button = new ImageButton
      {
        ToolTip = Localization.LocalizeString("Toggle subscript formatting", 3837)
      };
      this.ApplyTheme(m_subscript_button, c =>
      {
        c.Image = Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_subscriptSvg, new Size(16, 16));
      });
      m_subscript_button.Width = m_subscript_button.Height;
      // Same scheme with the marker at the front: "n" becomes "[[_/n]]".
      Func<string, string> addSubscript = s => s.Trim().Length == 0 ? s : s.Replace(s.Trim(), "[[_/" + s.Trim() + "]]");

      m_subscript_button.Click += (sender, args) =>
      {
        if (m_textarea.RichTextArea.SelectedText.Length > 0)
        {
          // Removes every "[[_/" and "]]" when the trimmed selection is already wrapped, otherwise
          // wraps it.
          m_textarea.RichTextArea.SelectedText = m_textarea.RichTextArea.SelectedText.Trim().StartsWith("[[_/") && m_textarea.RichTextArea.SelectedText.Trim().EndsWith("]]") ? m_textarea.RichTextArea.SelectedText.Replace("[[_/", "").Replace("]]", "") : addSubscript(m_textarea.RichTextArea.SelectedText);
        }
      };

      Button uppercase_button = null;
      Button lowercase_button = null;
      Button wordcap_button = null;
      Button invert_button = null;
      // Case buttons exist only for text and leader panels and stay null otherwise; they are
      // placed in the layout only outside a panel.
      if (this is RTextPanel || this is RLeaderPanel)
      {
        uppercase_button = new Button { Text = "A", MinimumSize = Size.Empty };
        uppercase_button.ToolTip = Localization.LocalizeString("Uppercase", 4);
        uppercase_button.BindDataContext(c => c.Enabled, (AnnotationViewModel m) => m.CanCapitalisationBeEdited, DualBindingMode.OneWay);
        uppercase_button.Click += (sender, args) => CaseOp(m_textarea.RichTextArea, ToUppercase, DataContext as AnnotationViewModel);

        lowercase_button = new Button { Text = "a", MinimumSize = Size.Empty };
        lowercase_button.ToolTip = Localization.LocalizeString("Lowercase", 55);
        lowercase_button.BindDataContext(c => c.Enabled, (AnnotationViewModel m) => m.CanCapitalisationBeEdited, DualBindingMode.OneWay);
        lowercase_button.Click += (sender, args) => CaseOp(m_textarea.RichTextArea, ToLowercase, DataContext as AnnotationViewModel);

        wordcap_button = new Button { Text = "Abc", MinimumSize = Size.Empty };
        wordcap_button.ToolTip = Localization.LocalizeString("Capitalize words", 57);
        wordcap_button.BindDataContext(c => c.Enabled, (AnnotationViewModel m) => m.CanCapitalisationBeEdited, DualBindingMode.OneWay);
        wordcap_button.Click += (sender, args) => CaseOp(m_textarea.RichTextArea, UppercaseWords, DataContext as AnnotationViewModel);

        invert_button = new Button { Text = "A-a", MinimumSize = Size.Empty };
        invert_button.ToolTip = Localization.LocalizeString("Invert case", 58);
        invert_button.BindDataContext(c => c.Enabled, (AnnotationViewModel m) => m.CanCapitalisationBeEdited, DualBindingMode.OneWay);
        invert_button.Click += (sender, args) => CaseOp(m_textarea.RichTextArea, Invertcase, DataContext as AnnotationViewModel);
      }


      TextAreaLayout = new TableLayout
      {
        Spacing = new Size(5, 5),
        Padding = new Padding(0, 0, 0, 5)
      };

      // Begin Cet non-annotation row

      m_text_symbol_layout = new TextSymbolLayout(m_textarea.RichTextArea, true);

      // The font drop-down cell scales, so it takes the row's spare width beside the label and the
      // case buttons.
      var cet_not_annoatation_row = new TableRow(
        fontLabel, new TableCell(rt_font_drop_down, false)
        {
          ScaleWidth = true
        }
      );

      // The pattern "RTextPanel or RLeaderPanel" binds to "is", so the test reads: not in a panel,
      // and this is either panel type.
      if (!m_in_panel && this is RTextPanel or RLeaderPanel)
      {
        TableLayout cet_not_annoatation_layout = new TableLayout()
        {
          Rows =
          {
            new TableRow()
            {
              Cells =
              {
                uppercase_button,
                lowercase_button,
                wordcap_button,
                invert_button
              }
            }
          }
        };

        cet_not_annoatation_row.Cells.Add(cet_not_annoatation_layout);
      }

      if (addTextControls)
      {
        TextAreaLayout.Rows.Add(new TableLayout(cet_not_annoatation_row) { Spacing = new Size(5, 0) });
      }

      // End Cet non-annotation row



      // Begin FontBoldItalicUnderlineButtonsRow row

      var FontBoldItalicUnderlineButtonsRow = new TableRow();
      // Toolbar order: bold/italic/underline group, divider, text field button, stack button,
      // optional superscript and subscript, then text symbols.
      FontBoldItalicUnderlineButtonsRow.Cells.Add(bold_italic_underline_container);
      FontBoldItalicUnderlineButtonsRow.Cells.Add(new Divider());

      FontBoldItalicUnderlineButtonsRow.Cells.Add(m_show_text_field_button);

      FontBoldItalicUnderlineButtonsRow.Cells.Add(m_stack_button);
      RhinoAppSettings.TryGetBool("AnnotationEnableSuperSubScriptButtonsPreV9", out bool annotationEnableSuperSubScriptButtonsPreV9);
      // Superscript and subscript buttons are added only when the app setting reads true.
      if (annotationEnableSuperSubScriptButtonsPreV9)
      {
        FontBoldItalicUnderlineButtonsRow.Cells.Add(m_superscript_button);
        FontBoldItalicUnderlineButtonsRow.Cells.Add(m_subscript_button);
      }
      FontBoldItalicUnderlineButtonsRow.Cells.Add(m_text_symbol_layout);

      // A trailing null cell takes the spare width so the buttons stay packed to the left.
      FontBoldItalicUnderlineButtonsRow.Cells.Add(null);

      this.FontBoldItalicUnderlineButtonsRow = new TableLayout(FontBoldItalicUnderlineButtonsRow);

      if (addTextControls)
      {
        TextAreaLayout.Rows.Add(this.FontBoldItalicUnderlineButtonsRow);
      }

      // End FontBoldItalicUnderlineButtonsRow row

      // Begin 3rd row

      var addTextControlsAndIsMac = addTextControls && (HostUtils.RunningOnOSX || !m_in_panel);

      if (addTextControls)
      {
        // The text area row scales in height on Mac or outside a panel; in a Windows panel it
        // keeps its natural height.
        TextAreaLayout.Rows.Add(new TableRow { Cells = { m_textarea }, ScaleHeight = addTextControlsAndIsMac });
      }

      // End 3rd row



      // Begin 4th row

      if (m_in_panel)
      {
        // Inside a panel, an Edit Style button opens the document properties page and a Match
        // button, visible per InProperiesPanel, matches this annotation to another.
        var ann_but = new Button { Text = Localization.LocalizeString("Edit Style", 365) + "..." };
        ann_but.Click += (s, e) => (DataContext as AnnotationViewModel)?.DisplayDocumentPropertiesPage();

        m_match_annotation_button = new Button { Text = Localization.LocalizeString("Match", 59) };
        m_match_annotation_button.BindDataContext(c => c.Visible, (AnnotationViewModel m) => m.InProperiesPanel, DualBindingMode.OneWay);
        m_match_annotation_button.Click += (sender, args) => (DataContext as AnnotationViewModel)?.UpdateAnnotationToMatch();

        TextAreaLayout.Rows.Add(
          new TableLayout(
            new TableRow(new TableCell(ann_but), null),
            new TableRow(new TableCell(m_match_annotation_button), null)
          )
        );
      }

      // End 4th row


      // Begin 5th row

      m_dimstyle_len_units_label = NewEmphasizedLabel(Localization.LocalizeString("Unit - Format", 128));
      // The unit-format row is placed only for text and leader panels inside a panel, and is
      // visible only when the text has measurable fields; elsewhere these controls are created but
      // never shown.
      m_dimstyle_len_units_label.BindDataContext(c => c.Emphasize, (AnnotationViewModel m) => m.PrimaryDimensionLengthDisplayIsOverridden, DualBindingMode.OneWay);

      m_dimstyle_len_units_control = new DropDown()
      {
        ItemKeyBinding = Binding.Delegate((DimensionLengthDisplayInfo lu) => lu.DimensionLengthDisplayName),
        ItemTextBinding = Binding.Delegate((DimensionLengthDisplayInfo lu) => lu.LocalizedDescription)
      };
      m_dimstyle_len_units_control.BindDataContext(c => c.DataStore, (AnnotationViewModel m) => m.DimensionLengthDisplayInfos, DualBindingMode.OneWay);
      m_dimstyle_len_units_control.SelectedKeyBinding.BindDataContext((AnnotationViewModel m) => m.PrimaryDimensionLengthDisplay, DualBindingMode.OneWay);

      if (m_in_panel && (this is RLeaderPanel || this is RTextPanel))
      {
        m_dimstyle_len_units_label.BindDataContext(c => c.Visible, (AnnotationViewModel m) => m.TextHasMeasurableTextFields, DualBindingMode.OneWay);
        m_dimstyle_len_units_control.BindDataContext(c => c.Visible, (AnnotationViewModel m) => m.TextHasMeasurableTextFields, DualBindingMode.OneWay);
        TextAreaLayout.Rows.Add(
          new TableLayout()
          {
            Rows =
            {
              m_dimstyle_len_units_label,
              m_dimstyle_len_units_control,
              null
            }
          }
        );
      }


      // End 5th row

      MainLayout = new RhinoPropertiesPageTableLayout();

      // Inside a panel, the style details are inserted above the text rows and all of it goes into
      // one expander, expanded by default and titled Text or Style depending on addTextControls.
      ExpanderTableLayout = new TableLayout();
      if (m_in_panel)
      {
        TextAreaLayout.Padding = new Padding(0);
        TextAreaLayout.Rows.Insert(0, AnnotationStyleDetailsLayout);

        TextAreaExpander = NewEmphasizedExpander(addTextControls ? Localization.LocalizeString("Text", 258) : Localization.LocalizeString("Style", 5367), null, TextAreaLayout, true);

        ExpanderTableLayout.Rows.Add(TextAreaExpander);

        MainLayout.Rows.Add(ExpanderTableLayout);

      }
      else
      {
        // Outside a panel, style details and text area are separate rows, with the text area row
        // taking spare height.
        MainLayout.Rows.Add(AnnotationStyleDetailsLayout);
        MainLayout.Rows.Add(new TableRow(new TableCell(TextAreaLayout)) { ScaleHeight = true });
      }

      // Begin 6th row

      if (!addTextControlsAndIsMac)
      {
        // When the text area row does not scale, a trailing null row takes the leftover height
        // instead.
        MainLayout.Rows.Add(null);
      }

      // End 6th row

      Content = MainLayout;
      // Width alignment runs only in a panel; outside one the handler is unsubscribed.
      if (m_in_panel)
        SizeChanged += AnnotationPanel_SizeChanged;
      else
        SizeChanged -= AnnotationPanel_SizeChanged;
    }

    /// <summary>
    /// Cells scale their width only inside a panel, so labels and values share the available width
    /// there.
    /// </summary>
    protected TableCell tc(Control ctrl)
    {
      var cell = new TableCell(ctrl, false);
      if (m_in_panel)
        cell.ScaleWidth = true;
      return cell;
    }

    /// <summary>
    /// True on Mac; on Windows true only when no ancestor matches PropertiesEditorPanel. The
    /// Windows result is cached in _inPropertiesEditorPanel as -1 unknown, 0 not found, 1 found,
    /// and the walk stops at the first match.
    /// </summary>
    private bool AlignInOnSize
    {
      get
      {
        if (HostUtils.RunningOnOSX)
          return true;

        // Windows
        if (_inPropertiesEditorPanel < 0)
        {
          _inPropertiesEditorPanel = 0;
          Type? target = typeof(PropertiesEditorPanel);
          for (Container? p = Parent; _inPropertiesEditorPanel < 1 && p is not null; p = p.Parent)
            if (p.GetType().IsAssignableFrom(target))
              _inPropertiesEditorPanel = 1;
        }
        return 0 == _inPropertiesEditorPanel;
      }
    }

    protected List<Control> controlsToAlign = new List<Control>();

    /// <summary>
    /// -1 means the parent chain has not been checked yet; see AlignInOnSize.
    /// </summary>
    int _inPropertiesEditorPanel = -1;

    void AnnotationPanel_SizeChanged(object sender, EventArgs e)
    {
      if (!AlignInOnSize)
        return;
      // Numeric boxes take the style drop-down's full width and other controls 5 less: at 100 they
      // get 100 and 95. A result of 0 or below is clamped to 1.
      foreach (var c in controlsToAlign)
      {
        // NumericUpDown controls don't 'paint' their borders if the control is too narrow
        int w = (c is NumericUpDownWithUnitParsing ? m_annotation_styles_drop_down.Width : m_annotation_styles_drop_down.Width - 5);
        c.Width = (w > 0 ? w : 1);
      }
    }


    void SetIsCursorAtEndOfBuffer()
    {
      // With text selected, the caret state is left as it is; it is only updated for a bare caret.
      if (!string.IsNullOrEmpty(m_textarea.RichTextArea.SelectedText))
        return;

      AnnotationViewModel? viewModel = DataContext as AnnotationViewModel;
      if (viewModel is not null)
      {
        var caretIndex = m_textarea.RichTextArea.CaretIndex;
        // Newlines are removed before the length is taken, so with text "ab", a newline and "cd"
        // the length is 4; a caret at 4 or more, while the text area has focus, counts as at the
        // end.
        var stringLength = m_textarea.RichTextArea.Text.Replace(Environment.NewLine, "").Length;
        viewModel.IsCursorAtEndOfBuffer = m_textarea.HasFocus && (caretIndex >= stringLength);
      }
    }

    /// <summary>
    /// T only types the text expression; every other binding targets AnnotationViewModel directly.
    /// </summary>
    protected void SetTextAreaBindings<T>(RichTextArea mTextarea, System.Linq.Expressions.Expression<Func<T, string>> gettextstring) where T : AnnotationViewModel
    {
      // Plain text and the selected text flow only from the control to the view model; the
      // selected text updates on every SelectionChanged.
      mTextarea.BindDataContext(c => c.Text, (AnnotationViewModel m) => m.PlainText, DualBindingMode.OneWayToSource);
      mTextarea.BindDataContext(
        Binding.Delegate((RichTextArea c) => c.SelectedText, null, (c, eh) => c.SelectionChanged += eh, (c, eh) => c.SelectionChanged -= eh),
        Binding.Property((AnnotationViewModel m) => m.SelectedText),
        DualBindingMode.OneWayToSource);
      mTextarea.BindDataContext(c => c.Font, (AnnotationViewModel m) => m.Font, DualBindingMode.TwoWay);
      mTextarea.BindDataContext(c => c.Enabled, (AnnotationViewModel m) => m.CanPropertyTextStringBeEdited, DualBindingMode.OneWay);
      mTextarea.BindDataContext(
        Binding.Delegate(
          (RichTextArea ctrl) => ctrl.Rtf,
          (ctrl, str) =>
          {
            // An empty or null value from the view model clears the buffer instead of setting
            // empty content.
            if (string.IsNullOrEmpty(str))
            {
              ctrl.Buffer.Clear();
              return;
            }

            // Strings starting with the RTF header load as RTF; anything else loads as plain text.
            var format = str.StartsWith("{\\rtf") ? RichTextAreaFormat.Rtf : RichTextAreaFormat.PlainText;

            AnnotationViewModel? viewModel = DataContext as AnnotationViewModel;

            // When the first character's font is an engraving or single-stroke font, the editor
            // shows plain text in the default Rhino font at size 10, using the dimension's plain
            // user text or the plain text with fields when present.
            if ((viewModel.FirstCharFont?.IsEngravingFont ?? false) || (viewModel.FirstCharFont?.IsSingleStrokeFont ?? false))
            {
              var font = Functions.DefaultRhinoFont;
              ctrl.Font = EtoExtensions.ToEto(font, 10, FontDecoration.None);
              format = RichTextAreaFormat.PlainText;
              if (viewModel is DimensionViewModel)
              {
                if ((viewModel as DimensionViewModel).PlainUserText != null)
                {
                  str = (viewModel as DimensionViewModel).PlainUserText;
                }
              }
              else if (viewModel.PlainTextWithFields != null)
              {
                str = viewModel.PlainTextWithFields;
              }
            }

            // All writes go through SafeSetContent, which suppresses change events and reports
            // load errors.
            SafeSetContent(ctrl, format, str);
          },
          (ctrl, ehandler) => ctrl.TextChanged += ehandler,
          (ctrl, ehandler) => ctrl.TextChanged -= ehandler),
        Binding.Property(gettextstring),
        DualBindingMode.TwoWay);

      mTextarea.BindDataContext(
        Binding.Delegate(
          (RichTextArea c) =>
          {
            AnnotationViewModel? viewModel = DataContext as AnnotationViewModel;
            if (viewModel != null)
            {
              // For engraving or single-stroke fonts the view model's quartet name is reported as
              // is, since the editor shows them in the default font.
              var rhinofont = Functions.RhinoFont(viewModel.SelectedFontQuartetName, viewModel.FontIsBold, viewModel.FontIsItalic);
              if (rhinofont.IsEngravingFont || rhinofont.IsSingleStrokeFont)
                return viewModel.SelectedFontQuartetName;
            }

            if (c.Font == null)
              return "";

            // Otherwise the quartet is looked up from the selection's family and typeface; an
            // empty string is returned when no font is set or none matches.
            var face = Functions.RhinoFont(c.SelectionFamily.Name, c.SelectionTypeface.Name);
            return face?.QuartetName ?? "";
          },
          (c, v) =>
          {
            AnnotationViewModel? viewModel = DataContext as AnnotationViewModel;
            // Empty names, the "varies" string, a missing view model or a font marked not
            // installed leave the selection font unchanged.
            if (string.IsNullOrEmpty(v) || string.CompareOrdinal(v, AnnotationViewModel.VariesString) == 0 || (viewModel?.QuartetNameFontIsNotInstalled ?? true))
              return;

            // get bold status from original font
            bool bold = Functions.RhinoFont(c.SelectionFont.FamilyName, c.SelectionFont.Typeface.Name)?.Bold ?? c.SelectionBold;
            // Bold comes from the selection's current font lookup, falling back to SelectionBold,
            // so the weight carries over to the new quartet.
            var face = Functions.RhinoFont(v, bold, c.SelectionItalic);
            // Engraving and single-stroke fonts are shown in the default Rhino font across the
            // whole text; the selection is saved and restored around SelectAll.
            if (face.IsEngravingFont || face.IsSingleStrokeFont)
            {
              face = Functions.DefaultRhinoFont;
              var rangeMemory = c.Selection;
              c.SelectAll();
              var font = Functions.FontToEto(face, FontDecoration.None);
              SafeSetSelectionFont(c, font);
              c.Selection = rangeMemory;
            }
            else
            {
              var font = Functions.FontToEto(face, FontDecoration.None);
              SafeSetSelectionFont(c, font);
            }
          },
          (c, eh) => c.SelectionChanged += eh,
          (c, eh) => c.SelectionChanged -= eh),
        Binding.Property((AnnotationViewModel m) => m.SelectedFontQuartetName),
        DualBindingMode.OneWay);

      mTextarea.BindDataContext(
        Binding.Delegate(
          (RichTextArea c) => c.SelectionBold,
          (c, v) =>
          {
            if (c.Font == null)
              return;

            AnnotationViewModel? viewModel = DataContext as AnnotationViewModel;

            // so applying what the last bold/italic/underline button click process means it is clear what you're changing next and doesn't change font quartetname (and therefore bold/italic/underline buttons) when you radio box twiddle
            if (string.IsNullOrWhiteSpace(c.Text)
                              || AnnotationViewModel.RtfFontApplyMode == RtfFontApplyModes.IfSelectionIsEmptyThenApplyToEntireString
                              || (AnnotationViewModel.RtfFontApplyMode == RtfFontApplyModes.IfSelectionIsEmptyThenApplyToEntireStringExceptWhenCaretAtEol && viewModel?.IsCursorAtEndOfBuffer == true)
                              || !(string.IsNullOrEmpty(c.SelectedText) || (c.SelectedText == c.Text)))
            {
              if (viewModel?.IsCursorAtEndOfBuffer == true)
                viewModel.IsCursorAtEndOfBuffer = false;
            }

            // leave to Eto in this case
            if (viewModel?.QuartetNameFontIsNotInstalled == true)
              return;

            // The font is rebuilt from the selection's quartet with the requested bold and the
            // current italic; the size falls back to 20 when the control has no font, and
            // underline is kept from the selection.
            var baseFont = Functions.RhinoFont(Functions.RhinoFont(c.SelectionFont.FamilyName, c.SelectionTypeface.Name).QuartetName, v, c.SelectionItalic); // NB basefont always updates to reflect selection
            var etoFont = Functions.FontToEto(baseFont, FontDecoration.None);
            etoFont = new Eto.Drawing.Font(etoFont.Typeface, c.Font?.Size ?? 20, c.SelectionUnderline ? FontDecoration.Underline : FontDecoration.None);
            // SelectionBold is written only when it differs from the rebuilt font's weight.
            if (c.SelectionBold != etoFont.Bold)
            {
              c.SelectionBold = etoFont.Bold;
            }
          },
          (ctrl, eh) => ctrl.SelectionChanged += eh,
          (ctrl, eh) => ctrl.SelectionChanged -= eh),
        Binding.Property((AnnotationViewModel m) => m.FontIsBold),
        DualBindingMode.OneWay);

      mTextarea.BindDataContext(
        Binding.Delegate(
          (RichTextArea c) => c.SelectionItalic,
          (c, v) =>
          {
            if (c.Font == null)
              return;

            AnnotationViewModel? viewModel = DataContext as AnnotationViewModel;

            // Same apply-mode test as the bold binding, with the same IsCursorAtEndOfBuffer reset.
            if (string.IsNullOrWhiteSpace(c.Text)
                              || AnnotationViewModel.RtfFontApplyMode == RtfFontApplyModes.IfSelectionIsEmptyThenApplyToEntireString
                              || (AnnotationViewModel.RtfFontApplyMode == RtfFontApplyModes.IfSelectionIsEmptyThenApplyToEntireStringExceptWhenCaretAtEol && viewModel?.IsCursorAtEndOfBuffer == true)
                              || !(string.IsNullOrEmpty(c.SelectedText) || (c.SelectedText == c.Text)))
            {
              if (viewModel?.IsCursorAtEndOfBuffer == true)
                viewModel.IsCursorAtEndOfBuffer = false;
            }

            // leave to Eto in this case
            if (viewModel?.QuartetNameFontIsNotInstalled == true)
              return;

            // Rebuilds the font with the current bold and the requested italic, then writes
            // SelectionItalic only when it differs.
            var baseFont = Functions.RhinoFont(Functions.RhinoFont(c.SelectionFont.FamilyName, c.SelectionTypeface.Name).QuartetName, c.SelectionBold, v);
            var etoFont = Functions.FontToEto(baseFont, FontDecoration.None);
            etoFont = new Eto.Drawing.Font(etoFont.Typeface, c.Font?.Size ?? 20, c.SelectionUnderline ? FontDecoration.Underline : FontDecoration.None);
            if (c.SelectionItalic != etoFont.Italic)
            {
              c.SelectionItalic = etoFont.Italic;
            }
          },
          (ctrl, eh) => ctrl.SelectionChanged += eh,
          (ctrl, eh) => ctrl.SelectionChanged -= eh),
        Binding.Property((AnnotationViewModel m) => m.FontIsItalic),
        DualBindingMode.OneWay);

      mTextarea.BindDataContext(
        Binding.Delegate(
          (RichTextArea c) => c.SelectionUnderline,
          (c, v) =>
          {
            if (c.Font == null)
              return;

            AnnotationViewModel? viewModel = DataContext as AnnotationViewModel;
            // Same apply-mode test again; underline needs no font lookup and is written directly
            // when it differs.
            if (string.IsNullOrWhiteSpace(c.Text)
                              || AnnotationViewModel.RtfFontApplyMode == RtfFontApplyModes.IfSelectionIsEmptyThenApplyToEntireString
                              || (AnnotationViewModel.RtfFontApplyMode == RtfFontApplyModes.IfSelectionIsEmptyThenApplyToEntireStringExceptWhenCaretAtEol && viewModel?.IsCursorAtEndOfBuffer == true)
                              || !(string.IsNullOrEmpty(c.SelectedText) || (c.SelectedText == c.Text)))
            {
              if (viewModel?.IsCursorAtEndOfBuffer == true)
                viewModel.IsCursorAtEndOfBuffer = false;
            }

            // leave to Eto in this case
            if (viewModel?.QuartetNameFontIsNotInstalled == true)
              return;

            if (c.SelectionUnderline != v)
            {
              c.SelectionUnderline = v;
            }
          },
          (ctrl, eh) => ctrl.SelectionChanged += eh,
          (ctrl, eh) => ctrl.SelectionChanged -= eh),
        Binding.Property((AnnotationViewModel m) => m.FontIsUnderlined),
        DualBindingMode.OneWay);
    }

    void SafeSetSelectionFont(Eto.Forms.RichTextArea ctrl, Eto.Drawing.Font f)
    {
      // Snapshot of the RTF taken before the change, so a failure can put the content back.
      string rtf = ctrl.Rtf;
      try
      {
        ctrl.SelectionFont = f;
        // On WPF the parent layout is updated after a font change.
        if (ctrl.Platform.IsWpf)
          ctrl.FindParent<Layout>()?.Update();
      }
      catch (Exception ex)
      {
        // A failed font change restores the snapshot, writes the font's localized name and the
        // error to the command line, and files an exception report.
        ctrl.Rtf = rtf; // restore text to last sane state

        RhinoApp.WriteLine(string.Format(Localization.LocalizeString("Error: Font '{0}' cannot be used. {1}", 767), f.Family?.LocalizedName, ex.Message));
        HostUtils.ExceptionReport(ex);
      }
    }

    void SafeSetContent(Eto.Forms.RichTextArea ctrl, RichTextAreaFormat rtafmt, string str)
    {
      // Raised around the content write so the view model ignores the change events it triggers;
      // it is lowered after the try/catch on both the success and the caught-failure path.
      AnnotationViewModel.SuppressChangeEvent = true;

      try
      {
        if (rtafmt == RichTextAreaFormat.Rtf)
          ctrl.Rtf = str;
        else
          ctrl.Text = str;

        if (ctrl.Platform.IsWpf)
          ctrl.FindParent<Layout>()?.Update();

        // A successful load restores a transparent background and re-enables the editor, undoing
        // an earlier failure state.
        m_textarea.BackgroundColor = Eto.Drawing.Colors.Transparent;
        m_textarea.Enabled = true;
      }
      catch (Exception ex)
      {
        // On failure the editor is disabled, turned red and shows a localized message, and the
        // error is logged and reported.
        m_textarea.Enabled = false;
        m_textarea.BackgroundColor = Eto.Drawing.Colors.Red;
        ctrl.Text = Localization.LocalizeString("Invalid text or unusable font. See log for details.", 768);
        RhinoApp.WriteLine(string.Format(Localization.LocalizeString("Error loading text: {0}", 769), ex.Message));
        HostUtils.ExceptionReport(ex);
      }
      AnnotationViewModel.SuppressChangeEvent = false;
    }

    public void SetDataContext(AnnotationViewModel vm)
    {
      // UpdatingContext stays raised for the whole swap, so the TextChanged handler does not push
      // the new context's text back as an edit.
      AnnotationViewModel.UpdatingContext = true;

      AnnotationViewModel thisViewModel = DataContext as AnnotationViewModel;

      // The outgoing view model is disabled and the incoming one enabled before the switch; the
      // assignment is skipped for a disposed panel, but the flags are still updated.
      if (thisViewModel != null)
        thisViewModel.Enabled = false;

      if (vm != null)
        vm.Enabled = true;

      if(!IsDisposed)
        DataContext = vm;

      AnnotationViewModel.UpdatingContext = false;
    }

    void ControlsUpdateBindings()
    {
      // Pulls current values from the view model into every registered control.
      foreach (var item in m_eto_controls)
        item.UpdateBindings(BindingUpdateMode.Destination);
    }

    /// <summary>
    /// Signature shared by the four case transforms used by CaseOp.
    /// </summary>
    delegate string CaseFunc(string s, CultureInfo c);

    static string ToUppercase(string s, CultureInfo culture)
    {
      return s.ToUpper(culture);
    }

    static string ToLowercase(string s, CultureInfo culture)
    {
      return s.ToLower(culture);
    }

    /// <summary>
    /// Capitalizes the first character and any character after a space, lowering all others: "hello
    /// WORLD" becomes "Hello World". Only the space character starts a word, so "a-b" becomes "A-b"
    /// and a tab does not start a new word.
    /// </summary>
    static string UppercaseWords(string s, CultureInfo culture)
    {
      char[] newstring = s.ToCharArray();

      if(newstring.Length >= 1)
      {
        newstring[0] = char.ToUpper(newstring[0], culture);
      }

      for (int i = 1; i < newstring.Length; i++)
      {
        if (newstring[i - 1] == ' ')
        {
          newstring[i] = char.ToUpper(newstring[i], culture);
        }
        else
        {
          newstring[i] = char.ToLower(newstring[i], culture);
        }
      }

      return new string(newstring);
    }

    /// <summary>
    /// Swaps the case of letters only and leaves other characters as they are: "aB1" becomes "Ab1".
    /// </summary>
    static string Invertcase(string s, CultureInfo culture)
    {
      char[] newstring = s.ToCharArray();

      for (int i = 0; i < newstring.Length; i++)
      {
        if (char.IsLower(newstring[i]))
        {
          newstring[i] = char.ToUpper(newstring[i], culture);
        }
        else if (char.IsUpper(newstring[i]))
        {
          newstring[i] = char.ToLower(newstring[i], culture);
        }
      }

      return new string(newstring);
    }

    /// <summary>
    /// Applies a case transform to the selection, or to the whole text when nothing is selected,
    /// then restores the original selection, refocuses the editor and commits the text.
    /// </summary>
    static void CaseOp(RichTextArea rta, CaseFunc func, AnnotationViewModel? vm)
    {
      if (vm is null)
        return;

      // Formatting state is read before the change so the message below can report when the case
      // change dropped RTF formatting.
      bool inRTF = vm.HasRtfFormatting;

      var sel = rta.Selection;
      if (sel.Length() < 1)
      {
        rta.SelectAll();
      }
      string str = rta.SelectedText;

      // The culture comes from the current language id, so culture-specific case rules follow the
      // UI language.
      CultureInfo usersLanguage = new CultureInfo(Localization.CurrentLanguageId);
      rta.SelectedText = func(str, usersLanguage);
      rta.Selection = sel;

      rta.Focus();

      vm?.CommitTextString();

      if (inRTF && !vm.HasRtfFormatting)
      {
        RhinoApp.WriteLine(Localization.LocalizeString("Case change removed text formatting.", 250));
      }
    }

    protected EmphasizedLabel NewEmphasizedLabel(string text)
    {
      var label = new EmphasizedLabel
      {
        Text = text,
        VerticalAlignment = VerticalAlignment.Center
      };

      // Inside a panel labels do not wrap, so the full text is also given as a tooltip.
      if (m_in_panel)
      {
        label.ToolTip = text;
        label.Wrap = WrapMode.None;
      }

      return label;
    }

    protected EmphasizedExpander NewEmphasizedExpander(string title, string toolTip, TableLayout content, bool expand = false)
    {
      // Content gets the left/right expander padding and no vertical padding; a blank tooltip is
      // not set.
      var panel = new EmphasizedExpander(title)
      {
        Padding = new Padding(expanderLeftPadding, expanderRightPadding, 0, 0),
        Expanded = expand,
        Content = content
      };

      if (!string.IsNullOrWhiteSpace(toolTip))
        panel.ToolTip = toolTip;

      return panel;
    }

    /// <summary>
    /// Shared by all panels and keyed by the item's string; it records whether that font can draw
    /// its own name and is never cleared.
    /// </summary>
    static readonly Dictionary<string, bool> s_fontContainsNameGlyphs = new Dictionary<string, bool>();

    internal static void FormatFontDropDownItems(DropDownFormatEventArgs e, DropDown dd)
    {
      var f = e.Font;
      var str = e.Item?.ToString();

      // Items without a font or text keep the default rendering.
      if (f is null || string.IsNullOrEmpty(str))
        return;

      Eto.Drawing.Font? ef = null;

      // this could be rendering quite a few fonts on a big system if checking glyph coverage. use cached results if available
      if (!s_fontContainsNameGlyphs.TryGetValue(str, out bool retValue))
      {
        try
        {
          Rhino.DocObjects.Font? rf = Functions.RhinoFont(str, false, false);
          // Engraving, single-stroke and symbol fonts, and names that do not resolve, get no
          // custom font and are cached as false.
          if (rf is not null
            && !rf.IsEngravingFont
            && !rf.IsSingleStrokeFont
            && !rf.IsSymbolFont
            )
          {
            ef = EtoExtensions.ToEto(rf, f.Size, FontDecoration.None);
          }
          if (ef?.Typeface is not null)
          {
            if (ef.Typeface.IsSymbol)
            {
              retValue = false; // lots of glyphs like ~, (,), { and, && in some of these. So skip custom-rendering these and rely on the standard glyph rendering.
            }
            else
            {
              string ss = dd.ItemTextBinding.GetValue(e.Item);
              if (!string.IsNullOrEmpty(ss))
              {
                // Checks the span from the lowest to the highest character code in the displayed
                // name: for "Arial" that is 'A' (65) to 'r' (114), and the font must cover the
                // whole range.
                Range<int> range = new Range<int>((int)ss.Min(), (int)ss.Max());
                retValue = ef.Typeface.HasCharacterRange(range);
              }
            }
          }
          else
          {
            retValue = false;
          }
        }
        catch
        {
          // Any exception while probing the font caches false for that item.
          retValue = false;
        }
        s_fontContainsNameGlyphs[str] = retValue;
      }

      if (retValue == true)
      {
        // On a cache hit the font was not built in this call, so it is created here from the name
        // before being applied.
        ef ??= Functions.RhinoFont(str, false, false)?.ToEto(f.Size, FontDecoration.None);
        if (ef is not null)
          e.Font = ef;
      }
    }

    void OnFontDropDownOpening(object o, EventArgs e)
    {
      // The current quartet name is stored before the list opens, and is compared in
      // DropDownClosed to detect reselecting the same font.
      ControlFontFaceName = (rt_font_drop_down.SelectedValue as FontQuartet)?.QuartetName ?? "";
      (DataContext as AnnotationViewModel).UserInteractingWithFontDropDown = true; // We have to switch of roundtrip update here. The rtf action might destroy a radiobutton, which is underneath the cursor. This triggers a MouseEnter-Event for the new instance and a MouseLeave event for the old one (which cannot be found anymore). These events will set this flag back to 'true' for control currently under cursor.
    }
  }
}
