/*
 * Keeps, in a TableLayout subclass, the thumbnail collection, view mode, thumbnail size and item
 * list passed to its constructor. The constructor only stores these values and adds no rows or
 * cells, and Mode can be reassigned later.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.FileIO;
using Rhino.Runtime;
using Rhino.UI.Controls.ThumbnailUI;
using System.Collections;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

namespace Rhino.UI.Controls.Thumbnaillist
{
    class GridLayout : Eto.Forms.TableLayout
    {
        #region Members

        private IRhRdkThumbnailList_Modes m_mode;

        private Size m_thumbnail_size;

        private ObservableCollection<InternalThumbData> m_collection;

        private ArrayList m_collection_items;


        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the view mode to be set.
        /// </summary>
        public IRhRdkThumbnailList_Modes Mode
        {
            get { return m_mode; }
            set
            {
                if (value != m_mode)
                {
                    m_mode = value;
                }
            }
        }
        #endregion
        #region Constructors
        /// <summary>
        /// The default constructor.
        /// </summary>
        public GridLayout(ObservableCollection<InternalThumbData> collection, IRhRdkThumbnailList_Modes m, Size size, ArrayList list)
        {
            // The list and the collection are kept as references, not copies, so later changes the
            // caller makes to them show through these fields.
            m_collection_items = list;
            m_collection = collection;
            m_thumbnail_size = size;
            m_mode = m;
        }
        #endregion
    }
}
