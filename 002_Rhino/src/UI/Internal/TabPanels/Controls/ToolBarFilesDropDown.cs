/*
 * Provides a drop-down of toolbar files whose items and selection come from a
 * ToolBarFilesViewModel held as its data context. The view model is disposed together with the
 * control.
 */
using System.Linq.Expressions;
using Eto.Forms;

namespace Rhino.UI.Internal.TabPanels.Controls
{
    /// <summary>
    /// Lists the ToolBarFileControllers as a DropDown, for selection of an RUI or SideBar file.
    /// </summary>
    class ToolBarFilesDropDown : DropDown
    {
        public ToolBarFilesDropDown(bool mustHaveToolBars)
        {
            DataContext = new ToolBarFilesViewModel(mustHaveToolBars);
            DataStore = ViewModel.Files;
            SelectedValueBinding.BindDataContext((ToolBarFilesViewModel m) => m.SelectedFile);
        }

        /// <summary>
        /// Calls the first constructor, then narrows the view model with SetOnlyMacrosInFile, but
        /// only when onlyMacrosInFile is true.
        /// </summary>
        public ToolBarFilesDropDown(bool mustHaveToolBars, bool onlyMacrosInFile) : this(mustHaveToolBars)
        {
            if (DataContext is ToolBarFilesViewModel ctx && onlyMacrosInFile)
            {
                ctx.SetOnlyMacrosInFile();
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            ViewModel?.Dispose();
        }

        public ToolBarFilesViewModel ViewModel => DataContext as ToolBarFilesViewModel;
    }
}
