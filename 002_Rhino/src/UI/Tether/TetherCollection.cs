/*
 * Keeps the live tethers and enables their shared display conduit only while at least one tether
 * is held. CloseAll calls Destroy on each tether, which hides it and raises its OnDestroyed event.
 */
using Eto.Forms;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using Rhino.ApplicationSettings;
using Rhino.UI;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Rhino.UI.Tether
{
    internal class TetherCollection : ObservableCollection<Tether>
    {
        TetherCollectionConduit DisplayConduit;

        public TetherCollection()
        {
            DisplayConduit = new TetherCollectionConduit(this);
            this.CollectionChanged += TetherCollectionChanged;
        }

        public void HideAll()
        {
            foreach(var tether in this)
                tether.Visible = false;
        }

        public void CloseAll()
        {
            foreach(Tether tether in this)
                tether.Destroy();
        }

        private void TetherCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Runs on every add, remove or reset, so emptying the collection stops the conduit
            // from drawing.
            if(Count > 0)
                DisplayConduit.Enabled = true;
            else
                DisplayConduit.Enabled = false;
        }
    }
}
