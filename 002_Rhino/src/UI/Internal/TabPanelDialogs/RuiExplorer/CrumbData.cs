using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer
{
    /// <summary>Associates data to use when creating toolbar breadcumbs.</summary>
    internal sealed class CrumbData
    {
        /// <inheritdoc cref="CrumbData"/>
        public PageTreeItem Item { get; }

        /// <inheritdoc cref="CrumbData"/>
        public CrumbStyle Style { get; }

        /// <inheritdoc cref="CrumbData"/>
        public string Name { get; }

        /// <summary>
        /// Holds the tree item, the crumb style and the display name together for one breadcrumb.
        /// It does not validate any of them.
        /// </summary>
        public CrumbData(PageTreeItem item, CrumbStyle style, string name)
        {
            Item = item;
            Style = style;
            Name = name;
        }
    }
}
