/*
 * Supplies a grid cell that draws one SVG element by giving each cell its own SvgDrawable. The
 * drawable's store starts with the row's item when that item is an InteractiveSvgElement. It is
 * also bound to the view model, which supplies the element at the same row index from the current
 * document.
 */
using Eto.Forms;
using Eto.Drawing;
using System.Collections.ObjectModel;
using Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;


namespace Rhino.UI.Internal.TabPanels.SvgEditor { 

    /// <summary>
    /// A custom cell that shows a single SVG element in an SvgDrawable.
    /// </summary>
    internal class SvgDrawCell : CustomCell {

        internal SvgDrawCell() {

            CreateCell = (args ) => {

                var elements = new ObservableCollection<InteractiveSvgElement>();
                if(args.Item is InteractiveSvgElement interactiveSvgElement)
                    elements.Add(interactiveSvgElement);

                var drawable = new SvgDrawable();
                drawable.BindDataContext(
                    c => c.DataStore,
                    (SvgViewModel vm) => GetElements(vm, args.Row)
                );
                drawable.DataStore = elements;       

                return drawable; 
            };

            ConfigureCell = (args, ctrl) => { };
        }

        private ObservableCollection<InteractiveSvgElement> GetElements(SvgViewModel vm, int row)
        {
            var elements = vm.CurrentDocument.GetElements<InteractiveSvgElement>();

            // A row past the end of the element list yields an empty store, so the cell draws
            // nothing instead of indexing out of range.
            if (row >= elements.Count)
                return new ObservableCollection<InteractiveSvgElement>();

           return new ObservableCollection<InteractiveSvgElement> { elements[row] };
        }
    }
}
