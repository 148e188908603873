using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Display;
using Rhino.DocObjects;

namespace Rhino.UI.ObjectProperties
{
  /// <summary>
  /// Key/value grid for user text. It shows one of three sources: the attribute user text of the
  /// selected objects, the document user text, or the user text of a layout. Keys are added,
  /// edited and deleted on every object of the selection; a key that only some objects have is
  /// marked as not applying to all, and a value that differs shows as "varies".
  /// </summary>
  public class UserStringsPanelControl : Panel
  {
    readonly bool m_read_only;
    readonly bool m_document_text;
    readonly bool m_layout_text;
    readonly TextBox m_filter_box;
    readonly Button m_add_button;
    readonly Button m_delete_button;
    bool m_event_watchers;
    int m_editing;

    /// <summary>
    /// Attribute user text of the selected objects.
    /// </summary>
    public UserStringsPanelControl()
      : this(null, false, false, false, Guid.Empty)
    {
    }

    /// <summary>
    /// User text of the layout whose main viewport has this id.
    /// </summary>
    public UserStringsPanelControl(Guid layoutId)
      : this(null, false, false, true, layoutId)
    {
    }

    /// <summary>
    /// Document user text when documentText is true, otherwise attribute user text.
    /// </summary>
    public UserStringsPanelControl(RhinoDoc doc, bool documentText)
      : this(doc, false, documentText, false, Guid.Empty)
    {
    }

    /// <summary>
    /// readOnly shows the strings for picking only: no add, delete or editing.
    /// </summary>
    public UserStringsPanelControl(RhinoDoc doc, bool readOnly, bool documentText, bool layoutText, Guid layoutId = default(Guid))
    {
      Document = doc;
      m_read_only = readOnly;
      m_document_text = documentText;
      m_layout_text = layoutText;
      LayoutId = layoutId;

      FilterCollection = new FilterCollection<UserStringItem>();
      m_filter_box = new SearchBox { PlaceholderText = Localization.LocalizeString("Search", 1855) };
      m_filter_box.TextChanged += (sender, e) => ApplyFilter();

      Grid = new GridView { DataStore = FilterCollection, AllowMultipleSelection = true, Height = 200 };
      Grid.Columns.Add(new GridColumn
      {
        HeaderText = Localization.LocalizeString("Key", 9000),
        DataCell = new TextBoxCell { Binding = Binding.Property<UserStringItem, string>(item => item.Key) },
        Editable = !readOnly,
        Expand = true,
      });
      Grid.Columns.Add(new GridColumn
      {
        HeaderText = Localization.LocalizeString("Value", 442),
        DataCell = new TextBoxCell { Binding = Binding.Property<UserStringItem, string>(item => item.Value) },
        Editable = !readOnly,
        Expand = true,
      });
      Grid.CellEditing += (sender, e) => m_editing++;
      Grid.CellEdited += OnCellEdited;

      m_add_button = new Button { Text = "+", Width = 24, Enabled = !readOnly };
      m_add_button.Click += (sender, e) => AddNewKey();
      m_delete_button = new Button { Text = "-", Width = 24, Enabled = !readOnly };
      m_delete_button.Click += (sender, e) => DeleteUserText(Grid.SelectedItems.OfType<UserStringItem>().Select(item => item.Key).ToArray());

      Content = new TableLayout
      {
        Spacing = new Size(4, 4),
        Rows =
        {
          new TableRow(new TableCell(m_filter_box, true), m_add_button, m_delete_button),
          new TableRow(new TableLayout(new TableRow(Grid) { ScaleHeight = true })) { ScaleHeight = true },
        }
      };
      if (documentText)
        LoadDocumentStrings();
    }

    public RhinoDoc Document { get; set; }

    /// <summary>
    /// The id of the layout's main viewport, in layout mode.
    /// </summary>
    public Guid LayoutId { get; set; }

    public RhinoObject[] SelectedObjects { get; set; } = new RhinoObject[0];

    public GridView Grid { get; }

    /// <summary>
    /// The items the grid shows, after the search filter.
    /// </summary>
    public FilterCollection<UserStringItem> FilterCollection { get; }

    /// <summary>
    /// True while a cell of the grid is being edited.
    /// </summary>
    public bool IsEditingUserText => m_editing > 0;

    /// <summary>
    /// While on, attribute changes made elsewhere reload the grid.
    /// </summary>
    public bool EnableEventWatchers
    {
      get => m_event_watchers;
      set
      {
        if (m_event_watchers == value)
          return;
        m_event_watchers = value;
        if (value)
          RhinoDoc.ModifyObjectAttributes += OnModifyObjectAttributes;
        else
          RhinoDoc.ModifyObjectAttributes -= OnModifyObjectAttributes;
      }
    }

    public void InitializeControls(RhinoObject[] objects)
    {
      SelectedObjects = objects ?? new RhinoObject[0];
      if (Document == null)
        Document = SelectedObjects.FirstOrDefault()?.Document;
      if (m_document_text)
        LoadDocumentStrings();
      else
        GetSelectedObjectUserText(SelectedObjects, true);
    }

    /// <summary>The text a value that differs between the selected objects shows.</summary>
    static string VariesText => Localization.LocalizeString("(varies)", 2118);

    /// <summary>
    /// Lists the keys of all objects. A key missing on some objects has AppliesToAll false; a value
    /// that differs between objects shows as "varies". clear empties the list first.
    /// </summary>
    public void GetSelectedObjectUserText(RhinoObject[] objects, bool clear)
    {
      var items = clear ? new List<UserStringItem>() : FilterCollection.ToList();
      var valid = (objects ?? new RhinoObject[0]).Where(obj => obj != null).ToArray();
      var per_object = valid.Select(obj => obj.Attributes.GetUserStrings()).ToArray();
      foreach (var key in per_object.SelectMany(strings => strings.AllKeys).Distinct())
      {
        var values = per_object.Where(strings => strings[key] != null).Select(strings => strings[key]).ToArray();
        var value = values.Distinct().Count() == 1 ? values[0] : VariesText;
        items.RemoveAll(item => item.Key == key);
        items.Add(new UserStringItem
        {
          Key = key,
          Value = value,
          Formula = value,
          IsReference = valid.Any(obj => obj.IsReference),
          KeyCount = values.Length,
          AppliesToAll = values.Length == valid.Length,
          Guid = valid.Length == 1 ? valid[0].Id : Guid.Empty,
        });
      }
      SetItems(items);
    }

    public void LoadDocumentStrings()
    {
      var items = new List<UserStringItem>();
      if (Document != null)
      {
        for (var i = 0; i < Document.Strings.Count; i++)
        {
          var key = Document.Strings.GetKey(i);
          var value = Document.Strings.GetValue(key);
          items.Add(new UserStringItem { Key = key, Value = value, Formula = value, DocumentText = true });
        }
      }
      SetItems(items);
    }

    public void LoadLayoutStrings()
    {
      var items = new List<UserStringItem>();
      var viewport = LayoutViewport();
      if (viewport != null)
      {
        var strings = viewport.GetUserStrings();
        foreach (var key in strings.AllKeys)
          items.Add(new UserStringItem { Key = key, Value = strings[key], Formula = strings[key], Guid = LayoutId });
      }
      SetItems(items);
    }

    /// <summary>
    /// Edits are written when they are made, so there is nothing left to apply.
    /// </summary>
    public bool OnApply()
    {
      return true;
    }

    /// <summary>
    /// Sets the key on every target (the selected objects, the document or the layout) and reloads
    /// the list. An empty key is refused.
    /// </summary>
    public bool SetUserText(string key, string value)
    {
      if (m_read_only || string.IsNullOrWhiteSpace(key))
        return false;
      var ok = ModifyStrings(strings => strings.SetUserString(key, value ?? string.Empty));
      Reload();
      return ok;
    }

    /// <summary>
    /// Removes the keys from every target and reloads the list.
    /// </summary>
    public bool DeleteUserText(params string[] keys)
    {
      if (m_read_only || keys == null || keys.Length == 0)
        return false;
      var ok = ModifyStrings(strings =>
      {
        var any = false;
        foreach (var key in keys)
          any |= strings.DeleteUserString(key);
        return any;
      });
      Reload();
      return ok;
    }

    /// <summary>
    /// Runs the change on each target; object attributes are written back through the document in
    /// one undo step.
    /// </summary>
    bool ModifyStrings(Func<IUserStrings, bool> change)
    {
      if (m_document_text)
        return Document != null && change(new DocumentStrings(Document));
      if (m_layout_text)
      {
        var viewport = LayoutViewport();
        return viewport != null && change(new ViewportStrings(viewport));
      }
      var doc = Document ?? SelectedObjects.FirstOrDefault()?.Document;
      if (doc == null)
        return false;
      var changed = false;
      using (new RhinoDocUndoRecord(doc, Localization.LocalizeString("User text change", 9001)))
      {
        foreach (var obj in SelectedObjects.Where(obj => obj != null && !obj.IsReference))
        {
          var attributes = obj.Attributes.Duplicate();
          if (!change(new AttributeStrings(attributes)))
            continue;
          changed |= doc.Objects.ModifyAttributes(obj, attributes, true);
        }
      }
      // The document may replace the objects it modifies; keep the selection current.
      SelectedObjects = SelectedObjects.Select(obj => obj == null ? null : doc.Objects.Find(obj.Id) ?? obj).ToArray();
      return changed;
    }

    void Reload()
    {
      if (m_document_text)
        LoadDocumentStrings();
      else if (m_layout_text)
        LoadLayoutStrings();
      else
        GetSelectedObjectUserText(SelectedObjects, true);
    }

    RhinoViewport LayoutViewport()
    {
      var doc = Document ?? RhinoDoc.ActiveDoc;
      if (doc == null || LayoutId == Guid.Empty)
        return null;
      return doc.Views.Select(view => view.MainViewport).FirstOrDefault(viewport => viewport.Id == LayoutId);
    }

    /// <summary>
    /// "+" adds a key named "Key", "Key 1", ... that the user then renames in the grid.
    /// </summary>
    void AddNewKey()
    {
      var base_name = Localization.LocalizeString("Key", 9000);
      var name = base_name;
      for (var i = 1; FilterCollection.Any(item => item.Key == name); i++)
        name = $"{base_name} {i}";
      SetUserText(name, string.Empty);
    }

    void OnCellEdited(object sender, GridViewCellEventArgs e)
    {
      m_editing = Math.Max(0, m_editing - 1);
      if (!(e.Item is UserStringItem item))
        return;
      // A value still reading "(varies)" is not written, as on the Object page; the row reloads.
      if (item.Value == VariesText) { Reload(); return; }
      if (e.Column == 0)
      {
        // A renamed key: its value moves to the new key.
        var old_key = item.ReplaceExistingKey;
        item.ReplaceExistingKey = null;
        if (!string.IsNullOrEmpty(old_key) && old_key != item.Key)
          DeleteUserText(old_key);
      }
      SetUserText(item.Key, item.Value);
    }

    void OnModifyObjectAttributes(object sender, RhinoModifyObjectAttributesEventArgs e)
    {
      if (IsEditingUserText || m_document_text || m_layout_text)
        return;
      if (SelectedObjects.Any(obj => obj != null && obj.Id == e.RhinoObject.Id))
        Application.Instance?.AsyncInvoke(Reload);
    }

    void SetItems(IEnumerable<UserStringItem> items)
    {
      FilterCollection.Clear();
      FilterCollection.AddRange(items.OrderBy(item => item.Key, StringComparer.OrdinalIgnoreCase));
      foreach (var item in FilterCollection)
        item.ReplaceExistingKey = item.Key;
      ApplyFilter();
    }

    void ApplyFilter()
    {
      var text = m_filter_box.Text;
      if (string.IsNullOrEmpty(text))
        FilterCollection.Filter = null;
      else
        FilterCollection.Filter = item => (item.Key ?? string.Empty).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0 ||
                                          (item.Value ?? string.Empty).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
        EnableEventWatchers = false;
      base.Dispose(disposing);
    }

    /// <summary>
    /// The three places user text is kept, behind one shape.
    /// </summary>
    interface IUserStrings
    {
      bool SetUserString(string key, string value);
      bool DeleteUserString(string key);
    }

    sealed class AttributeStrings : IUserStrings
    {
      readonly ObjectAttributes m_attributes;
      public AttributeStrings(ObjectAttributes attributes) { m_attributes = attributes; }
      public bool SetUserString(string key, string value) => m_attributes.SetUserString(key, value);
      public bool DeleteUserString(string key) => m_attributes.DeleteUserString(key);
    }

    sealed class DocumentStrings : IUserStrings
    {
      readonly RhinoDoc m_doc;
      public DocumentStrings(RhinoDoc doc) { m_doc = doc; }
      public bool SetUserString(string key, string value) { m_doc.Strings.SetString(key, value); return true; }
      public bool DeleteUserString(string key) => m_doc.Strings.Delete(key);
    }

    sealed class ViewportStrings : IUserStrings
    {
      readonly RhinoViewport m_viewport;
      public ViewportStrings(RhinoViewport viewport) { m_viewport = viewport; }
      public bool SetUserString(string key, string value) => m_viewport.SetUserString(key, value);
      public bool DeleteUserString(string key) => m_viewport.DeleteUserString(key);
    }
  }
}
