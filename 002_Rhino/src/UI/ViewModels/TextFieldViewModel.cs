/*
 * Builds a text field expression of the form %<Name("arg",...)>% for one chosen field type and
 * keeps it current while the dialog is edited. Each input sits in a private field behind a
 * property. When SetProperty reports a real change, the setter calls UpdateFormatString, which
 * rebuilds FormatString through BuildFormatString and re-raises the preview properties that echo
 * it. The lists the dialog shows (layers, layouts, dimension styles, block definitions) are
 * recomputed from the document on every read. Selections are stored as indexes into those lists,
 * so every index is range-checked and becomes an empty argument when it is out of range. Objects
 * come from an interactive pick filtered by field type, user text keys come from a grid of name
 * and value pairs, and CalculateFinalFormatString rebuilds once more before handing the text back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Eto.Forms;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Input.Custom;
using Rhino.UI.ObjectProperties;

namespace Rhino.UI.ViewModels
{
  /// <summary>
  /// View model of the "Text Field" dialog (TextFieldPanel). The user picks a field type and fills
  /// in that type's section; every change rebuilds FormatString, the text field expression
  /// "%&lt;Name("arg", ...)&gt;%" that CalculateFinalFormatString hands to the calling text editor.
  /// </summary>
  class TextFieldViewModel : ViewModel
  {
    /// <summary>
    /// Fills every list the dialog binds to and sets the first selections: the date format starts
    /// at the first preset, the culture at the current culture's entry, and the unit at the
    /// document's model unit system, or -1 when there is no document.
    /// </summary>
    public TextFieldViewModel(RhinoDoc doc, bool fromAnnotation = false)
    {
      Doc = doc;
      // None is left out so the type list holds only real fields; each entry gets its display name
      // and description from the two static helpers at the end of the class.
      FieldTypes = Enum.GetValues(typeof(TextFieldType))
        .Cast<TextFieldType>()
        .Where(t => t != TextFieldType.None)
        .Select(t => new TextFieldData(t, FieldLocalName(t), FieldDescription(t)))
        .ToList();
      // Each preset is wrapped together with the current time, taken here when the view model is
      // created.
      DateFormatList = g_date_formats.Select(f => new DateFormat(f, DateTime.Now)).ToList();
      // Only the format string is set here; m_selected_date_format keeps its default of 0, which
      // already points at this same first preset.
      m_date_format_string = g_date_formats[0];
      // Sorting by display name gives an alphabetical order, and CultureInfoList is built from
      // this same sorted list, so an index chosen in the dialog's list reads directly from
      // m_cultures.
      m_cultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures).OrderBy(c => c.DisplayName).ToList();
      CultureInfoList = m_cultures.Select(c => c.DisplayName).ToList();
      // FindIndex returns -1 when the current culture is not among the specific cultures, for
      // example when it is the invariant culture; SelectedCultureName then gives an empty culture
      // argument.
      m_selected_date_culture_index = m_cultures.FindIndex(c => c.Name == CultureInfo.CurrentCulture.Name);
      m_units = UnitSystemNamesDict.Names.Keys.ToList();
      // IndexOf returns -1 when the model unit system is not a key of the names table, and
      // UnitName then yields an empty unit argument.
      m_selected_unit_list_index = doc == null ? -1 : m_units.IndexOf(doc.ModelUnitSystem);
    }

    #region Document and object

    public RhinoDoc Doc { get; }

    RhinoObject m_selected_object;
    /// <summary>
    /// The object picked with the section's select button; the expression refers to it by id.
    /// </summary>
    public RhinoObject SelectedObject
    {
      get => m_selected_object;
      set
      {
        // Only a real change notifies dependents: the id, the unit section's visibility and the
        // block name shown for insertion coordinates all derive from the selected object, and most
        // expressions embed its id.
        if (SetProperty(value, ref m_selected_object))
        {
          RaisePropertyChanged(nameof(SelectedObjectId));
          RaisePropertyChanged(nameof(ShowUnitScaledResult));
          RaisePropertyChanged(nameof(BlockInsertionCoordinateBlockName));
          UpdateFormatString();
        }
      }
    }

    /// <summary>
    /// Falls back to Guid.Empty while nothing is picked, so ObjectIdText always has some id text to
    /// place in the expression.
    /// </summary>
    public Guid SelectedObjectId => m_selected_object?.Id ?? Guid.Empty;

    double m_selected_object_function_result;
    /// <summary>
    /// The value the area, length or volume function gives for the selected object in document
    /// units; the unit section sets it after evaluating.
    /// </summary>
    public double SelectedObjectFunctionResultInDocUnits
    {
      get => m_selected_object_function_result;
      set => SetProperty(value, ref m_selected_object_function_result);
    }

    /// <summary>
    /// Picks one object for the current field type and makes it the selected object. A cancelled
    /// pick leaves the selection as it was.
    /// </summary>
    public void SelectObjectButtonClicked(Control sender)
    {
      // The filter follows the current field type; types not handled in the switch leave the
      // filter unset, so any object can be picked for them.
      var go = new GetObject();
      go.SetCommandPrompt(Localization.LocalizeString("Select object", 396));
      switch (SelectedFieldType)
      {
        case TextFieldType.PointCoordinate:
          go.GeometryFilter = ObjectType.Point;
          break;
        case TextFieldType.BlockName:
        case TextFieldType.BlockDescription:
        case TextFieldType.BlockInsertionCoordinate:
          go.GeometryFilter = ObjectType.InstanceReference;
          break;
        case TextFieldType.DetailScale:
          go.GeometryFilter = ObjectType.Detail;
          break;
        case TextFieldType.DimValue:
          go.GeometryFilter = ObjectType.Annotation;
          break;
        case TextFieldType.CurveLength:
          go.GeometryFilter = ObjectType.Curve;
          break;
      }
      go.Get();
      // A cancelled pick, any other non-success result or a pick with no object returns here and
      // leaves SelectedObject unchanged.
      if (go.CommandResult() != Commands.Result.Success || go.ObjectCount < 1)
        return;
      // Assigning through the property, not the field, raises the dependent notices and rebuilds
      // the expression.
      SelectedObject = go.Object(0).Object();
    }

    #endregion

    #region Field type

    public List<TextFieldData> FieldTypes { get; }

    /// <summary>
    /// Starts at None, for which BuildFormatString returns an empty expression until the user
    /// chooses a type.
    /// </summary>
    TextFieldType m_selected_field_type = TextFieldType.None;
    public TextFieldType SelectedFieldType
    {
      get => m_selected_field_type;
      set
      {
        if (SetProperty(value, ref m_selected_field_type))
        {
          RaisePropertyChanged(nameof(SelectedFieldDescription));
          UpdateFormatString();
        }
      }
    }

    /// <summary>
    /// Looks the description up in FieldTypes; None has no entry there, so while no type is chosen
    /// this gives an empty string.
    /// </summary>
    public string SelectedFieldDescription => FieldTypes.FirstOrDefault(f => f.Style == m_selected_field_type)?.Description ?? string.Empty;

    #endregion

    #region Format string

    string m_format_string = string.Empty;
    /// <summary>
    /// The expression for the current choices, empty while no field type is chosen.
    /// </summary>
    public string FormatString
    {
      get => m_format_string;
      // A null value is stored as an empty string, so readers never get null.
      set => SetProperty(value ?? string.Empty, ref m_format_string);
    }

    /// <summary>
    /// The expression to insert into the text.
    /// </summary>
    public string CalculateFinalFormatString()
    {
      // Rebuilding first means the returned text reads the document lists as they are now, even if
      // layers, layouts or blocks changed since the last edit.
      UpdateFormatString();
      return FormatString;
    }

    /// <summary>
    /// Every setter funnels through here. The two preview properties simply return FormatString, so
    /// they have to be re-raised after each rebuild or the dialog would keep showing the old text.
    /// </summary>
    void UpdateFormatString()
    {
      FormatString = BuildFormatString();
      RaisePropertyChanged(nameof(DimValueFormattedResult));
      RaisePropertyChanged(nameof(BlockInsertionCoordinateFormattedResult));
    }

    /// <summary>
    /// Wraps each argument in double quotes and joins them with commas: Field("Area", "a", "b")
    /// gives %&lt;Area("a","b")&gt;%, and a call with no arguments gives %&lt;Area()&gt;%.
    /// </summary>
    static string Field(string name, params string[] args) => "%<" + name + "(" + string.Join(",", args.Select(a => "\"" + a + "\"")) + ")>%";

    string ObjectIdText => SelectedObjectId.ToString();

    /// <summary>
    /// Gives the enum member name of the selected unit system, for example Millimeters, or an empty
    /// string when the index is out of range.
    /// </summary>
    string UnitName => m_selected_unit_list_index >= 0 && m_selected_unit_list_index < m_units.Count ? m_units[m_selected_unit_list_index].ToString() : string.Empty;

    /// <summary>
    /// Every branch except None uses the enum member name as the function name; the switch only
    /// decides which arguments follow and in what order.
    /// </summary>
    string BuildFormatString()
    {
      var type = m_selected_field_type;
      switch (type)
      {
        case TextFieldType.None:
          return string.Empty;
        case TextFieldType.Area:
        case TextFieldType.CurveLength:
          return Field(type.ToString(), ObjectIdText, UnitName);
        case TextFieldType.Volume:
          return Field(type.ToString(), ObjectIdText, UnitName, AllowOpenObjects.ToString());
        case TextFieldType.BlockAttributeText:
          return Field(type.ToString(), m_block_attribute_text_key, m_block_attribute_text_prompt, m_block_attribute_text_default_value);
        case TextFieldType.BlockInstanceCount:
          return Field(type.ToString(), SelectedBlockName);
        case TextFieldType.BlockInsertionCoordinate:
          // While no object is picked, the first argument is left empty instead of carrying the
          // fallback id text.
          return Field(type.ToString(), SelectedObject == null ? string.Empty : ObjectIdText, Axes(m_block_insertion_x, m_block_insertion_y, m_block_insertion_z));
        case TextFieldType.BlockDescription:
        case TextFieldType.BlockName:
        case TextFieldType.ObjectLayer:
        case TextFieldType.ObjectName:
        case TextFieldType.ObjectPageName:
        case TextFieldType.ObjectPageNumber:
          return Field(type.ToString(), ObjectIdText);
        case TextFieldType.Date:
        case TextFieldType.DateModified:
          // The culture name, such as en-US, follows the date format as the second argument.
          return Field(type.ToString(), m_date_format_string, SelectedCultureName);
        case TextFieldType.DetailScale:
          // The boolean is written with ToString, so the last argument reads True or False.
          return Field(type.ToString(), ObjectIdText, SelectedDetailScaleFormat, UseDetailName.ToString());
        case TextFieldType.DimValue:
          return Field(type.ToString(), ObjectIdText, SelectedDimValueStyleName);
        case TextFieldType.DocumentText:
          return Field(type.ToString(), m_user_string_item?.Key ?? string.Empty);
        case TextFieldType.UserText:
          return Field(type.ToString(), ObjectIdText, m_user_string_item?.Key ?? string.Empty);
        case TextFieldType.LayoutUserText:
          // Index 0 of LayoutNameKeyValues is the all layouts entry, so only an index of 1 or more
          // adds that layout's viewport id as the first argument. In both forms a key picked from
          // the grid takes precedence over the key typed into the box.
          return m_selected_layout_index > 0 && m_selected_layout_index < LayoutNameKeyValues.Count
            ? Field(type.ToString(), LayoutNameKeyValues[m_selected_layout_index].Value.ToString(), m_user_string_item?.Key ?? m_layout_user_text_key)
            : Field(type.ToString(), m_user_string_item?.Key ?? m_layout_user_text_key);
        case TextFieldType.FileName:
          // Both flags are written as True or False, in the order full path then extension.
          return Field(type.ToString(), IncludeFullPath.ToString(), IncludeFileExtension.ToString());
        case TextFieldType.LayerName:
          return Field(type.ToString(), SelectedLayerId);
        case TextFieldType.PageName:
          return Field(type.ToString(), SelectedPageViewportId);
        case TextFieldType.PageNumber:
          // A zero offset leaves out the argument entirely. Other values are written with the
          // invariant culture, so 2.5 always becomes "2.5" whatever the user's locale uses as a
          // decimal separator.
          return m_page_number_offset == 0 ? Field(type.ToString()) : Field(type.ToString(), m_page_number_offset.ToString(CultureInfo.InvariantCulture));
        case TextFieldType.PointCoordinate:
          return Field(type.ToString(), ObjectIdText, Axes(m_point_x, m_point_y, m_point_z));
        default:
          // ModelUnits, Notes, NumPages, PageHeight, PageWidth, PaperName take no arguments.
          return Field(type.ToString());
      }
    }

    /// <summary>
    /// Concatenates the chosen axis letters in X, Y, Z order: all three give XYZ, only X and Z give
    /// XZ, and none gives an empty string.
    /// </summary>
    static string Axes(bool x, bool y, bool z) => (x ? "X" : "") + (y ? "Y" : "") + (z ? "Z" : "");

    #endregion

    #region Date

    /// <summary>
    /// The presets are .NET date and time format strings, standard ones such as d and G and custom
    /// patterns such as yyyy-MM-dd; the first one is also the initial DateFormatString.
    /// </summary>
    static readonly string[] g_date_formats = { "d", "D", "dd/MM/yyyy", "MM/dd/yyyy", "yyyy-MM-dd", "MMMM d, yyyy", "d MMMM yyyy", "t", "T", "g", "G" };
    readonly List<CultureInfo> m_cultures;

    public List<DateFormat> DateFormatList { get; }
    public List<string> CultureInfoList { get; }

    string m_date_format_string;
    public string DateFormatString
    {
      get => m_date_format_string;
      set
      {
        if (SetProperty(value ?? string.Empty, ref m_date_format_string))
          UpdateFormatString();
      }
    }

    int m_selected_date_format;
    /// <summary>
    /// Picking a preset copies its format into DateFormatString.
    /// </summary>
    public int SelectedDateFormat
    {
      get => m_selected_date_format;
      set
      {
        // The preset is copied only when the index really changes and falls inside the list. Going
        // through DateFormatString rebuilds the expression, and a format the user typed is
        // overwritten whenever a different preset is chosen.
        if (SetProperty(value, ref m_selected_date_format) && value >= 0 && value < DateFormatList.Count)
          DateFormatString = DateFormatList[value].Format;
      }
    }

    int m_selected_date_culture_index;
    public int SelectedDateCultureInfoIndex
    {
      get => m_selected_date_culture_index;
      set
      {
        // A real change of the culture index rebuilds the expression, because the culture name is
        // an argument of the date fields.
        if (SetProperty(value, ref m_selected_date_culture_index))
          UpdateFormatString();
      }
    }

    /// <summary>
    /// Out-of-range indexes, including the -1 the constructor can set, give an empty culture name.
    /// </summary>
    string SelectedCultureName => m_selected_date_culture_index >= 0 && m_selected_date_culture_index < m_cultures.Count ? m_cultures[m_selected_date_culture_index].Name : string.Empty;

    #endregion

    #region Units (area, length, volume)

    readonly List<UnitSystem> m_units;

    /// <summary>
    /// The unit section is shown once an object is picked.
    /// </summary>
    public bool ShowUnitScaledResult
    {
      // Derived from SelectedObject; the SelectedObject setter raises this property's change
      // notice.
      get => SelectedObject != null;
      set { }
    }

    int m_selected_unit_list_index;
    public int SelectedUnitListIndex
    {
      get => m_selected_unit_list_index;
      set
      {
        if (SetProperty(value, ref m_selected_unit_list_index))
          UpdateFormatString();
      }
    }

    /// <summary>
    /// Used only by the Volume branch, where it becomes the fourth argument as True or False.
    /// </summary>
    bool m_allow_open_objects;
    public bool AllowOpenObjects
    {
      get => m_allow_open_objects;
      set
      {
        if (SetProperty(value, ref m_allow_open_objects))
          UpdateFormatString();
      }
    }

    #endregion

    #region File name

    bool m_include_full_path;
    public bool IncludeFullPath
    {
      get => m_include_full_path;
      set
      {
        if (SetProperty(value, ref m_include_full_path))
          UpdateFormatString();
      }
    }

    bool m_include_file_extension;
    public bool IncludeFileExtension
    {
      get => m_include_file_extension;
      set
      {
        if (SetProperty(value, ref m_include_file_extension))
          UpdateFormatString();
      }
    }

    #endregion

    #region Layer

    /// <summary>
    /// Deleted layers are filtered out. The list is rebuilt on each read, so LayerNames and
    /// SelectedLayerId line up only as long as the layer table stays the same between reads.
    /// </summary>
    List<Layer> Layers => Doc?.Layers.Where(l => !l.IsDeleted).ToList() ?? new List<Layer>();

    public List<string> LayerNames => Layers.Select(l => l.FullPath).ToList();

    int m_selected_layer_name_index = -1;
    public int SelectedLayerNameIndex
    {
      get => m_selected_layer_name_index;
      set
      {
        if (SetProperty(value, ref m_selected_layer_name_index))
          UpdateFormatString();
      }
    }

    /// <summary>
    /// The expression refers to the chosen layer by its id, not by the full path the dialog shows.
    /// </summary>
    string SelectedLayerId
    {
      get
      {
        var layers = Layers;
        return m_selected_layer_name_index >= 0 && m_selected_layer_name_index < layers.Count ? layers[m_selected_layer_name_index].Id.ToString() : string.Empty;
      }
    }

    #endregion

    #region Layouts and pages

    /// <summary>
    /// Without a document this is an empty list, so the page list shows nothing and a page index
    /// never matches.
    /// </summary>
    List<RhinoPageView> PageViews => Doc?.Views.GetPageViews().ToList() ?? new List<RhinoPageView>();

    public List<string> PageNameList => PageViews.Select(p => p.PageName).ToList();

    int m_selected_page_name_index = -1;
    public int SelectedPageNameIndex
    {
      get => m_selected_page_name_index;
      set
      {
        if (SetProperty(value, ref m_selected_page_name_index))
          UpdateFormatString();
      }
    }

    /// <summary>
    /// A page is identified by the id of its active viewport, looked up again from the current page
    /// views on each read.
    /// </summary>
    string SelectedPageViewportId
    {
      get
      {
        var pages = PageViews;
        return m_selected_page_name_index >= 0 && m_selected_page_name_index < pages.Count ? pages[m_selected_page_name_index].ActiveViewportID.ToString() : string.Empty;
      }
    }

    /// <summary>
    /// Layout names with their viewport ids; the first entry (empty id) stands for "all layouts".
    /// </summary>
    public List<KeyValuePair<string, Guid>> LayoutNameKeyValues
    {
      get
      {
        // The all layouts entry sits at index 0, which shifts every layout by one compared with
        // PageNameList: page k of PageViews is entry k + 1 here.
        var list = new List<KeyValuePair<string, Guid>> { new KeyValuePair<string, Guid>(Localization.LocalizeString("All layouts", 388), Guid.Empty) };
        list.AddRange(PageViews.Select(p => new KeyValuePair<string, Guid>(p.PageName, p.ActiveViewportID)));
        return list;
      }
    }

    public List<string> LayoutNames => LayoutNameKeyValues.Select(kv => kv.Key).ToList();

    int m_selected_layout_index;
    public int SelectedLayoutIndex
    {
      get => m_selected_layout_index;
      set
      {
        // Moving between all layouts and a single layout switches which key input is visible, so
        // LayoutGridVisible is re-raised before the rebuild.
        if (SetProperty(value, ref m_selected_layout_index))
        {
          RaisePropertyChanged(nameof(LayoutGridVisible));
          UpdateFormatString();
        }
      }
    }

    /// <summary>
    /// The key grid is shown for one chosen layout; "all layouts" shows the key box instead.
    /// </summary>
    public bool LayoutGridVisible => m_selected_layout_index > 0;

    string m_layout_user_text_key = string.Empty;
    public string LayoutUserTextKey
    {
      get => m_layout_user_text_key;
      set
      {
        if (SetProperty(value ?? string.Empty, ref m_layout_user_text_key))
          UpdateFormatString();
      }
    }

    /// <summary>
    /// Kept as a double; BuildFormatString omits it when it is zero and otherwise writes it with
    /// the invariant culture.
    /// </summary>
    double m_page_number_offset;
    public double PageNumberOffset
    {
      get => m_page_number_offset;
      set
      {
        if (SetProperty(value, ref m_page_number_offset))
          UpdateFormatString();
      }
    }

    #endregion

    #region Detail scale

    /// <summary>
    /// The sample scale notations offered to the user; the chosen string is passed unchanged as the
    /// scale format argument.
    /// </summary>
    static readonly string[] g_detail_scale_formats = { "1:2", "1\" = 2'", "1 mm = 2 m", "1/2" };

    public List<string> DetailScaleList => g_detail_scale_formats.ToList();

    int m_detail_scale_list_selected_index;
    public int DetailScaleListSelectedIndex
    {
      get => m_detail_scale_list_selected_index;
      set
      {
        if (SetProperty(value, ref m_detail_scale_list_selected_index))
        {
          RaisePropertyChanged(nameof(DetailScaleFormattedString));
          UpdateFormatString();
        }
      }
    }

    /// <summary>
    /// An out-of-range index gives an empty format argument rather than throwing.
    /// </summary>
    string SelectedDetailScaleFormat => m_detail_scale_list_selected_index >= 0 && m_detail_scale_list_selected_index < g_detail_scale_formats.Length ? g_detail_scale_formats[m_detail_scale_list_selected_index] : string.Empty;

    /// <summary>
    /// The preview is the chosen notation itself; the index setter re-raises it on each change.
    /// </summary>
    public string DetailScaleFormattedString => SelectedDetailScaleFormat;

    bool m_use_detail_name;
    public bool UseDetailName
    {
      get => m_use_detail_name;
      set
      {
        if (SetProperty(value, ref m_use_detail_name))
          UpdateFormatString();
      }
    }

    #endregion

    #region Dimension value

    /// <summary>
    /// Names are read from the document's dimension styles on every access, and without a document
    /// the list is empty.
    /// </summary>
    public List<string> DimValueStyleNameList => Doc?.DimStyles.Select(d => d.Name).ToList() ?? new List<string>();

    /// <summary>
    /// Starts at -1, meaning no style chosen, which SelectedDimValueStyleName turns into an empty
    /// style argument.
    /// </summary>
    int m_dim_value_style_selected_index = -1;
    public int DimValueStyleSelectedIndex
    {
      get => m_dim_value_style_selected_index;
      set
      {
        if (SetProperty(value, ref m_dim_value_style_selected_index))
        {
          RaisePropertyChanged(nameof(DimValueFormattedResult));
          UpdateFormatString();
        }
      }
    }

    string SelectedDimValueStyleName
    {
      get
      {
        var names = DimValueStyleNameList;
        return m_dim_value_style_selected_index >= 0 && m_dim_value_style_selected_index < names.Count ? names[m_dim_value_style_selected_index] : string.Empty;
      }
    }

    /// <summary>
    /// Echoes FormatString; UpdateFormatString raises its change notice after each rebuild.
    /// </summary>
    public string DimValueFormattedResult => FormatString;

    #endregion

    #region Blocks

    /// <summary>
    /// Null and deleted definitions are skipped. BlockNameList and SelectedBlockName both read this
    /// same filtered order, so an index chosen in the list maps to the same definition.
    /// </summary>
    List<InstanceDefinition> BlockDefinitions => Doc?.InstanceDefinitions.Where(d => d != null && !d.IsDeleted).ToList() ?? new List<InstanceDefinition>();

    public List<string> BlockNameList => BlockDefinitions.Select(d => d.Name).ToList();

    int m_selected_block_name_index = -1;
    public int SelectedBlockNameIndex
    {
      get => m_selected_block_name_index;
      set
      {
        if (SetProperty(value, ref m_selected_block_name_index))
          UpdateFormatString();
      }
    }

    /// <summary>
    /// BlockInstanceCount names the block by its definition name, unlike the object-based fields,
    /// which pass an id.
    /// </summary>
    string SelectedBlockName
    {
      get
      {
        var names = BlockNameList;
        return m_selected_block_name_index >= 0 && m_selected_block_name_index < names.Count ? names[m_selected_block_name_index] : string.Empty;
      }
    }

    string m_block_attribute_text_prompt = string.Empty;
    public string BlockAttributeTextPrompt
    {
      get => m_block_attribute_text_prompt;
      set
      {
        if (SetProperty(value ?? string.Empty, ref m_block_attribute_text_prompt))
          UpdateFormatString();
      }
    }

    string m_block_attribute_text_key = string.Empty;
    public string BlockAttributeTextKey
    {
      get => m_block_attribute_text_key;
      set
      {
        if (SetProperty(value ?? string.Empty, ref m_block_attribute_text_key))
          UpdateFormatString();
      }
    }

    string m_block_attribute_text_default_value = string.Empty;
    public string BlockAttributeTextDefaultValue
    {
      get => m_block_attribute_text_default_value;
      set
      {
        if (SetProperty(value ?? string.Empty, ref m_block_attribute_text_default_value))
          UpdateFormatString();
      }
    }

    /// <summary>
    /// Empty when nothing is picked or when the picked object is not a block instance.
    /// </summary>
    public string BlockInsertionCoordinateBlockName => (SelectedObject as InstanceObject)?.InstanceDefinition?.Name ?? string.Empty;

    public string BlockInsertionCoordinateFormattedResult => FormatString;

    /// <summary>
    /// All three axes start selected, so a new block insertion expression asks for XYZ.
    /// </summary>
    bool m_block_insertion_x = true, m_block_insertion_y = true, m_block_insertion_z = true;
    public bool BlockInsertionCoordinateSelectX { get => m_block_insertion_x; set { if (SetProperty(value, ref m_block_insertion_x)) UpdateFormatString(); } }
    public bool BlockInsertionCoordinateSelectY { get => m_block_insertion_y; set { if (SetProperty(value, ref m_block_insertion_y)) UpdateFormatString(); } }
    public bool BlockInsertionCoordinateSelectZ { get => m_block_insertion_z; set { if (SetProperty(value, ref m_block_insertion_z)) UpdateFormatString(); } }

    #endregion

    #region Point coordinate

    /// <summary>
    /// All three axes start selected, so a new point expression asks for XYZ.
    /// </summary>
    bool m_point_x = true, m_point_y = true, m_point_z = true;
    public bool PointCoordinateSelectX { get => m_point_x; set { if (SetProperty(value, ref m_point_x)) UpdateFormatString(); } }
    public bool PointCoordinateSelectY { get => m_point_y; set { if (SetProperty(value, ref m_point_y)) UpdateFormatString(); } }
    public bool PointCoordinateSelectZ { get => m_point_z; set { if (SetProperty(value, ref m_point_z)) UpdateFormatString(); } }

    #endregion

    #region User text

    UserStringItem m_user_string_item;
    /// <summary>
    /// The user string row picked in a user text grid; the expression reads its key.
    /// </summary>
    public UserStringItem UserStringItem
    {
      get => m_user_string_item;
      set
      {
        // The item's Key becomes the key argument for the document, object and layout user text
        // fields.
        if (SetProperty(value, ref m_user_string_item))
          UpdateFormatString();
      }
    }

    /// <summary>
    /// The user text grid is enabled only after an object has been picked.
    /// </summary>
    public bool EnableUserTextFieldCollection => SelectedObject != null;

    /// <summary>
    /// Rows are added by AddNameValuePairButtonClicked, and a click on a row makes its name the
    /// user text key.
    /// </summary>
    public ObservableCollection<NameValuePair> NameValuePairCollection { get; } = new ObservableCollection<NameValuePair>();

    int m_selected_name_value_pair_index = -1;
    public int SelectedNameValuePairIndex
    {
      get => m_selected_name_value_pair_index;
      set => SetProperty(value, ref m_selected_name_value_pair_index);
    }

    /// <summary>
    /// A click on a grid row makes that row's name the user text key.
    /// </summary>
    public void GridCellClicked(int row)
    {
      // The index is stored even when it is out of range; only a valid row replaces
      // UserStringItem, and the rebuild then uses that row's name as the key.
      SelectedNameValuePairIndex = row;
      if (row >= 0 && row < NameValuePairCollection.Count)
        UserStringItem = new UserStringItem { Key = NameValuePairCollection[row].Name, Value = NameValuePairCollection[row].Value };
    }

    /// <summary>
    /// Asks for a new name and value and adds them to the grid.
    /// </summary>
    public void AddNameValuePairButtonClicked(Control sender)
    {
      // Builds a small modal dialog in code; both text boxes bind through the dialog's DataContext
      // to a fresh AddUserTextWindowViewModel, whose values are read after the dialog closes.
      var vm = new AddUserTextWindowViewModel();
      var name = new TextBox();
      name.TextBinding.BindDataContext((AddUserTextWindowViewModel m) => m.FieldName);
      var value = new TextBox();
      value.TextBinding.BindDataContext((AddUserTextWindowViewModel m) => m.FieldValue);
      var dialog = new Dialog<bool> { Title = Localization.LocalizeString("Add User Text", 387), DataContext = vm };
      var ok = new Button { Text = Localization.LocalizeString("OK", 2728) };
      // OK closes the dialog with true and Cancel with false; as the default and abort buttons
      // they also answer Enter and Escape.
      ok.Click += (s, e) => dialog.Close(true);
      var cancel = new Button { Text = Localization.LocalizeString("Cancel", 2729) };
      cancel.Click += (s, e) => dialog.Close(false);
      dialog.DefaultButton = ok;
      dialog.AbortButton = cancel;
      // The null cell in the button row is a scaling spacer that pushes OK and Cancel to the right
      // edge.
      dialog.Content = new TableLayout(new TableRow(name), new TableRow(value), new TableRow(new TableLayout(new TableRow(null, ok, cancel))));
      // Cancel, closing the window or an empty name adds nothing, while an empty value is
      // accepted.
      if (!dialog.ShowModal(sender) || string.IsNullOrEmpty(vm.FieldName))
        return;
      // Each accepted pair is appended as a new row, even when a row with the same name already
      // exists.
      NameValuePairCollection.Add(new NameValuePair(vm.FieldName, vm.FieldValue));
    }

    #endregion

    #region Field names

    static string FieldLocalName(TextFieldType type)
    {
      // The English names split the enum member name at its capitals, "CurveLength" -> "Curve Length".
      var name = type.ToString();
      // A capital gets a space only when the previous character is not a capital, so a run of
      // capitals stays together; DimValue becomes Dim Value and NumPages becomes Num Pages.
      var text = string.Concat(name.Select((c, i) => i > 0 && char.IsUpper(c) && !char.IsUpper(name[i - 1]) ? " " + c : c.ToString()));
      // The resource id is offset by the field type's numeric value, so each type looks up its own
      // localized name.
      return Localization.LocalizeString(text, 450 + (int)type);
    }

    static string FieldDescription(TextFieldType type)
    {
      // None and any type not listed here get an empty description.
      switch (type)
      {
        case TextFieldType.Area: return Localization.LocalizeString("Area of a selected object.", 500);
        case TextFieldType.BlockAttributeText: return Localization.LocalizeString("Text whose value is asked for when a block holding it is inserted.", 501);
        case TextFieldType.BlockDescription: return Localization.LocalizeString("Description of a selected block instance's definition.", 502);
        case TextFieldType.BlockInstanceCount: return Localization.LocalizeString("Number of instances of a block.", 503);
        case TextFieldType.BlockInsertionCoordinate: return Localization.LocalizeString("Insertion point of a block instance.", 504);
        case TextFieldType.BlockName: return Localization.LocalizeString("Name of a selected block instance's definition.", 505);
        case TextFieldType.CurveLength: return Localization.LocalizeString("Length of a selected curve.", 506);
        case TextFieldType.Date: return Localization.LocalizeString("The current date.", 507);
        case TextFieldType.DateModified: return Localization.LocalizeString("The date the document was last saved.", 508);
        case TextFieldType.DetailScale: return Localization.LocalizeString("Scale of a selected detail.", 509);
        case TextFieldType.DimValue: return Localization.LocalizeString("Measured value of a selected dimension.", 510);
        case TextFieldType.DocumentText: return Localization.LocalizeString("Value of a document user text key.", 511);
        case TextFieldType.FileName: return Localization.LocalizeString("Name of the document file.", 512);
        case TextFieldType.LayerName: return Localization.LocalizeString("Name of a layer.", 513);
        case TextFieldType.LayoutUserText: return Localization.LocalizeString("Value of a layout user text key.", 514);
        case TextFieldType.ModelUnits: return Localization.LocalizeString("The model units of the document.", 515);
        case TextFieldType.Notes: return Localization.LocalizeString("The document notes.", 516);
        case TextFieldType.NumPages: return Localization.LocalizeString("Number of layouts in the document.", 517);
        case TextFieldType.ObjectLayer: return Localization.LocalizeString("Layer of a selected object.", 518);
        case TextFieldType.ObjectName: return Localization.LocalizeString("Name of a selected object.", 519);
        case TextFieldType.ObjectPageName: return Localization.LocalizeString("Name of the layout a selected object is on.", 520);
        case TextFieldType.ObjectPageNumber: return Localization.LocalizeString("Number of the layout a selected object is on.", 521);
        case TextFieldType.PageName: return Localization.LocalizeString("Name of a layout.", 522);
        case TextFieldType.PageNumber: return Localization.LocalizeString("Number of the current layout.", 523);
        case TextFieldType.PageHeight: return Localization.LocalizeString("Height of the current layout.", 524);
        case TextFieldType.PageWidth: return Localization.LocalizeString("Width of the current layout.", 525);
        case TextFieldType.PaperName: return Localization.LocalizeString("Paper name of the current layout.", 526);
        case TextFieldType.PointCoordinate: return Localization.LocalizeString("Coordinates of a selected point object.", 527);
        case TextFieldType.UserText: return Localization.LocalizeString("Value of a selected object's user text key.", 528);
        case TextFieldType.Volume: return Localization.LocalizeString("Volume of a selected object.", 529);
        default: return string.Empty;
      }
    }

    #endregion
  }
}
