/*
 * Adapts an IOptionsPage to the OptionsDialogPage base used by the Options dialog. The page is
 * built by the supplied factory the first time PageControl is read and is then cached. Activate,
 * apply, cancel, defaults and help go to the page only once it exists, and before that activation
 * and apply report true. The page image is loaded on first request and cached, and the id's suffix
 * decides whether an SVG or a PNG resource is used.
 */
using System;
using Rhino.Commands;
using Rhino.Resources;
using Rhino.UI.Interfaces;

namespace Rhino.UI.OptionsPages
{
    /// <summary>
    /// Generic class for hosting options pages in a way the common Options dialog understands
    /// </summary>
    public class OptionsPageHost : OptionsDialogPage
    {
        readonly string _localizedTitle;
        readonly string _imageResourId;
        System.Drawing.Image _pageImage;
        readonly bool _showDefaultsButton;
        readonly bool _showApplyButton;
        IOptionsPage _optionsPage;
        readonly Func<OptionsPageHost, IOptionsPage> _newPanelFunc;

        public OptionsPageHost(string localizedTitle, string englishTitle, string imageResourId, bool showDefaultsButton, bool showApplyButton, Func<OptionsPageHost, IOptionsPage> newPanelFunc)
            :base(englishTitle)
        {
            _localizedTitle = localizedTitle;
            _imageResourId = imageResourId;
            _showDefaultsButton = showDefaultsButton;
            _showApplyButton = showApplyButton;
            _newPanelFunc = newPanelFunc;
        }

        /// <summary>
        /// The factory receives this host; once it has returned a non-null page, later reads reuse
        /// that page.
        /// </summary>
        public override object PageControl => _optionsPage ?? (_optionsPage = _newPanelFunc.Invoke(this));

        public override string LocalPageTitle => _localizedTitle;

        public override System.Drawing.Image PageImage
        {
            get
            {
                // A null result is not cached, so a failed lookup is tried again on the next read.
                if (_pageImage == null)
                {
                    // .svg
                    if (_imageResourId.EndsWith("svg", StringComparison.OrdinalIgnoreCase))
                    {
                        // Ids ending in "svg" are looked up at 128 by 128 and fall back to a fixed
                        // PNG resource when not found.
                        _pageImage = Rhino.Resources.Assets.Rhino.SystemDrawing.Bitmaps.TryGet("Rhino.UI.Resources.svg." + _imageResourId, new System.Drawing.Size(128, 128));
                        if (_pageImage == null)
                            // Temporary to bring over all UI through V8, but use and ~identify alt image
                            _pageImage = DrawingUtilities.ImageFromResource("Rhino.UI.Resources.add_item@3x.png");
                    }
                    // .png
                    else
                        _pageImage = DrawingUtilities.ImageFromResource("Rhino.UI.Resources." + _imageResourId + ".png");
                }

                return _pageImage;
            }
        }

        public override bool ShowDefaultsButton => _showDefaultsButton;

        public override bool ShowApplyButton => _showApplyButton;

        /// <summary>
        /// Activating before the page has been built returns true without creating it.
        /// </summary>
        public override bool OnActivate(bool active)
        {
            if (_optionsPage == null)
                return true;
            return active ? _optionsPage.OnShowPage() : _optionsPage.OnHidePage();
        }

        public override bool OnApply()
        {
            return _optionsPage?.OnApply()??true;
        }

        public override void OnCancel()
        {
            _optionsPage?.OnCancel();
        }

        public override void OnDefaults()
        {
            _optionsPage?.OnDefaults();
        }

        public override void OnHelp()
        {
            _optionsPage?.OnHelp();
        }

        public override Result RunScript(Rhino.RhinoDoc doc, RunMode mode)
        {
            // Reads PageControl, so unlike the other forwarders this one builds the page if it
            // does not exist yet.
            return (PageControl as IOptionsPage)?.RunScript(doc, mode) ?? Result.Success;
        }
    }
}
