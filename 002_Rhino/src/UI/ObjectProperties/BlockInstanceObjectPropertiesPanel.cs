/*
 * Panel that stacks two block-instance sections in a collapsible holder. DisplayData gathers
 * instance objects from the event: whole selected instances, plus, for sub-object selections,
 * nested instance references picked inside the definition. It then passes that array to every
 * section derived from BlockInstancePropertiesSectionBase.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Controls;
using Rhino.UI.ObjectManager;
using Rhino.UI.Internal.TabPanels;
using System;
using System.Linq;

//ReSharper disable once CheckNamespace
namespace Rhino.UI.ObjectProperties
{
  class BlockInstanceObjectPropertiesPanel : Panel
  {
    private EtoCollapsibleSectionHolder m_holder;
    public BlockInstanceObjectPropertiesPanel()
    {
      // Sections are added once here; DisplayData only updates them.
      m_holder = new EtoCollapsibleSectionHolder();
      m_holder.Add(new BlockInstancePropertiesBlockSection());
      m_holder.Add(new BlockInstanceTransformSection());

      var padding = RhinoLayout.Padding(RhinoLayout.PaddingType.Dialog);
      var spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Dialog);
      var layout = new TableLayout();
      layout.Padding = padding;
      layout.Spacing = spacing;
      layout.Rows.Add(new TableRow(m_holder) { ScaleHeight = true });

      Content = layout;
    }

    /// <summary>
    /// Returns early without touching the sections when no instance references are included, so the
    /// sections keep their previous content.
    /// </summary>
    public void DisplayData(ObjectPropertiesPageEventArgs e)
    {
      if (!e.IncludesObjectsType(Rhino.DocObjects.ObjectType.InstanceReference))
      {
        return;
      }
      System.Collections.Generic.List<Rhino.DocObjects.RhinoObject> objectRefs = new System.Collections.Generic.List<Rhino.DocObjects.RhinoObject>();
      foreach (var ro in e.GetObjects(Rhino.DocObjects.ObjectType.InstanceReference))
      {
        if (ro == null)   // just in case
        {
          continue;
        }
        if (ro is Rhino.DocObjects.InstanceObject ir)
        {
          // Results 1 and 2 both add the instance itself, and 3 is handled as a sub-object
          // selection.
          int is_selected = ro.IsSelected(true);
          if (is_selected == 1)
          {
            objectRefs.Add(ro);
          }
          else if (is_selected == 2)
          {
            objectRefs.Add(ro);
          }
          else if (is_selected == 3)  // sub-object level 
          {
            Rhino.Geometry.ComponentIndex[] ciList = ir.GetSelectedSubObjects();
            // Component indices are used as positions in this definition's object list: index 2
            // picks the definition's third object.
            var objectsInDef = ir.InstanceDefinition.GetObjects().ToList();

            if (ciList.Any() && objectsInDef.Any())
            {
              foreach (var ci in ciList)
              {
                var ref_ro = objectsInDef.ElementAt(ci.Index);
                // Only nested objects that are themselves instance references are passed on.
                if (ref_ro != null && ref_ro.ObjectType == Rhino.DocObjects.ObjectType.InstanceReference)
                {
                  objectRefs.Add(ref_ro);
                }
              }
            }
          }
        }

      }
      // Sections not derived from BlockInstancePropertiesSectionBase are skipped; each matching
      // section receives the same document and array.
      foreach (var iSection in m_holder.Sections.ToList())
      {
        if (iSection is BlockInstancePropertiesSectionBase section)
        {
          section.UpdateSection(e.Document, objectRefs.ToArray());
        }
      }
    }
  }
}
