/*
 * Builds the Text Field dialog: a list of field types on the left and, on the right, a description
 * plus a settings section chosen by the selected type. One section control per TextFieldType is
 * created up front and kept in a dictionary. Selecting a list item swaps the matching control into
 * the content panel, or shows a NOT MAPPED label when there is none. A static view model field
 * passes the view model to the sections built in the constructor, so CreateDialog stores it before
 * it builds the panel, and DataContext changes refresh it later.
 */
using Eto.Forms;
using Rhino.Commands;
using Rhino.UI.Forms;
using Rhino.UI.ViewModels;
using System.Collections.Generic;

namespace Rhino.UI.Controls
{
  class TextFieldPanel : Panel
  {
    /// <summary>
    /// Built once per panel; the same control instance is shown again each time its type is
    /// selected.
    /// </summary>
    readonly Dictionary<TextFieldType, Control> m_sections;
    /// <summary>
    /// Static, so it is shared by all instances. It must hold the view model before the constructor
    /// runs, because several sections take it as a constructor argument.
    /// </summary>
    static TextFieldViewModel m_g_text_field_view_model;

    public static CommandDialog CreateDialog(TextFieldViewModel viewmodel, Eto.Drawing.Point? initialLocation = null)
    {
      // This must come before the initializer below: Content = new TextFieldPanel() runs before
      // DataContext is assigned, and the sections read this field.
      m_g_text_field_view_model = viewmodel;

      CommandDialog dialog = new CommandDialog
      {
        Title = Localization.LocalizeString("Text Field", 448),
        MinimumSize = new Eto.Drawing.Size(500, 400),
        Content = new TextFieldPanel(),
        DataContext = viewmodel
      };

      dialog.SetPositionType(typeof(TextFieldPanel));

      dialog.HelpButtonClick += (sender, args) => { UI.RhinoHelp.Show("information/text_fields.htm"); };

      // The given point is moved back by the minimum size, so a dialog of minimum size ends with
      // its bottom-right corner there. Example: point (900, 700) with a 500 by 400 minimum gives
      // location (400, 300).
      if (initialLocation.HasValue)
      {
        var loc = initialLocation.Value;
        loc.X = loc.X - dialog.MinimumSize.Width;
        loc.Y = loc.Y - dialog.MinimumSize.Height;
        dialog.Location = loc;
      }

      // This style applies to every Label in the dialog and left-aligns it.
      dialog.Styles.Add<Label>(null, l =>
      {
        l.TextAlignment = TextAlignment.Left;
      });

      return dialog;
    }

    protected override void OnDataContextChanged(System.EventArgs e)
    {
      // A context that is not a TextFieldViewModel, null included, leaves the static field
      // unchanged.
      var viewmodel = DataContext as TextFieldViewModel;
      if (null != viewmodel)
        m_g_text_field_view_model = viewmodel;
      base.OnDataContextChanged(e);
    }

    public TextFieldPanel()
    {
      // Each key gets its own instance, even where several types share a section class, such as
      // the object and block types that use TextFieldSelectObject.
      m_sections = new Dictionary<TextFieldType, Control>()
      {
        [TextFieldType.Area] = new TextFieldWithUnitScaling(m_g_text_field_view_model),
        [TextFieldType.BlockAttributeText] = new TextFieldBlockAttributeTextSection(),
        [TextFieldType.BlockInstanceCount] = new TextFieldBlockSection(),
        [TextFieldType.BlockInsertionCoordinate] = new TextFieldBlockInsertionCoordinate(),
        [TextFieldType.BlockDescription] = new TextFieldSelectObject(m_g_text_field_view_model),
        [TextFieldType.BlockName] = new TextFieldSelectObject(m_g_text_field_view_model),
        [TextFieldType.CurveLength] = new TextFieldWithUnitScaling(m_g_text_field_view_model),
        [TextFieldType.Date] = new TextFieldDateSection(),
        [TextFieldType.DateModified] = new TextFieldDateSection(),
        [TextFieldType.DetailScale] = new TextFieldDetailScale(),
        [TextFieldType.DimValue] = new TextFieldDimValue(),
        [TextFieldType.DocumentText] = new TextFieldDocumentUserText(m_g_text_field_view_model),
        [TextFieldType.FileName] = new TextFieldFileNameSection(),
        [TextFieldType.LayerName] = new TextFieldLayerName(),
        [TextFieldType.LayoutUserText] = new TextFieldLayoutUserText(m_g_text_field_view_model),
        [TextFieldType.ModelUnits] = new TextFieldEvaluatedResult(),
        [TextFieldType.Notes] = new TextFieldNotesSection(),
        [TextFieldType.NumPages] = new TextFieldEvaluatedResult(),
        [TextFieldType.ObjectLayer] = new TextFieldSelectObject(m_g_text_field_view_model),
        [TextFieldType.ObjectName] = new TextFieldSelectObject(m_g_text_field_view_model),
        [TextFieldType.ObjectPageName] = new TextFieldSelectObject(m_g_text_field_view_model),
        [TextFieldType.ObjectPageNumber] = new TextFieldSelectObject(m_g_text_field_view_model),
        [TextFieldType.PageName] = new TextFieldPageName(),
        [TextFieldType.PageNumber] = new TextFieldPageNumberMinusValue(),
        [TextFieldType.PageWidth] = new TextFieldEvaluatedResult(),
        [TextFieldType.PageHeight] = new TextFieldEvaluatedResult(),
        [TextFieldType.PaperName] = new TextFieldEvaluatedResult(),
        [TextFieldType.PointCoordinate] = new TextFieldSelectPoint(),
        [TextFieldType.UserText] = new TextFieldAttributeUserText(m_g_text_field_view_model),
        [TextFieldType.Volume] = new TextFieldWithVolumeUnitScaling(m_g_text_field_view_model)
      };

      var section_content = new Panel();

      // Keys are TextFieldType names as strings. SelectedFieldType is converted with the same
      // enum-to-string binding, so list keys and the view model's selection match.
      var listbox = new ListBox
      {
        ItemTextBinding = Binding.Property((TextFieldData m) => m.LocalName),
        ItemKeyBinding = Binding.Property((TextFieldData m) => m.Style).EnumToString(TextFieldType.None),
        Height = 100
      };
      listbox.BindDataContext(c => c.DataStore, (TextFieldViewModel m) => m.FieldTypes);
      listbox.SelectedKeyBinding.BindDataContext(Binding.Property((TextFieldViewModel m) => m.SelectedFieldType).EnumToString(TextFieldType.None));

      // One way to source: the getter is never used, and each selection change calls the setter,
      // which swaps the section. A null selection or an unmapped style shows the NOT MAPPED label.
      listbox.SelectedValueBinding.Cast<TextFieldData>().Bind(() => null, value =>
      {
        Control page = null;

        if (null != value)
        {
          m_sections.TryGetValue(value.Style, out page);
        }

        section_content.Content = page ?? new Label { Text = Localization.LocalizeString("NOT MAPPED", 750), TextAlignment = TextAlignment.Left };
      }, mode: DualBindingMode.OneWayToSource);

      var description_content = new Label { TextAlignment = TextAlignment.Left };
      description_content.TextBinding.BindDataContext((TextFieldViewModel m) => m.SelectedFieldDescription);

      // Panel1 is the fixed panel, so the list stays about 200 wide while the description and
      // section side takes any resizing.
      Content = new Splitter
      {
        FixedPanel = SplitterFixedPanel.Panel1,
        Position = 200,
        Panel1 = listbox,
        Panel2 = new StackLayout
        {
          Height = 550,
          HorizontalContentAlignment = HorizontalAlignment.Stretch,
          Padding = new Eto.Drawing.Padding(5),
          Spacing = 10,
          Items =
          {
            new GroupBox
            {
              Padding = new Eto.Drawing.Padding(10),
              Text = Localization.LocalizeString("Description", 449),
              Content = description_content
            },
            new StackLayoutItem(section_content, true) // true = expand to fill space
          }
        }
      };
    }
  }
}
