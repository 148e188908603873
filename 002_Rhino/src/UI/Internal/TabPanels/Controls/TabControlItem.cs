using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Internal.TabPanels.Controls
{
    /// <summary>
    /// An item in a <see cref="TabControl"/>
    /// </summary>
    internal class TabControlItem : BaseTabControlItem
    {
        #region Public - from BaseTabControlItem

        /// <summary>
        /// Initializes a new <see cref="TabControlItem"/>
        /// </summary>
        /// <param name="controller">Underlying controller</param>
        public TabControlItem(TabPanelCollectionItem controller)
        {
            Controller = controller;
        }

        /// <summary>
        /// Gets the associated controller for this <seealso cref="TabControlItem"/>
        /// </summary>
        public TabPanelCollectionItem Controller { get; }

        /// <summary>
        /// Gets the <see cref="Icon"/> to render, when permitted
        /// </summary>
        public override Icon Image => Controller.Image;

        /// <summary>
        /// Gets the text to render, when permitted
        /// </summary>
        public override string Text => Controller.LocalizedText ?? "";


        /// <summary>
        /// Gets the tooltip to render
        /// </summary>
        public override string ToolTip => Controller.LocalizedText ?? "";
        #endregion

    }
}
