/*
 * Base for collapsible sections that show block instances. The Objects setter keeps only the ids
 * of the given objects. Each read looks those ids up again in the document whose runtime serial
 * number is stored in Document.
 */
using System;
using System.Collections.Generic;
using Rhino;
using Rhino.DocObjects;
using Rhino.UI;
using Rhino.UI.Controls;
using Rhino.UI.ObjectManager;

namespace Rhino.UI.ObjectManager
{
    abstract class BlockInstancePropertiesSectionBase : EtoCollapsibleSection3
    {
        /// <summary>
        /// Because ids are stored instead of objects, an instance deleted from the document drops
        /// out of the next read of Objects.
        /// </summary>
        private List<Guid> m_block_instances = new List<Guid>();

        public uint Document { get; set; }

        public RhinoObject[] Objects
        {
            get
            {
                var lrh_objs = new List<RhinoObject>();
                // If no document matches the serial number, the getter returns an empty array
                // rather than null.
                var rh_doc = RhinoDoc.FromRuntimeSerialNumber(Document);
                if (null != rh_doc)
                {
                    foreach (Guid id in m_block_instances)
                    {
                        RhinoObject rh_obj = rh_doc.Objects.Find(id);
                        if(null != rh_obj)
                            lrh_objs.Add(rh_obj);
                    }
                }
                return lrh_objs.ToArray();
            }
            set
            {
                m_block_instances.Clear();
                foreach (RhinoObject rh_obj in value)
                {
                    m_block_instances.Add(rh_obj.Id);
                }
            }
        }

        public override int SectionHeight
        {
            get
            {
                return Content.Height + 2;
            }
        }

        public virtual void UpdateSection(RhinoDoc doc, RhinoObject[] objects)
        { }
    }
}
