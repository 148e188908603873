/*
 * Scans the document once, in the constructor, according to NameType. Type 1 uses block definition
 * names, 2 material names, 3 group names, and any other value object names. Object ids are grouped
 * under each distinct name into SelNameDialogGridItem rows, and ids of objects already selected
 * are gathered into preselected_ids. On selection changes, UpdateHighlights highlights the objects
 * of the selected rows, records their names in SelectedNames and chooses the row whose definition
 * PreviewBitmap shows. PreselectNames selects the rows that match preselected objects. Setting
 * FilterText or SortAscending re-runs FilterNames, which clears highlights, applies a
 * case-insensitive substring filter and selects every visible row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Eto.Forms;
using Newtonsoft.Json.Linq;
using Rhino.Commands;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.ApplicationSettings;

namespace Rhino.UI.Forms
{
  class SelNameDialogViewModel : ViewModel
	{
    /// <summary>
    /// Holds ids of objects for which IsSelected(false) returned 2 at construction. It is sorted at
    /// the end of the constructor because Highlight binary-searches it, and those objects keep
    /// their highlight state.
    /// </summary>
    private List<Guid> preselected_ids = new List<Guid>();
    private RhinoDoc m_doc;
    private IEnumerable<int> m_selected_rows = Enumerable.Empty<int>();
    private bool m_sort_ascending = true;
    /// <summary>
    /// Holds the index, in the filtered collection, of the row whose block definition is previewed,
    /// or -1 for none. UpdateHighlights and PreselectNames set it, and PreviewBitmap reads it.
    /// </summary>
    int m_def_idx = -1;	// attribute preview
    Bitmap m_previewbitmap = new Bitmap(300, 300); // attribute preview

    internal List<string> SelectedNames
    {
      get { return selected_names; }
    }

    private List<string> selected_names = new List<string>();

    private FilterCollection<SelNameDialogGridItem> m_objectname_collection;

    public SelNameDialogViewModel(RhinoDoc doc, int nametype, string emptyname)
		{
			m_objectname_collection = new FilterCollection<SelNameDialogGridItem>
			{
				Sort = SortProc,
			};

			m_nametype = nametype;
      m_doc = doc;
      m_emptyname = emptyname;

      if (1 == m_nametype)	// attribute preview
			{
        // Unnamed definitions map to EmptyName, so all of them share one row. Names are compared
        // with ==, so only exact, case-sensitive matches merge. Each row's DefID comes from the
        // instance that created the row.
        IEnumerable<InstanceObject> instance_objects = Document.Objects.GetObjectsByType<InstanceObject>().ToArray();
			  foreach (InstanceObject instance in instance_objects)
        {
          if (instance.IsDeleted)
            continue;

          if (instance.IsSelected(false) == 2)
            preselected_ids.Add(instance.Id);

          bool found = false;
          string objname = string.IsNullOrEmpty(instance.InstanceDefinition.Name) ? EmptyName : instance.InstanceDefinition.Name;
          foreach (SelNameDialogGridItem item in m_objectname_collection)
          {
            if (item.Name == objname)
            {
              found = true;
              item.AddID(instance.Id);
              break;
            }
          }
          if (!found)
          {
            m_objectname_collection.Add(new SelNameDialogGridItem(objname, instance.Id, instance.InstanceDefinition.Id));
          }

        }

        // Adds, for each definition with references returned by GetReferences(1), the definition's
        // own id under its name. If no row has that name yet, it creates one using the definition
        // id as both id and DefID.
        foreach (InstanceDefinition instancedef in Document.InstanceDefinitions)
        {
          InstanceObject[] instance_objs = instancedef.GetReferences(1);
          if (instance_objs.Count() != 0)
          {
            bool found = false;
            string objname = string.IsNullOrEmpty(instancedef.Name) ? EmptyName : instancedef.Name;
            foreach (SelNameDialogGridItem item in m_objectname_collection)
            {
              if (item.Name == objname)
              {
                found = true;
                item.AddID(instancedef.Id);
                break;
              }
            }
            if (!found)
            {
              m_objectname_collection.Add(new SelNameDialogGridItem(objname, instancedef.Id, instancedef.Id));
            }
          }
        }
      }
		  else if (2 == m_nametype)	// material preview
		  {
        foreach (RhinoObject obj in Document.Objects)
		    {
          if (obj.IsSelected(false) == 2)
            preselected_ids.Add(obj.Id);

          bool found = false;
          // Empty material names fall into the shared EmptyName row.
          string objname = string.IsNullOrEmpty(obj.GetMaterial(true).Name) ? EmptyName : obj.GetMaterial(true).Name;
          foreach (SelNameDialogGridItem item in m_objectname_collection)
          {
            if (item.Name == objname)
            {
              found = true;
              item.AddID(obj.Id);
              break;
            }
          }
          if (!found)
          {
            m_objectname_collection.Add(new SelNameDialogGridItem(objname, obj.Id));
          }
        }
		  }
		  else if (3 == m_nametype) // group preview
		  {
        foreach (RhinoObject obj in Document.Objects)
		    {
          if (obj.IsSelected(false) == 2)
            preselected_ids.Add(obj.Id);

          // An object in several groups has its id added to each group's row, so one object can
          // appear in more than one row.
          int[] group_ids = obj.GetGroupList();
          if (group_ids != null)
          {
            foreach (int gid in group_ids)
            {
              bool found = false;
              string objname = string.IsNullOrEmpty(Document.Groups[gid].Name) ? EmptyName : Document.Groups[gid].Name;
              foreach (SelNameDialogGridItem item in m_objectname_collection)
              {
                if (item.Name == objname)
                {
                  found = true;
                  item.AddID(obj.Id);
                  break;
                }
              }
              if (!found)
              {
                m_objectname_collection.Add(new SelNameDialogGridItem(objname, obj.Id));
              }
            }
          }
		    }
      }
      else
      {

        foreach (RhinoObject obj in Document.Objects)
        {
          if (obj.IsSelected(false) == 2)
            preselected_ids.Add(obj.Id);

          bool found = false;
          string objname = string.IsNullOrEmpty(obj.Name) ? EmptyName : obj.Name;
          foreach (SelNameDialogGridItem item in m_objectname_collection)
          {
            if (item.Name == objname)
            {
              found = true;
              item.AddID(obj.Id);
              break;
            }
          }
          if (!found)
          {
            m_objectname_collection.Add(new SelNameDialogGridItem(objname, obj.Id));
          }
        }
      }

      // Without this sort, the BinarySearch in Highlight could miss preselected ids.
      preselected_ids.Sort();
    }

    private int m_nametype;
    private string m_emptyname;

    /// <summary>
    /// Gets the text used for items without a name.
    /// </summary>
    private string EmptyName
    {
      get
      {
        // A non-empty name given by the caller overrides the localized default.
        if (0 < m_emptyname.Length)
          return m_emptyname;
        return Localization.LocalizeString("<No name>", 3529);
      }
    }

    /// <summary>
    /// Gets the kind of names listed.
    /// </summary>
    public int NameType => m_nametype;

    /// <summary>
    /// Gets or sets the selected rows.
    /// </summary>
    public IEnumerable<int> SelectedRows
		{
			get { return m_selected_rows;  }
			set { m_selected_rows = value; RaisePropertyChanged("SelectedRows"); }
		}

    private RhinoDoc Document => m_doc;


    /// <summary>
    /// Compares and sorts by the names.
    /// </summary>
    private int SortProc(SelNameDialogGridItem a, SelNameDialogGridItem b)
    {
      // Descending order is obtained by swapping the arguments, for example CompareNames(b, a).
      return SortAscending ? SelNameDialogGridItem.CompareNames(a, b) : SelNameDialogGridItem.CompareNames(b, a);
    }

    /// <summary>
    /// Determines whether to sort ascending or descending on the Name column.
    /// </summary>
    public bool SortAscending
		{
			get { return m_sort_ascending; }
			// When SetProperty reports a change, FilterNames runs again, and its Refresh
			// re-applies the sort.
			set { if (SetProperty(value, ref m_sort_ascending, "SortAscending")) FilterNames(); }
		}

    public void CopyToClipboard(SelNameDialogGridView gv)
    {
      string str = string.Empty;

      // Joins the names of the selected rows, each followed by a newline. Rows "A" and "B" give
      // "A\nB\n". The indexes refer to the filtered collection.
      foreach (int i in gv.SelectedRows)
      {
        str += ObjectNameCollection[i].Name;
        str += "\n";
      }

      var myClipboard = new Clipboard();
      myClipboard.Text = str;
    }

    /// <param name="gv"></param>
    public void UpdateHighlights(SelNameDialogGridView gv)
    {
      selected_names.Clear();
      // The selected indexes are sorted so that BinarySearch below can test each row. For example,
      // a selection of {2, 0} becomes [0, 2], so rows 0 and 2 are highlighted and rows 1 and 3 are
      // turned off.
      List<int> ii = gv.SelectedRows.ToList();
      ii.Sort();

      int j;
      int n = ObjectNameCollection.Count;
      m_def_idx = -1;
      // One object can sit in several group rows. Clearing every row first, then lighting only the
      // selected ones, keeps an unselected row from switching off an object that a selected row
      // also holds.
      if (3 == m_nametype)
      {
        foreach (SelNameDialogGridItem item in ObjectNameCollection)
        {
          item.Highlight(m_doc, ref preselected_ids, false);
        }
      }
      for (j = 0; j < n; j++)
      {
        int i = ii.BinarySearch(j);
        if (0 > i)
        {
          if (3 != m_nametype) //Do not turn off when groups. Since preview never on for groups. 
            ObjectNameCollection[j].Highlight(m_doc, ref preselected_ids, false);
        }
        else
        {
          selected_names.Add(ObjectNameCollection[j].Name);
          ObjectNameCollection[j].Highlight(m_doc, ref preselected_ids, true);
          // m_def_idx ends as the lowest selected index whose row has a DefID.
          if ((-1 == m_def_idx) &&
              (Guid.Empty != ObjectNameCollection[j].DefID))
          {
            m_def_idx = j;
          }
        }
      }

      // Notifying the view makes it read the PreviewBitmap getter again, which rebuilds the bitmap
      // from m_def_idx.
      RaisePropertyChanged("PreviewBitmap");

      m_doc.Views.Redraw();
    }

    public void TurnOffHighlights()
    {
      for (int j = 0, n = ObjectNameCollection.Count; j < n; j++)
      {
        ObjectNameCollection[j].Highlight(m_doc, ref preselected_ids, false);
      }
    }

    /// <param name="gv"></param>

    public void PreselectNames(SelNameDialogGridView gv)
    {
      // For each preselected object, finds the first row whose name equals the name derived for
      // that object under the current NameType, and selects that row. For type 1, the row must
      // also have a DefID and contain the object's id. For type 3, the object's first group whose
      // name matches the row is used.
      m_def_idx = -1;
      foreach (Guid id in preselected_ids)
      {
        RhinoObject obj = Document.Objects.FindId(id);
        if (null != obj)
        {
          for (int j = 0, n = ObjectNameCollection.Count(); j < n; j++)
          {
            string objname = "";
            if (0 == this.NameType)
            {
              objname = obj.Name;
            }
            else if (1 == this.NameType)
            {
              if ((Guid.Empty != ObjectNameCollection[j].DefID) &&
                  ObjectNameCollection[j].Contains(id))
              {
                InstanceDefinition instancedef = Document.InstanceDefinitions.FindId(ObjectNameCollection[j].DefID);
                if (null != instancedef)
                {
                  objname = instancedef.Name;
                }
              }
            }
            else if (2 == this.NameType)
            {
              objname = obj.GetMaterial(true).Name;
            }
            else if (3 == this.NameType)
            {
              int[] group_ids = obj.GetGroupList();
              if (group_ids != null)
              {
                for (int cg = group_ids.Count(), jg = 0; jg < cg; jg++)
                {
                  if (Document.Groups[group_ids[jg]].Name == ObjectNameCollection[j].Name)
                  {
                    objname = Document.Groups[group_ids[jg]].Name;
                    break;
                  }
                }
              }
            }

            // Both branches stop the row scan, so each preselected object selects at most one row.
            if (objname == ObjectNameCollection[j].Name)
            {
              gv.SelectRow(j);

              if ((-1 == m_def_idx) &&
                  (Guid.Empty != ObjectNameCollection[j].DefID))
              {
                m_def_idx = j;
                break;
              }
              break;
            }
          }
        }
      }
      RaisePropertyChanged("PreviewBitmap");

      m_doc.Views.Redraw();
    }

    /// <summary>
    /// Gets or sets the object names collection.
    /// </summary>
    public FilterCollection<SelNameDialogGridItem> ObjectNameCollection
		{
			get { return m_objectname_collection; }
			set { SetProperty(value, ref m_objectname_collection, "ObjectNameCollection"); }
		}

    public List<SelNameDialogGridItem> ObjectNameCollectionUnfiltered()
    {
      // The filter is cleared only long enough to copy every item. FilterNames then restores the
      // filter from m_filter_text, which also clears highlights and resets SelectedRows.
      m_objectname_collection.Filter = null;
      List<SelNameDialogGridItem> list = m_objectname_collection.ToList();
      FilterNames();
      return list;
    }



    // attribute preview
    public Eto.Drawing.Bitmap PreviewBitmap
    {
      get
      {
        if (-1 != m_def_idx)
        {
          // Renders a 300 by 300 perspective preview. If the definition is not found, the previous
          // bitmap is returned unchanged.
          InstanceDefinition instancedef = Document.InstanceDefinitions.FindId(m_objectname_collection[m_def_idx].DefID);
          if (null != instancedef)
          {
            m_previewbitmap = instancedef.CreatePreviewBitmap(DefinedViewportProjection.Perspective, new Size(300, 300));
          }
        }
        else
        {
          m_previewbitmap = null;
        }

        return m_previewbitmap.ToEto();
      }
    }

    private string m_filter_text;
    /// <summary>
    /// Gets or sets the filter text, and triggers a name collection update when it is set.
    /// </summary>
    public string FilterText
		{
			get { return m_filter_text; }
			set { if (SetProperty(value, ref m_filter_text, "FilterText")) FilterNames(); }
		}

    private int m_delay_input_value;
    public int DelayInputValue
    {
      // The getter reads the application's instant alias delay each time and caches it in the
      // field. The setter writes back only when the value changed.
      get => m_delay_input_value = CommandAliasList.InstantAliasDelayMilliseconds;
      set {if (SetProperty(value, ref m_delay_input_value, "DelayInputValue"))
          CommandAliasList.InstantAliasDelayMilliseconds = value;
      }
    }

    private void FilterNames()
    {
      // Clears highlights on the rows visible before the filter changes, because the row set is
      // about to change.
      for (int j = 0, n = ObjectNameCollection.Count; j < n; j++)
      {
        ObjectNameCollection[j].Highlight(m_doc, ref preselected_ids, false);
      }

      // Stores the filter trimmed, so "  wall " is kept as "wall".
      m_filter_text = m_filter_text?.Trim();

      // If empty filter, don't apply
      if (string.IsNullOrEmpty(m_filter_text))
			{
				ObjectNameCollection.Filter = null;
				ObjectNameCollection.Refresh();
				// An empty filter also clears the grid selection.
				SelectedRows = Enumerable.Empty<int>();
				return;
			}

			// Apply case insensitive filter
			ObjectNameCollection.Filter = filter => filter.Name.ToLower(System.Globalization.CultureInfo.InvariantCulture).Contains(m_filter_text.ToLower(System.Globalization.CultureInfo.InvariantCulture));
			// Keeps rows whose invariant-lowercased name contains the invariant-lowercased filter,
			// so "AL" keeps "Wall" and "Metal". Every remaining row is then selected.
			ObjectNameCollection.Refresh();

			// Select all
			SelectedRows = Enumerable.Range(0, ObjectNameCollection.Count).ToArray();
		}

  }
}
