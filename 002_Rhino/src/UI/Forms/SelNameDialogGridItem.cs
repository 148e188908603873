/*
 * Represents one row of the name-selection grid: a display name, every object id grouped under
 * that name, and an optional definition id. The view model creates an item with the first id it
 * finds for a name and appends later ids through AddID. Highlight then toggles those objects in
 * the document.
 */
using System;
using System.Collections.Generic;
using Rhino.Display;

namespace Rhino.UI.Forms
{
  public class SelNameDialogGridItem : ViewModel
	{
    private readonly string m_object_name;
	  private List<Guid> m_object_ids = new List<Guid>();
    /// <summary>
    /// Guid.Empty means the row has no definition to preview. The two-argument constructor leaves
    /// it that way.
    /// </summary>
    private Guid m_def_id = Guid.Empty; // attribute preview

    public SelNameDialogGridItem(string name, Guid id)
    {
      m_object_name = name;
      m_object_ids.Add(id);
    }

    public SelNameDialogGridItem(string name, Guid id, Guid defid)
    {
      m_object_name = name;
      m_object_ids.Add(id);
      m_def_id = defid;
    }

    /// <summary>
    /// Gets the name.
    /// </summary>
    public string Name => m_object_name;

    public void AddID(Guid id)
    {
      m_object_ids.Add(id);
    }

    public Guid DefID => m_def_id;	// attribute preview

	  public static int CompareNames(SelNameDialogGridItem a, SelNameDialogGridItem b)
	  {
	    return Localization.LogicalSort(a.Name, b.Name);
	  }

    public bool Contains(Guid id)
    {
      for (int i = 0, c = m_object_ids.Count; i < c; i++)
      {
        if (id == m_object_ids[i])
          return true;
      }
      return false;
    }

    /// <summary>
    /// preselected_ids must be sorted ascending for BinarySearch. A negative result means the id is
    /// absent, so only objects that were not preselected change highlight. Ids with no document
    /// object are skipped.
    /// </summary>
    public void Highlight(RhinoDoc doc, ref List<Guid> preselected_ids, bool bHighlight)
    {
      for (int i = 0, c = m_object_ids.Count; i < c; i++)
      {
        int j = preselected_ids.BinarySearch(m_object_ids[i]);
        if (0 > j)
        {
          var obj = doc.Objects.FindId(m_object_ids[i]);
          obj?.Highlight(bHighlight);
        }
      }
    }
	}
}
