/*
 * Edits how block definitions are stored: embedded, linked, or embedded and linked. It also edits
 * which external file they use and whether linked blocks are read from that file. DisplayData
 * reads "block-def-filename", "block-def-type" and "block-def-read-nested-blocks" from the
 * selected nodes with handlers detached, and shows a value only when all nodes share it. User
 * input flows back through handlers. Filename edits and the browse button call
 * SetParameterAndCheckForNull, and the checkbox calls SetParameterAndCommit. Radio clicks write
 * the type, plus any newly picked file, to every node. EnableDisableControls then hides the file
 * controls while "Embedded" is checked.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.ApplicationSettings;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.ObjectManager;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI;
using Rhino.Render;
using System.Diagnostics;

namespace Rhino.UI.ObjectManager
{
  [System.Runtime.InteropServices.Guid("D00279E1-8BDC-4ACE-8107-FFE949BAB23E")]
  class ObjectManagerBlockDefinitionTypeSection : ObjectManagerBlockDefinitionSection 
  {
    public ObjectManagerBlockDefinitionTypeSection()
    {
      InitializeComponents();
      InitializeLayout();
      RegisterEvents();
    }

    public override LocalizeStringPair Caption
    {
      get { return new LocalizeStringPair("Definition Type", Localization.LocalizeString("Definition Type", 2827)); }
    }

    /// <summary>
    /// Scales content height plus 2 by the logical pixel size on Windows, e.g. 80 at scale 2 gives
    /// 164.
    /// </summary>
    public override int SectionHeight
    {
      get 
      {
        if( Rhino.Runtime.HostUtils.RunningOnWindows)
        {
          float scale_factor = ParentWindow == null ? 1.0f : ParentWindow.LogicalPixelSize;
          return (int)((Content.Height + 2) * scale_factor);
        }
        return Content.Height + 2;
      }
    }

    void InitializeComponents()
    {

      // Registers block definition child nodes as the node type this section handles.
      SupportedNodeTypes.Add( UnsafeNativeMethods.RhinoObjectManager_GetNodeId(UnsafeNativeMethods.ObjectManager_NodeIds.BlockDefinitionChild), true);

      m_filename_lb = new Label() { Text = Localization.LocalizeString("Filename", 2828) };
      m_filename_combo = new ComboBox() { Width = 200 };

      // Buttons use 24-pixel images on macOS and 18-pixel images elsewhere.
      int image_size = HostUtils.RunningOnOSX? m_buttonImageSizeMac: m_buttonImageSizeWindows;

      Eto.Drawing.Bitmap filename_btn_image = Rhino.Resources.Assets.Rhino.Eto.Bitmaps.TryGet(
          Rhino.Resources.ResourceIds.Svg_namedItemImportFrom3dmFileHotSvg,
          new Size(image_size, image_size)
      );
      m_filename_btn = new ImageButton()
      {
        Image = filename_btn_image
      };


      Eto.Drawing.Bitmap file_edit_image = Rhino.Resources.Assets.Rhino.Eto.Bitmaps.TryGet(
          Rhino.Resources.ResourceIds.Svg_pencilSvg, 
          new Size(image_size, image_size)
      );
      // This image is replaced in EnableDisableControls by a normal or gray pencil, depending on
      // whether a file is selected.
      m_filename_edit_btn = new ImageButton()
      {
        Image = file_edit_image
      };


      // Shows where UpdateFileInfo resolved the current filename.
      m_found_edit = new Label();
        
      m_embedded_linked_radio = new RadioButton() {Text = Localization.LocalizeString("Embedded and Linked", 2829)};
      m_embedded_static_radio = new RadioButton() {Text = Localization.LocalizeString("Embedded", 2830)};
      m_linked_radio = new RadioButton() {Text = Localization.LocalizeString("Linked", 2831)};
      m_checkReadNestedBlocks = new CheckBox() { Text = Localization.LocalizeString("Read linked blocks from the external file", 2832) };
    }

    void InitializeLayout()
    {
      Size spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Panel);

      // Keeps the browse and edit buttons side by side at fixed width next to the combo box.
      TableLayout filename_button_table = new TableLayout
                                          {
                                            Padding = new Padding(0,0,0,0),
                                            Rows = { new TableRow( new TableCell(m_filename_btn, false), new TableCell( m_filename_edit_btn,false))}
                                          };

                                // Kept as a field so EnableDisableControls can hide the whole
                                // filename row; the combo cell scales to take spare width.
                                m_file_table = new TableLayout
{
  Padding = new Padding(0,0,0,0),
  Spacing = spacing,
  Rows = { new TableRow ( new TableCell ( m_filename_lb, false ), new TableCell ( m_filename_combo, true ), new TableCell ( filename_button_table, false ) )}
};

            TableLayout file_info_table = new TableLayout
  {
    Padding = new Padding(0,0,0,0),
    Spacing = spacing,
    Rows =
    {
      new TableRow(new TableCell ( m_found_edit, true )),
      new TableRow(new TableCell ( m_checkReadNestedBlocks, true ))
    }
  };

      TableLayout type_table = new TableLayout
                         {
                           Padding = new Padding(0,0,0,0),
                           Spacing = spacing,
                           Rows =
                           {
                             new TableRow(m_embedded_static_radio),
                             new TableRow(m_embedded_linked_radio),
                             new TableRow(m_linked_radio)
                           }
                         };

      // The last, empty row scales in height so the controls stay packed at the top.
      TableLayout layout = new TableLayout
                           {
                             Padding = new Padding(1,1,1,1),
                             Spacing = spacing,
                             Rows = {
                                      new TableRow { ScaleHeight = false, Cells = { type_table } },
                                      new TableRow { ScaleHeight = false, Cells = { m_file_table} },
                                      new TableRow { ScaleHeight = false, Cells = { file_info_table } },
                                      new TableRow { ScaleHeight = true, Cells = { null } }
                                    }
                            };

                            Content = layout;


    }

    /// <summary>
    /// Guarded by the flag so handlers are never subscribed twice.
    /// </summary>
    void RegisterEvents()
    {
      if (m_events_enabled)
        return;

      m_linked_radio.CheckedChanged += OnTypeButtonClicked;
      m_embedded_static_radio.CheckedChanged += OnTypeButtonClicked;
      m_embedded_linked_radio.CheckedChanged += OnTypeButtonClicked;

      m_filename_combo.SelectedKeyChanged += OnFilenameDropDown;
      m_filename_combo.TextChanged += OnFileTextChanged;
      m_filename_edit_btn.Click += OnFileEditClick;

      m_filename_btn.Click += OnFileButtonClicked;
      m_checkReadNestedBlocks.CheckedChanged += OnReadNestedBlocks;
      m_events_enabled = true;
    }
    
    void UnregisterEvents()
    {
      if (!m_events_enabled)
        return;

      m_linked_radio.CheckedChanged -= OnTypeButtonClicked;
      m_embedded_static_radio.CheckedChanged -= OnTypeButtonClicked;
      m_embedded_linked_radio.CheckedChanged -= OnTypeButtonClicked;
      m_filename_combo.SelectedKeyChanged -= OnFilenameDropDown;
      m_filename_combo.TextChanged -= OnFileTextChanged;
      m_filename_edit_btn.Click -= OnFileEditClick;
      m_filename_btn.Click -= OnFileButtonClicked;
      m_checkReadNestedBlocks.CheckedChanged -= OnReadNestedBlocks;
      m_events_enabled = false;
    }


    
    public override  void DisplayData()
    {
      if (AcceptableNodes == false)
      {
        Enabled = false;
        return;
      }

      // Detached so the programmatic updates below do not write values back to the nodes.
      UnregisterEvents();

      Enabled = true;

      // filename
      List<string> filenames = GetPameter("block-def-filename").ToList().ConvertAll(x => x.ToString((IFormatProvider)null) );
      // A filename is shown only when all nodes agree; e.g. "a.3dm" and "b.3dm" give two distinct
      // values and the selection is cleared.
      if ( 1 == filenames.Distinct().Count() )
      {
        string filename = filenames[0];
        if (filename != null)
        {
          // The filename is added first so the key being selected exists among the combo items.
          if (!IsFilenameInDropDown(filename))
              m_filename_combo.Items.Add( filename );

          m_filename_combo.SelectedKey = filename;
        }
        else
        {
          m_filename_combo.SelectedKey = "";
        }
      }
      else
      {
        m_filename_combo.SelectedKey = "";
      }
  
      // Refreshes the "Found at" label from the combo text just set.
      UpdateFileInfo();

      
      // button type
      m_linked_radio.Enabled = true;
      m_embedded_static_radio.Enabled = true;
      m_embedded_linked_radio.Enabled = true;
      
      List<uint> types = GetPameter("block-def-type").ToList().ConvertAll(x => x.ToUInt32());
      // Maps a uniform type to a radio: 1 Embedded, 2 Linked, 3 Embedded and Linked; 0 and mixed
      // values leave all unchecked, and other values disable all three.
      if (1 == types.Distinct().Count())
      {
        uint bitmap_type = types[0];
        if (bitmap_type == 0)
        {
          m_linked_radio.Checked = false;
          m_embedded_static_radio.Checked = false;
          m_embedded_linked_radio.Checked = false;
          
        }
        else if (bitmap_type == 1)
        {
          m_linked_radio.Checked = false;
          m_embedded_static_radio.Checked = true;
          m_embedded_linked_radio.Checked = false;
        }
        else if (bitmap_type == 2)
        {
          m_linked_radio.Checked = true;
          m_embedded_static_radio.Checked = false;
          m_embedded_linked_radio.Checked = false;
        }
        else if (bitmap_type == 3)
        {
          m_linked_radio.Checked = false;
          m_embedded_static_radio.Checked = false;
          m_embedded_linked_radio.Checked = true;
        }
        else
        {
          m_linked_radio.Enabled = false;
          m_embedded_static_radio.Enabled= false;
          m_embedded_linked_radio.Enabled = false;
        }
      }
      else
      {
        m_linked_radio.Checked = false;
        m_embedded_static_radio.Checked = false;
        m_embedded_linked_radio.Checked = false;
      }

      // Cleared first so that mixed values, e.g. true and false, leave the box unchecked.
      m_checkReadNestedBlocks.Checked = false;
      List<bool> read_nested_blocks = GetPameter("block-def-read-nested-blocks").ToList().ConvertAll(x => x.ToBoolean());
      if (1 == read_nested_blocks.Distinct().Count())
      {
        bool bRead = read_nested_blocks[0];
        m_checkReadNestedBlocks.Checked = bRead;
      }
      
      
      // Runs after the radios are set because it reads the Embedded radio's state.
      EnableDisableControls();
      RegisterEvents();
    }

    /// <summary>
    /// File controls are hidden only while Embedded is checked, so they stay visible for mixed or
    /// zero types, where no radio is checked.
    /// </summary>
    public override void EnableDisableControls()
    {
      bool visibility = !(m_embedded_static_radio.Checked);

      m_file_table.Visible = visibility;
      m_found_edit.Visible = visibility;
      m_checkReadNestedBlocks.Visible = visibility;

      // disable edit button if there's no file
      bool has_filename = !string.IsNullOrEmpty(m_filename_combo.SelectedKey);
      // Editing needs a selected file, so an empty selection disables the button and shows the
      // gray pencil.
      m_filename_edit_btn.Enabled = has_filename;
      
      int image_size = HostUtils.RunningOnOSX? m_buttonImageSizeMac: m_buttonImageSizeWindows;
      m_filename_edit_btn.Image = (has_filename) ? Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_pencilSvg, new Size(image_size, image_size)) : Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_pencilGraySvg, new Size(image_size, image_size));

      base.EnableDisableControls();
    }

    /// <summary>
    /// Looks up the combo's current text with FileSettings.FindFile and appends the found path to
    /// the label; if nothing is found, only the caption is shown.
    /// </summary>
    void UpdateFileInfo()
    {
      string err_filename = FileSettings.FindFile(m_filename_combo.Text);
      if (!string.IsNullOrEmpty(err_filename))
      {
        m_found_edit.Text = Localization.LocalizeString("Found at: ", 2833) + err_filename;
      }
      else
      {
        m_found_edit.Text = Localization.LocalizeString("Found at:", 2834);
      }
    }

    /// <summary>
    /// Rejects blank names and names already used by an instance definition, showing an error box
    /// for each. It also returns false without a message when the nodes' document cannot be found.
    /// </summary>
    bool VerifyBlockName(string new_name)
    {
      if( string.IsNullOrWhiteSpace(new_name) )
      {
        MessageBox.Show(this, Localization.LocalizeString("Block name can't be blank", 2835), Localization.LocalizeString("Rename Block Error", 2836), MessageBoxButtons.OK, MessageBoxType.Error);
        return false;
      }
      
      RhinoDoc doc = RhinoDoc.FromRuntimeSerialNumber(NodeAccess.DocumentId);
      if (null == doc)
        return false;

      if (doc.InstanceDefinitions.Find(new_name) != null)
      {
        MessageBox.Show(this, Localization.LocalizeString("A block with the name you specified already exists. Specify a different name.", 2837), Localization.LocalizeString("Rename Block Error", 2838), MessageBoxButtons.OK, MessageBoxType.Error);
        return false;
      }

      return true;
    }
    
    /// <summary>
    /// Linear, case-sensitive search of item keys.
    /// </summary>
    bool IsFilenameInDropDown(string s)
    {
      foreach(var ItemListItem in m_filename_combo.Items)
      {
        if (ItemListItem.Key == s )
          return true;
      }

      return false;
    }

    /// <summary>
    /// On macOS the linked file is opened in this application and made active when Open reports it
    /// open. Elsewhere a new process starts from the first command-line argument (the running
    /// program) with the file as its argument.
    /// </summary>
    void OnFileEditClick(object sender, EventArgs e)
    {
      string file = m_filename_combo.SelectedKey;

      try
      {
        if(System.IO.File.Exists(file))
        {
          if(HostUtils.RunningOnOSX) // edit in Rhino
          {
            bool wasOpen;
            RhinoDoc doc = RhinoDoc.Open(file, out wasOpen);
            if(wasOpen && null != doc)
              RhinoDoc.ActiveDoc = doc;
            return;
          }

          var args = Environment.GetCommandLineArgs();
          if (args.Length < 1)
            return;
          // Strips any surrounding quotes and wraps the path in a single pair, so a path with
          // spaces stays one argument.
          var argsstr = "\"" + file.Trim(new char[]{'"'})+"\"";

          // start Rhino with command line argument of linked file
          var processInfo = new ProcessStartInfo()
          {
            FileName = args[0],
           UseShellExecute = true,
            Arguments = argsstr,
            Verb = "open",
            WorkingDirectory = Path.GetDirectoryName(file) ?? Directory.GetCurrentDirectory()
          };

          // A missing process handle, or a process that has already exited, is reported as a
          // failed edit.
          var p = Process.Start(processInfo);
          if (p == null || ( p.HasExited))
          {
            MessageBox.Show(string.Format(Localization.LocalizeString("Failed to edit file {0}", 2840), file), MessageBoxType.Warning);
          }
        }
        else
        {
          MessageBox.Show(string.Format(Localization.LocalizeString("Cannot find file {0}", 2839), file), MessageBoxType.Warning);
        }
      }
      catch
      {
        // Any exception while opening or starting is reported the same way as a failed start.
        MessageBox.Show(string.Format(Localization.LocalizeString("Failed to edit file {0}", 2840), file), MessageBoxType.Warning);
      }
    }

    // filename ////////////////////////////

    void OnFilenameDropDown(object sender, EventArgs e)
    {
      string filename = m_filename_combo.SelectedKey;

      UpdateFileInfo();
      
      SetParameterAndCheckForNull("block-def-filename", filename);
    }
    /// <summary>
    /// Runs on every text edit, so each keystroke writes the partial filename to the nodes.
    /// </summary>
    void OnFileTextChanged(object sender, EventArgs e)
    {
      string filename = m_filename_combo.Text;
      UpdateFileInfo();

      SetParameterAndCheckForNull("block-def-filename", filename);
    }

    void OnReadNestedBlocks(object sender, EventArgs e)
    {
      // CheckedChanged event handler
      SetParameterAndCommit("block-def-read-nested-blocks", m_checkReadNestedBlocks.Checked.Value);
    }

    /// <summary>
    /// Nothing is written when the dialog is cancelled or returns the current file.
    /// </summary>
    void OnFileButtonClicked(object sender, EventArgs e)
    {
      string file_name = "";
      if (!OpenArchiveFileDlg(ref file_name)) return;

      SetParameterAndCheckForNull("block-def-filename", file_name);
    }

    /// <summary>
    /// Opens the dialog at the current selection and fails on a blank result or the same path
    /// compared case-insensitively, e.g. picking "C:\X.3dm" when "c:\x.3dm" is selected.
    /// </summary>
    bool OpenArchiveFileDlg(ref string file_name)
    {
      // pop up open file dialog
      string filename = m_filename_combo.SelectedKey;

      string path = RhinoGet.GetFileName(GetFileNameMode.Attach, filename, Localization.LocalizeString("Select Source Archive", 2841), this);
      if(string.IsNullOrWhiteSpace(path) || 0 == string.Compare(path, filename, StringComparison.InvariantCultureIgnoreCase))
        return false;

      file_name = path;

      return true;
    }

    /// <summary>
    /// Choosing a linked type with no file selected first asks for one. If that is cancelled, the
    /// handlers are reattached and the controls are redisplayed from node data, which undoes the
    /// radio change.
    /// </summary>
    void OnTypeButtonClicked(object sender, EventArgs e)
    {
      if (sender == null)
        return;

      string filename = "";
      // check if a file is selected
      if (m_embedded_static_radio != sender)
      {
        if (String.IsNullOrEmpty(m_filename_combo.SelectedKey))
        {
          if (!OpenArchiveFileDlg(ref filename)) // if OpenFileDlg fails, return
          {
            RegisterEvents();
            DisplayData();
            EnableDisableControls();
            return;
          }
        }
      }

      // Inside a modal dialog the selected nodes are edited directly; otherwise BeginChange
      // supplies the nodes, and EndChange must close that change.
      ObjectManagerNode[] nodes = IsHostedInModalDialog ? NodeAccess.SelectedNodes : BeginChange();
      if (nodes == null || nodes.Count() <= 0)
          return;
      
      Variant type = new Variant(0);

      UnregisterEvents();

      if (m_linked_radio == sender)
      {
        m_embedded_linked_radio.Checked = false;
        m_embedded_static_radio.Checked = false;
        type = new Variant(2);
      }
      else if (m_embedded_static_radio == sender)
      {
        m_embedded_linked_radio.Checked = false;
        m_linked_radio.Checked = false;
        type = new Variant(1);
      }
      else if ( m_embedded_linked_radio == sender )
      {
        m_embedded_static_radio.Checked = false;
        m_linked_radio.Checked = false;
        type = new Variant(3);
      }
      else
        return;

      // A filename is written only when one was picked during this click; otherwise each node
      // keeps its current file.
      bool filename_specified = !String.IsNullOrEmpty(filename);
      foreach (var node in nodes)
      {
        if (filename_specified)
          node.SetParameter("block-def-filename", filename);

        // Every node receives the same type code: 2 for Linked, 1 for Embedded, 3 for Embedded and
        // Linked.
        node.SetParameter("block-def-type", type);
      }

      // EndChange pairs with the BeginChange above and is skipped when hosted in a modal dialog.
      if (!IsHostedInModalDialog)
        EndChange(nodes);
      RegisterEvents();
    }

    RadioButton m_embedded_static_radio;
    RadioButton m_embedded_linked_radio;
    RadioButton m_linked_radio;

    ComboBox m_filename_combo;
    ImageButton m_filename_btn;
    ImageButton m_filename_edit_btn;
    TableLayout m_file_table;
    Label m_filename_lb;
    Label m_found_edit;
    CheckBox m_checkReadNestedBlocks;


    /// <summary>
    /// Tracks whether handlers are currently subscribed; RegisterEvents and UnregisterEvents check
    /// it to stay balanced.
    /// </summary>
    bool m_events_enabled = false;

    int m_buttonImageSizeWindows = 18;
    int m_buttonImageSizeMac = 24;

  }
}
