/*
 * Keeps an SVG icon as text and lets the user draw on it, undo, redo, clear, import, export and
 * copy it. The SVG is rebuilt from a base text (_originalSvg) plus the objects on DrawObjectStack.
 * Each object's element text is spliced in before the closing </svg> tag. While the canvas drags,
 * TrackNewObject snapshots the text, creates an object for SelectedTool, and re-appends its
 * element on each call; commit pushes it on the stack. Undo and Redo move objects between two
 * stacks and replay the stack onto the base. Every change to the text re-parses the document size
 * and re-renders the canvas and toolbar icons. Pen, fill, tool, grid and color list values are
 * static, so all editor instances share them.
 */
#pragma warning disable 0169 // never used
#pragma warning disable 0649 // never assigned
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Xml;
using System.Reflection;
using Eto.Forms;
using Eto.Drawing;
using Rhino.Collections;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.DocObjects.Custom;
using Rhino.Runtime;
using Rhino.UI;
using Command = Eto.Forms.Command;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
    /// <summary>
    /// Implements IDisposable only to release the two rendered icons it owns.
    /// </summary>
    internal class SSE_SvgViewModel : ViewModel, IDisposable
    {
        /// <summary>
        /// The tool held in SelectedTool; BeginNewObject turns the four drawing tools into draw
        /// objects, and PickColor creates none.
        /// </summary>
        public enum DrawTools
        {
            Pencil = 0,
            Line,
            Rectangle,
            Ellipse,
            PickColor,
        }

        #region Constructor
        /// <summary>
        /// The Svg setter replaces blank text with an empty 48x48 document, and text without
        /// "&lt;svg" is replaced the same way. The result becomes the base that undo, redo and
        /// clear replay onto. InitializeColorList builds the shared list only on its first call.
        /// </summary>
        public SSE_SvgViewModel(string svg, Control owner)
        {
            Owner = owner;
            Svg = svg;
            if (!IsSvgValid)
                Svg = CreateEmptySvg();
            _originalSvg = _svg;
            PenColorToolTip = FormatToolTip(_penColor, false);
            FillColorToolTip = FormatToolTip(_fillColor, true);
            InitializeColorList();
        }
        #endregion

        #region Overrideables

        /// <summary>
        /// Current text, including any drawn objects and any preview of the object being dragged.
        /// </summary>
        protected string _svg;
        /// <summary>
        /// Base text without the stack objects; AddDrawObjectsStack and clear objects restart from
        /// it, and paste and import replace it.
        /// </summary>
        protected string _originalSvg;
        /// <summary>
        /// Committed objects, newest on top. ConcurrentStack enumerates newest first, which is why
        /// the replay reverses it.
        /// </summary>
        protected ConcurrentStack<SvgDrawObject> DrawObjectStack { get; } = new ConcurrentStack<SvgDrawObject>();
        /// <summary>
        /// Objects taken off by Undo; Redo moves them back. Committing a new drawing leaves this
        /// stack as it is.
        /// </summary>
        protected ConcurrentStack<SvgDrawObject> RedoStack { get; } = new ConcurrentStack<SvgDrawObject>();

        public static string HelpURL => "toolbarsandmenus/image_editor.htm";

        /// <summary>
        /// Child settings node that persists only column 2 of the color list, one key per row.
        /// </summary>
        static PersistentSettings ColorListSettings => TabPanelSettings.Settings.AddChild("SvgEditorColorList");
        /// <summary>
        /// Row 3, for example, is stored under "CustomColor-3".
        /// </summary>
        static string ColorListItemKey(int i) => $"CustomColor-{i}";
        #endregion

        #region IDisposable implementation
        /// <summary>
        /// Parent control for the image browser and the open and save file dialogs.
        /// </summary>
        private Control Owner { get; }
        /// <summary>
        /// The fields are set to null after disposing, so the property setters will not dispose
        /// these icons a second time.
        /// </summary>
        public void Dispose()
        {
            _image?.Dispose();
            _previewImage?.Dispose();
            _image = _previewImage = null;
        }
        #endregion

        #region SVG

        /// <summary>
        /// Name of the root's first child element, read by UpdateSvgDoc. Comments are skipped while
        /// parsing, so the empty document's comment gives null. Clear cuts the base text at this
        /// element, and EnableClear counts it as content.
        /// </summary>
        private string _firstChildNode;

        public string Svg
        {
            get { return _svg; }
            // Steps run in order: store, notify, re-parse size and first child, then render. An
            // identical string (ordinal compare) skips all of them. The setter does not touch
            // _originalSvg; callers set it afterwards.
            protected set
            {
                var newValue = value;
                if (string.IsNullOrWhiteSpace(newValue))
                    newValue = CreateEmptySvg();

                if (string.Equals(_svg, newValue, System.StringComparison.Ordinal))
                    return;

                _svg = newValue;
                RaisePropertyChanged("Svg");
                UpdateSvgDoc();
                UpdateBitmaps();
            }
        }

        /// <summary>
        /// Only a case-sensitive substring test; the text is not parsed. "&lt;SVG" alone fails it.
        /// </summary>
        public bool IsSvgValid => !string.IsNullOrEmpty(_svg) && _svg.Contains("<svg");

        private Size _drawableSize = Size.Empty;
        /// <summary>
        /// Canvas pixel size; a change re-renders Image at that size.
        /// </summary>
        public Size DrawableSize
        {
            get { return _drawableSize; }
            set
            {
                if (SetProperty(value, ref _drawableSize))
                    UpdateBitmaps();
            }
        }
        private Size _size = Size.Empty;

        /// <summary>
        /// Uniform scale from the width ratio alone. With Size 48 wide and DrawableSize 480 wide, s
        /// = 0.1, so canvas x = 240 maps to 24. A zero drawable width makes the double division
        /// give infinity rather than throw.
        /// </summary>
        public Rhino.Geometry.Transform ScreenToWorldTransform()
        {
            var drawable_size = DrawableSize;
            var size = Size;
            double s = 1.0;
            s = (double)size.Width / (double)drawable_size.Width;
            var rc = Rhino.Geometry.Transform.Scale(Rhino.Geometry.Plane.WorldXY, s, s, s);
            return rc;
        }

        /// <summary>
        /// Inverse of ScreenToWorldTransform: with the same sizes s = 480 / 48 = 10.
        /// </summary>
        public Rhino.Geometry.Transform WorldToScreenTransform()
        {
            var drawable_size = DrawableSize;
            var size = Size;
            double s = 1.0;
            s = (double)drawable_size.Width / (double)size.Width;
            var rc = Rhino.Geometry.Transform.Scale(Rhino.Geometry.Plane.WorldXY, s, s, s);
            return rc;
        }

        /// <summary>
        /// Object being dragged; it is null between drags and is set by BeginNewObject.
        /// </summary>
        public SvgDrawObject ObjectToCreate { get; private set; }

        /// <summary>
        /// The shortcut modifier is Command on macOS and Control elsewhere. Modifier+R is redo, and
        /// Modifier+Shift+C clears while Modifier+C copies. Escape is only forwarded to
        /// EscapeKeyPressed.
        /// </summary>
        public void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.IsKeyDown(Keys.Z, ModifierKey))
                Undo();
            else if (e.IsKeyDown(Keys.R, ModifierKey))
                Redo();
            else if (e.IsKeyDown(Keys.C, ModifierKey | Keys.Shift))
                Clear();
            else if (e.IsKeyDown(Keys.C, ModifierKey))
                Copy();
            else if (e.IsKeyDown(Keys.V, ModifierKey))
                Paste();
            else if (e.IsKeyDown(Keys.Escape))
            {
                EscapeKeyPressed?.Invoke(this, e);
            }
        }
        #endregion

        #region EscapeKeyPressed

        /// <summary>
        /// Raised only from OnKeyDown; this class does not react to Escape itself.
        /// </summary>
        public event EventHandler<KeyEventArgs> EscapeKeyPressed;
        #endregion

        #region UndoCommand

        private Command _undoCommand;

        /// <summary>
        /// Built on first access. Enabled is bound to EnableUndo, so the menu state follows the
        /// RaisePropertyChanged("EnableUndo") calls made after each stack change.
        /// </summary>
        public Command UndoCommand
        {
            get
            {
                if (_undoCommand == null)
                {
                    _undoCommand = new Command((s, e) => Undo())
                    {
                        MenuText = Localization.LocalizeString("Undo", this, 2737),
                        ToolTip = Localization.LocalizeString("Undo last drawn object", this, 2738)
                    };

                    _undoCommand.Bind(c => c.Enabled, this, m => m.EnableUndo);
                }
                return _undoCommand;
            }
        }

        public bool EnableUndo => DrawObjectStack.Count > 0;

        /// <summary>
        /// Returns false only for an empty stack. The popped object goes to RedoStack, then the
        /// whole text is rebuilt from the base. Undoing a clear object brings back what it had cut.
        /// </summary>
        public bool Undo()
        {
            if (DrawObjectStack.IsEmpty)
                return false;

            SvgDrawObject obj;
            DrawObjectStack.TryPop(out obj);
            if (obj != null)
                RedoStack.Push(obj);

            RaisePropertyChanged("EnableUndo");
            RaisePropertyChanged("EnableRedo");
            RaisePropertyChanged("EnableClear");
            return AddDrawObjectsStack();
        }
        #endregion
        #region RedoCommand

        private Command _redoCommand;
        /// <summary>
        /// Built on first access, with Enabled bound to EnableRedo.
        /// </summary>
        public Command RedoCommand
        {
            get
            {
                if (_redoCommand == null)
                {
                    _redoCommand = new Command((s, e) => Redo())
                    {
                        MenuText = Localization.LocalizeString("Redo", this, 2739),
                        ToolTip = Localization.LocalizeString("Redo the last undone object", this, 2740)
                    };

                    _redoCommand.Bind(c => c.Enabled, this, m => m.EnableRedo);
                }
                return _redoCommand;
            }
        }
        public bool EnableRedo => RedoStack.Count > 0;

        /// <summary>
        /// Mirror of Undo: the newest undone object goes back on DrawObjectStack before the replay.
        /// </summary>
        public bool Redo()
        {
            if (RedoStack.IsEmpty)
                return false;

            SvgDrawObject obj;
            RedoStack.TryPop(out obj);
            if (obj != null)
                DrawObjectStack.Push(obj);

            RaisePropertyChanged("EnableUndo");
            RaisePropertyChanged("EnableRedo");
            RaisePropertyChanged("EnableClear");
            return AddDrawObjectsStack();
        }
        #endregion
        #region ClearCommand

        private Command _clearCommand;
        /// <summary>
        /// Built on first access, with Enabled bound to EnableClear.
        /// </summary>
        public Command ClearCommand
        {
            get
            {
                if (_clearCommand == null)
                {
                    _clearCommand = new Command((s, e) => Clear())
                    {
                        MenuText = Localization.LocalizeString("Clear", this, 2741),
                        ToolTip = Localization.LocalizeString("Remove all objects from the canvas", this, 2742)
                    };

                    _clearCommand.Bind(c => c.Enabled, this, m => m.EnableClear);
                }
                return _clearCommand;
            }
        }

        /// <summary>
        /// True when anything was drawn or the base document has a child element.
        /// </summary>
        public bool EnableClear => DrawObjectStack.Count > 0 || _firstChildNode != null;

        /// <summary>
        /// The stack is not emptied. A clear marker is pushed instead, so Clear can be undone. When
        /// replayed, the marker resets to the base and cuts away its children, so the stack [line,
        /// clear, rect] ends up showing only the rect.
        /// </summary>
        public bool Clear()
        {
            var clear = new SvgClearDrawObjects();
            AppendElement(clear, true);
            DrawObjectStack.Push(clear);
            RaisePropertyChanged("EnableUndo");
            RaisePropertyChanged("EnableClear");
            return true;
        }
        #endregion
        #region CopyCommand

        private Command _copyCommand;
        /// <summary>
        /// Built on first access and always enabled.
        /// </summary>
        public Command CopyCommand
        {
            get
            {
                if (_copyCommand == null)
                    _copyCommand = new Command((s, e) => Copy())
                    {
                        MenuText = Localization.LocalizeString("Copy", this, 2743),
                        ToolTip = Localization.LocalizeString("Copy to clipboard", this, 2744),
                        Enabled = true
                    };

                return _copyCommand;
            }
        }

        /// <summary>
        /// Copies the current text, drawn objects included.
        /// </summary>
        private void Copy()
        {
            Clipboard.Instance.Text = Svg;
        }
        #endregion
        #region PasteCommand

        private Command _pasteCommand;
        /// <summary>
        /// Built on first access; Enabled is not set or bound here.
        /// </summary>
        public Command PasteCommand
        {
            get
            {
                if (_pasteCommand == null)
                {
                    _pasteCommand = new Command((s, e) => Paste())
                    {
                        MenuText = Localization.LocalizeString("Paste", this, 2745),
                        ToolTip = Localization.LocalizeString("Paste SVG contents from clipboard", this, 2746)
                    };
                }
                return _pasteCommand;
            }
        }

        /// <summary>
        /// Case-insensitive search; a null clipboard text gives -1 and so false.
        /// </summary>
        public static bool ClipboardContainsSvg()
        {
            return (Clipboard.Instance.Text?.IndexOf("<svg", StringComparison.OrdinalIgnoreCase) ?? -1) >= 0;
        }

        /// <summary>
        /// The pasted text becomes the new base. DrawObjectStack is left as it is, so a later Undo
        /// or Redo replays the remaining objects onto the pasted document.
        /// </summary>
        private void Paste()
        {
            if (ClipboardContainsSvg())
            {
                var oldSvg = _svg;
                var oldOriginalSvg = _originalSvg;
                var oldFirstChildNode = _firstChildNode;
                Svg = Clipboard.Instance.Text;
                // Example: clipboard "<SVG ...>" passes the case-insensitive check above but fails
                // the case-sensitive IsSvgValid, so the old text, base and first child name are
                // restored.
                if (IsSvgValid)
                {
                    _originalSvg = _svg;
                }
                else
                {
                    _svg = oldSvg;
                    _originalSvg = oldOriginalSvg;
                    _firstChildNode = oldFirstChildNode;
                }
            }
        }
        #endregion
        #region ImportStandardImageCommand


        private Command _importStandardImageCommand;
        public Command ImportStandardImageCommand
        {
            get
            {
                if (_importStandardImageCommand == null)
                    _importStandardImageCommand = new Command((s, e) => ImportStandardImage())
                    {
                        MenuText = Localization.LocalizeString("Import standard Rhino image...", this, 2747),
                        ToolTip = Localization.LocalizeString("Import standard Rhino image", this, 2748),
                        Enabled = true
                    };

                return _importStandardImageCommand;
            }
        }
        /// <summary>
        /// An empty id means the dialog chose nothing. The image is looked up in the default
        /// toolbar file, and only its LightSvg text is imported; when that is empty, nothing
        /// changes.
        /// </summary>
        private void ImportStandardImage()
        {
            // Get id of desired image from dialog
            Guid id = ImageResources.Browse(Localization.LocalizeString("Select Image to Import", this, 2749), Owner);
            // Get image using fileId and bitmapId
            if (!id.IsEmpty())
            {
                PreviewImage image = new PreviewImage(ToolBarFileController.FromFileId(Rhino.UI.Internal.RuiIo.RuiDefaultRui.Id), id);
                if (!string.IsNullOrEmpty(image.LightSvg))
                {
                    ImportSvg(image.LightSvg);
                }
            }
        }
        #endregion
        #region ImportCommand


        private Command _importCommand;
        public Command ImportCommand
        {
            get
            {
                if (_importCommand == null)
                    _importCommand = new Command((s, e) => Import())
            
                    {
                        MenuText = Localization.LocalizeString("Import...", this, 2750),
                        ToolTip = Localization.LocalizeString("Import SVG file", this, 2751),
                        Enabled = true
                    };

                return _importCommand;
            }
        }
        /// <summary>
        /// Shows the open-file dialog; a cancelled dialog does nothing.
        /// </summary>
        private void Import()
        {
            string fileName;
            if (TabPanelUtilities.GetOpenSvgFileName(Owner, null, null, out fileName))
            {
                Import(fileName);
            }
        }
        /// <summary>
        /// Read errors are swallowed and reported as false. AppendElement also calls this when
        /// replaying an import object.
        /// </summary>
        private bool Import(string fileName)
        {
            bool rc = false;
            try
            {
                rc = ImportSvg(File.ReadAllText(fileName));
            }
            catch
            {
                rc = false;
            }
            return rc;
        }

        /// <summary>
        /// Snapshots the three text fields, sets the new text, and restores the snapshot when the
        /// result fails IsSvgValid or anything throws. For example, text without "&lt;svg" is
        /// stored by the setter, fails the check, and is rolled back. On success the imported text
        /// becomes the new base.
        /// </summary>
        private bool ImportSvg(string newSvg)
        {
            var oldSvg = _svg;
            var oldOriginalSvg = _originalSvg;
            var oldFirstChildNode = _firstChildNode;
            var rc = false;
            try
            {
                Svg = newSvg;
                if (IsSvgValid)
                {
                    _originalSvg = _svg;
                    rc = true;
                }
            }
            catch
            {
                rc = false;
            }

            if (!rc)
            {
                _svg = oldSvg;
                _originalSvg = oldOriginalSvg;
                _firstChildNode = oldFirstChildNode;
            }
            return rc;
        }

        #endregion

        #region ExportCommand

        private Command _exportCommand;
        public Command ExportCommand
        {
            get
            {
                if (_exportCommand == null)
                    _exportCommand = new Command((s, e) => Export())
                    {
                        MenuText = Localization.LocalizeString("Export...", this, 2752),
                        ToolTip = Localization.LocalizeString("Export to SVG file", this, 2753),
                        Enabled = true
                    };

                return _exportCommand;
            }
        }

        /// <summary>
        /// A ".svg" extension, in any case, writes the text. Any other extension is rendered at the
        /// document Size, not the canvas size, and saved PNG-encoded, so "icon.bmp" also gets PNG
        /// data. Every exception is swallowed.
        /// </summary>
        private void Export()
        {
            try
            {
                if (TabPanelUtilities.GetSaveSvgFileName(Owner, true, null, null, out var filename))
                {
                    switch (Path.GetExtension(filename).ToLower())
                    {
                        case ".svg":
                            File.WriteAllText(filename, Svg);
                            break;
                        default:
                            using (var bm  = DrawingUtilities.BitmapFromSvg(Svg, Size.Width, Size.Height, false))
                                bm?.Save(filename, System.Drawing.Imaging.ImageFormat.Png);
                            break;

                    }
                }
            }
            catch { }
        }

        #endregion
        #region HelpCommand

        private Command _helpCommand;
        /// <summary>
        /// Built on first access; opens the page named by HelpURL.
        /// </summary>
        public Command HelpCommand
        {
            get
            {
                if (_helpCommand == null)
                    _helpCommand = new Command((s, e) => RhinoHelp.Show(HelpURL))
                    {
                        MenuText = Localization.LocalizeString("Help...", this, 2754),
                        Enabled = true
                    };

                return _helpCommand;
            }
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Restarts from the base and replays the stack oldest first. Each element is appended
        /// without rendering, then one notification and one render follow at the end. Always
        /// returns true.
        /// </summary>
        bool AddDrawObjectsStack()
        {
            _svg = _originalSvg;
            foreach(var o in DrawObjectStack.Reverse())
                AppendElement(o, false);
            RaisePropertyChanged("Svg");
            UpdateBitmaps();
            return true;
        }
        #endregion
        #region Svg helpers

        /// <summary>
        /// Size and first child are reset first, so a parse failure leaves them empty. The width
        /// and height attributes come first, then the third and fourth viewBox fields, then 48.
        /// DTDs and external resolution are off, so the DOCTYPE from CreateEmptySvg is not fetched.
        /// Exceptions are only logged.
        /// </summary>
        private void UpdateSvgDoc()
        {
            try
            {
                // Written to the field directly, so this reset raises no change notification.
                _size = Size.Empty;
                _firstChildNode = null;
                var xmlSettings = new XmlReaderSettings()
                {
                    DtdProcessing = DtdProcessing.Ignore,
                    IgnoreWhitespace = true,
                    IgnoreComments = true,
                    IgnoreProcessingInstructions = true,
                    XmlResolver = null
                };

                using (var sr = new StringReader(_svg))
                using (var xmlReader = XmlReader.Create(sr, xmlSettings))
                {
                    var doc = new XmlDocument();
                    doc.Load(xmlReader);
                    var docElement = doc.DocumentElement;

                    // Example: width="100%" parses as neither int nor float, so w stays 0 and
                    // viewBox "0 0 24 24" supplies 24. width="32.5" becomes 33 through the float
                    // path.
                    int w = -1;
                    int h = -1;
                    TryGetAttributeInt(docElement, "width", out w);
                    TryGetAttributeInt(docElement, "height", out h);
                    if (w < 1 || h < 1)
                    {
                        var viewBox = docElement.Attributes?.GetNamedItem("viewBox");
                        if (!string.IsNullOrWhiteSpace(viewBox?.Value))
                        {
                            // Split on spaces only, with at most four parts; a comma-separated
                            // viewBox gives one part, and the size falls back to 48.
                            var parts = viewBox.Value.Split(new []{' '}, 4, StringSplitOptions.RemoveEmptyEntries);
                            if (parts?.Length == 4)
                            {
                                if (w < 1)
                                    TryGetInt(parts[2], out w);
                                if (h < 1)
                                    TryGetInt(parts[3], out h);
                            }
                        }
                    }
                    // Any side below 4, including a missing or failed value, becomes 48; width 3
                    // becomes 48.
                    if (w < 4)
                        w = 48;
                    if (h < 4)
                        h = 48;
                    Size = new Size(w, h);

                    // Whitespace and comments are not loaded, so this is the first real child
                    // node, if any.
                    if (docElement.ChildNodes?.Count > 0)
                        _firstChildNode = docElement.ChildNodes[0].Name;
                }
            }
            catch(Exception ex)
            {
                TabPanelUtilities.DumpException(ex);
            }
        }

        public Size Size
        {
            get { return _size; }
            // The if body is empty; the setter only stores the value and notifies.
            protected set
            {
                if (SetProperty(value, ref _size))
                {
                }
            }
        }

        /// <summary>
        /// Static, so the grid setting is shared by every editor instance.
        /// </summary>
        private static bool _drawGrid = true;
        public bool DrawGrid
        {
            get { return _drawGrid; }
            set { SetProperty(value, ref _drawGrid); }
        }

        /// <summary>
        /// Null node, missing attribute or missing value all give false with value 0.
        /// </summary>
        bool TryGetAttributeInt(XmlNode node, string key, out int value)
        {
            var att = node?.Attributes?.GetNamedItem(key);
            return TryGetInt(att?.Value, out value);
        }

        /// <summary>
        /// Tries int first, then float rounded up: "12" gives 12, "12.1" gives 13, "-2.5" gives -2.
        /// Blank or unparsable text gives 0 and false.
        /// </summary>
        bool TryGetInt(string s, out int value)
        {
            if (!string.IsNullOrWhiteSpace(s))
            {
                if (int.TryParse(s, out value))
                    return true;

                if (float.TryParse(s, out var f))
                {
                    value = (int)Math.Ceiling(f);
                    return true;
                }
            }
            value = 0;
            return false;
        }

        /// <summary>
        /// Builds a 48x48 document with a declaration, an SVG 1.1 doctype and a matching viewBox.
        /// The resolver is cleared before the doctype is added. The root's only child is a comment,
        /// which UpdateSvgDoc skips, so an empty canvas leaves Clear disabled.
        /// </summary>
        string CreateEmptySvg()
        {
            var doc = new XmlDocument();
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "UTF-8","no"));
            doc.XmlResolver = null;
            doc.AppendChild(doc.CreateDocumentType("svg", "-//W3C//DTD SVG 1.1//EN", "http://www.w3.org/Graphics/SVG/1.1/DTD/svg11.dtd", null));
            var d_el = doc.CreateElement("svg", "http://www.w3.org/2000/svg");
            AppendAttribute(doc, d_el, "version", "1.1");
            AppendAttribute(doc, d_el, "width", "48");
            AppendAttribute(doc, d_el, "height", "48");
            AppendAttribute(doc, d_el, "viewBox", "0 0 48 48");
            doc.AppendChild(d_el);
            d_el.AppendChild(doc.CreateComment("Rhino generated SVG"));

            return doc.OuterXml;
        }

        /// <summary>
        /// Creates the attribute without a namespace and appends it to the element.
        /// </summary>
        public static void AppendAttribute(XmlDocument doc, XmlElement element, string name, string value)
        {
            var att = doc.CreateAttribute(name);
            att.Value = value;
            element.Attributes.Append(att);
        }

        /// <summary>
        /// Image is rendered at the canvas size and is null while either canvas side is below 1.
        /// PreviewImage uses the toolbar image size, so it renders even before the canvas has been
        /// sized. The setters dispose the icons they replace.
        /// </summary>
        private void UpdateBitmaps()
        {
            if (string.IsNullOrWhiteSpace(_svg) || DrawableSize.Width < 1 || DrawableSize.Height < 1)
                Image = null;
            else
            {
                Image = ImageResources.CreateEtoIcon(_svg, DrawableSize.Width, DrawableSize.Height, false);
            }

            if (string.IsNullOrWhiteSpace(_svg))
                this.PreviewImage = null;
            else
            {
                var sz = TabPanelSettings.ToolBarImageSize;
                this.PreviewImage = ImageResources.CreateEtoIcon(_svg, sz, sz, false);
            }
        }

        private Icon _previewImage;
        /// <summary>
        /// This class owns the icon. Replacing it disposes the old one, so callers must not keep a
        /// reference to the previous icon. Setting the same reference does nothing.
        /// </summary>
        public Icon PreviewImage
        {
            get { return _previewImage; }
            protected set
            {
                if (value == _previewImage)
                    return;
                _previewImage?.Dispose();
                _previewImage = value;
                RaisePropertyChanged("PreviewImage");
            }
        }

        private Icon _image;
        /// <summary>
        /// Same ownership rule as PreviewImage: the old icon is disposed when a different one is
        /// set.
        /// </summary>
        public Icon Image
        {
            get { return _image; }
            protected set
            {
                if (value == _image)
                    return;
                _image?.Dispose();
                _image = value;
                RaisePropertyChanged("Image");
            }
        }
        #endregion
        #region PenColor

        /// <summary>
        /// Static, so it is shared by all instances; setting it also rebuilds the shared tooltip.
        /// </summary>
        private static Color _penColor = Colors.Black;
        public Color PenColor
        {
            get { return _penColor; }
            set
            {
                if (SetProperty(value, ref _penColor))
                {
                    PenColorToolTip = FormatToolTip(_penColor, false);
                }
            }
        }

        private static string _penColorToolTip = null;
        public string PenColorToolTip
        {
            get { return _penColorToolTip; }
            set
            {
                SetProperty(value, ref _penColorToolTip);
            }
        }
        #endregion

        #region PenWidth

        private static int _penWidth = 2;

        /// <summary>
        /// Only the lower bound is enforced. Setting 0 stores 1, which differs from 0, so an
        /// invalid-value notice is raised. Setting 7 stores 7 unchanged.
        /// </summary>
        public int PenWidth
        {
            get { return ClampPenWidth(_penWidth); }
            set
            {
                SetProperty(ClampPenWidth(value), ref _penWidth);
                if (_penWidth != value)
                    RaiseInvalidPropertyValue(nameof(PenWidth));
            }
        }

        /// <summary>
        /// Reads the raw field: width 2 is even, width 3 is odd.
        /// </summary>
        public bool PenWidthIsEven => (_penWidth % 2) == 0;

        public bool PenWidthIsOdd => !PenWidthIsEven;

        int ClampPenWidth(int value) => Math.Max(MinPenWidth, value);
        public static int MinPenWidth => 1;
        public static int MaxPenWidth => 5;
        #endregion
        #region FillColor


        private static Color _fillColor = Colors.Transparent;
        public Color FillColor
        {
            get { return _fillColor; }
            set
            {
                if (SetProperty(value, ref _fillColor))
                {
                    FillColorToolTip = FormatToolTip(_fillColor, true);
                }
            }
        }

        /// <summary>
        /// Picks the fill or pen label and appends the color text from ColorToString.
        /// </summary>
        private string FormatToolTip(Color color, bool fillColor)
        {
            if (fillColor)
                return string.Format(Localization.LocalizeString("Fill color:\n{0}", this, 2755), ColorToString(color));
            return string.Format(Localization.LocalizeString("Pen color:\n{0}", this, 2756), ColorToString(color));
        }

        private static string _fillColorToolTip = null;
        public string FillColorToolTip
        {
            get { return _fillColorToolTip; }
            set
            {
                SetProperty(value, ref _fillColorToolTip);
            }
        }
        #endregion
        #region SelectedTool

        /// <summary>
        /// Both tool fields are static, so a tool choice carries over to the next editor.
        /// </summary>
        private static DrawTools _selectedTool = DrawTools.Line;
        private static DrawTools _previouslySelecteTool = DrawTools.Line;
        public DrawTools SelectedTool
        {
            get { return _selectedTool; }
            // Records the outgoing tool and raises every Enable* property, so radio-style bindings
            // all refresh together.
            set
            {
                if (_selectedTool != value)
                {
                    _previouslySelecteTool = _selectedTool;
                    _selectedTool = value;
                    RaisePropertyChanged("SelectedTool");
                    RaisePropertyChanged("EnablePencil");
                    RaisePropertyChanged("EnableLine");
                    RaisePropertyChanged("EnableRectangle");
                    RaisePropertyChanged("EnableEllipse");
                    RaisePropertyChanged("EnableEllipse");
                    RaisePropertyChanged("EnablePickColor");
                }
            }
        }

        public DrawTools PreviouslySelecteTool => _previouslySelecteTool;

        /// <summary>
        /// Setting false is ignored; only setting true selects the tool, so a binding cannot leave
        /// no tool selected.
        /// </summary>
        public bool EnablePencil
        {
            get { return _selectedTool == DrawTools.Pencil; }
            set
            {
                if (value)
                    SelectedTool = DrawTools.Pencil;
            }
        }

        public bool EnableLine
        {
            get { return _selectedTool == DrawTools.Line; }
            set
            {
                if (value)
                    SelectedTool = DrawTools.Line;
            }
        }

        public bool EnableRectangle
        {
            get { return _selectedTool == DrawTools.Rectangle; }
            set
            {
                if (value)
                    SelectedTool = DrawTools.Rectangle;
            }
        }

        public bool EnableEllipse
        {
            get { return _selectedTool == DrawTools.Ellipse; }
            set
            {
                if (value)
                    SelectedTool = DrawTools.Ellipse;
            }
        }

        public bool EnablePickColor
        {
            get { return _selectedTool == DrawTools.PickColor; }
            set
            {
                if (value)
                    SelectedTool = DrawTools.PickColor;
            }
        }

        #endregion
        #region CustomColorList Helpers

        /// <summary>
        /// Out-of-range indices give Transparent, while null means an unset slot; column 2 starts
        /// null.
        /// </summary>
        public static Color? GetColor(int row, int column)
        {
            if (IsCustomColorIndexValid(row, column))
                return ColorList[row, column];
            return Colors.Transparent;
        }
        /// <summary>
        /// Only column 2 is persisted. Null is saved as Transparent, which InitializeColorList
        /// treats as unset, so a chosen transparent color also reads back as unset.
        /// </summary>
        public static void SetColor(int row, int column, Color? color)
        {
            if (IsCustomColorIndexValid(row, column))
            {
                ColorList[row, column] = color;
                if (column == 2) // fill color list
                    ColorListSettings.SetColor(ColorListItemKey(row), color == null? Colors.Transparent.ToSystemDrawing() : color.Value.ToSystemDrawing());
            }
        }

        /// <summary>
        /// Rows are Length / 3, which is 11 for the 11x3 table.
        /// </summary>
        private static bool IsCustomColorIndexValid(int row, int column) => (
            column >= 0 && column < 3 &&
            row >= 0 && row < ColorList.Length / 3);
        #endregion
        #region CustomColorList

        /// <summary>
        /// Null gives the localized "unset"; otherwise the four byte components are shown.
        /// </summary>
        public static string ColorToString(Color? color)
        {
            if (!color.HasValue)
                return Localization.LocalizeString("unset", TabPanelUtilities.Assembly, 2757);

            return string.Format(Localization.LocalizeString("R:{0} G:{1} B:{2} A:{3}", TabPanelUtilities.Assembly, 2758),
                color.Value.Rb, color.Value.Gb, color.Value.Bb, color.Value.Ab);
        }
        /// <summary>
        /// Built on first read if the constructor has not already built it.
        /// </summary>
        public static Color?[,] ColorList
        {
            get
            {
                if (_colorList == null)
                {
                    InitializeColorList();
                }
                return _colorList;
            }
        }

        /// <summary>
        /// Returns at once if the table already exists. Columns 0 and 1 are fixed, and column 2 is
        /// loaded from settings. A stored Transparent, which is also the default for a missing key,
        /// leaves the slot null.
        /// </summary>
        static void InitializeColorList()
        {
            if (_colorList != null)
                return;
            _colorList = new Color?[11, 3] {
                { Color.FromArgb(255, 255, 255, 255), Color.FromArgb(000, 000, 000, 255), null },
                { Color.FromArgb(195, 195, 195, 255), Color.FromArgb(127, 127, 127, 255), null },
                { Color.FromArgb(185, 122, 087, 255), Color.FromArgb(136, 000, 021, 255), null },
                { Color.FromArgb(255, 174, 201, 255), Color.FromArgb(237, 028, 036, 255), null },

                { Color.FromArgb(255, 201, 014, 255), Color.FromArgb(255, 127, 039, 255), null },
                { Color.FromArgb(239, 228, 176, 255), Color.FromArgb(255, 242, 000, 255), null },
                { Color.FromArgb(181, 230, 029, 255), Color.FromArgb(034, 177, 076, 255), null },
                { Color.FromArgb(153, 217, 234, 255), Color.FromArgb(000, 162, 232 ,255), null },

                { Color.FromArgb(112, 146, 190, 255), Color.FromArgb(063, 072, 204, 255), null },
                { Color.FromArgb(200, 191, 231, 255), Color.FromArgb(163, 073, 164, 255), null },
                { new Color(0, 0, 0, 0), new Color(1, 1, 1, 0), null }
            };

            var settings = ColorListSettings;
            int count = _colorList.Length / 3;
            for(int i = 0; i < count; i++)
            {
                var c = settings.GetColor(ColorListItemKey(i), Colors.Transparent.ToSystemDrawing()).ToEto();
                if (c != Colors.Transparent)
                    _colorList[i, 2] = c;
            }
        }

        private static Color?[,] _colorList;
        #endregion

        #region ObjectToCreate
        /// <summary>
        /// Text before the current drag, restored before each preview so that previews never pile
        /// up.
        /// </summary>
        private string _beginNewObjectSvg;
        /// <summary>
        /// Pencil always gets a transparent fill; Line, Rectangle and Ellipse use FillColor.
        /// PickColor leaves both the object and the snapshot null, so TrackNewObject then returns
        /// false.
        /// </summary>
        protected void BeginNewObject()
        {
            _beginNewObjectSvg = _svg;
            switch (SelectedTool)
            {
                case DrawTools.Line:
                    ObjectToCreate = new SvgLineObject(PenColor, PenWidth, FillColor);
                    break;
                case DrawTools.Rectangle:
                    ObjectToCreate = new SvgRectObject(PenColor, PenWidth, FillColor);
                    break;
                case DrawTools.Ellipse:
                    ObjectToCreate = new SvgEllipseObject(PenColor, PenWidth, FillColor);
                    break;
                case DrawTools.Pencil:
                    ObjectToCreate = new SvgPolylineObject(PenColor, PenWidth, Colors.Transparent);
                    break;
                default:
                    ObjectToCreate = null;
                    _beginNewObjectSvg = null;
                    break;
            }
        }
        #endregion

        #region TrackObject functions

        /// <summary>
        /// Does nothing unless a drag is in progress. Otherwise it restores the snapshot, drops the
        /// object and re-renders.
        /// </summary>
        public void CancelTrackNewObject()
        {
            if (ObjectToCreate != null)
            {
                if(!string.IsNullOrWhiteSpace(_beginNewObjectSvg))
                    _svg = _beginNewObjectSvg;
                _beginNewObjectSvg = null;
                ObjectToCreate = null;
                RaisePropertyChanged("Svg");
                UpdateBitmaps();
            }
        }

        /// <summary>
        /// Called when dragging mouse in SvgCanvas control
        /// </summary>
        /// <param name="point1"></param>
        /// <param name="point2"></param>
        /// <param name="commit"></param>
        /// <returns></returns>
        public bool TrackNewObject(PointF point1, PointF point2, bool commit)
        {
            // The first call of a drag begins the object. Each call restores the snapshot and
            // re-appends the object's element, so only the latest preview is in the text.
            if (ObjectToCreate == null)
                BeginNewObject();
                
            var rc = ObjectToCreate != null && ObjectToCreate.TrackNewObject(point1, point2) && ObjectToCreate.IsValid;
            if (rc)
            {
                _svg = _beginNewObjectSvg;
                AppendElement(ObjectToCreate, true);
            }

            // Only a valid object is pushed. ObjectToCreate is always cleared, so the next drag
            // starts a fresh object.
            if (commit)
            {
                if (rc)
                    DrawObjectStack.Push(ObjectToCreate);
                RaisePropertyChanged("EnableUndo");
                RaisePropertyChanged("EnableClear");
                _beginNewObjectSvg = null;
                ObjectToCreate = null;
            }
            return rc;
        }
        #endregion
        #region XML Helpers

        /// <summary>
        /// Command on macOS and Control elsewhere, used by every shortcut in OnKeyDown.
        /// </summary>
        static Keys ModifierKey { get; } = Rhino.Runtime.HostUtils.RunningOnOSX ? Keys.Application : Keys.Control;
        /// <summary>
        /// An import object reloads its file instead of adding an element. A clear object first
        /// restores the base text. The closing tag is then cut from its last occurrence, the
        /// element is appended, and "\n&lt;/svg&gt;" is put back. Replays pass false to render once
        /// at the end.
        /// </summary>
        private void AppendElement(SvgDrawObject drawObject, bool updateBitmaps)
        {
            if (drawObject is SvgImportDrawObjects importDrawObject)
            {
                Import(importDrawObject.FileName);
                return;
            }

            var isClearObject = drawObject is SvgClearDrawObjects;
            if (isClearObject)
                _svg = _originalSvg;

            var indexLastSvgEnd = _svg.LastIndexOf("</svg", System.StringComparison.OrdinalIgnoreCase);
            // With no closing tag, a trailing "/>" is removed instead.
            if (indexLastSvgEnd < 0)
            {
                // empty
                if (_svg.EndsWith("/>"))
                    _svg = _svg.Substring(0, _svg.Length - "/>".Length);
            }
            else
                _svg = _svg.Substring(0, indexLastSvgEnd);

            // Example: a base "<svg ...><path .../></svg>" with first child "path" is cut at
            // "<path", leaving the root start tag, so the base's own drawing is dropped.
            if (isClearObject && !string.IsNullOrEmpty(_firstChildNode))
            {
                indexLastSvgEnd = _svg.IndexOf("<" + _firstChildNode, StringComparison.OrdinalIgnoreCase);
                if (indexLastSvgEnd < 0)
                {
                    // not possible that we don't find the element....
                    return;
                }
                else
                    _svg = _svg.Substring(0, indexLastSvgEnd);
            }

            // A null draw object or empty element string appends nothing, but the closing tag is
            // still restored.
            var s = drawObject?.CreateNewElementString();
            if (!string.IsNullOrEmpty(s))
                _svg += s;
            _svg += "\n</svg>";
            // Replays pass false here and notify once when the whole stack is done.
            if (updateBitmaps)
            {
                RaisePropertyChanged("Svg");
                UpdateBitmaps();
            }
        }

        #endregion
    }
}
