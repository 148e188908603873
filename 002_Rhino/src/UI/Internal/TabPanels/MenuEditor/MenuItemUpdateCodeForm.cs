/*
 * Shows a modal dialog with sample C++ or C# plug-in source that registers an update callback for
 * one menu item, plus a button that copies the code to the clipboard. Show builds the form and
 * returns the dialog's result; the constructor stacks a header, a text area and the copy button.
 * The text comes from GenerateCppText or GenerateCSharpText. Both turn the parent menu and item
 * text into identifiers with ConvertToVariableName and embed the item's file, menu and item ids;
 * the C++ version writes them as struct initializers via GuidToCppStructString. The text area is
 * kept in CodeControl so the copy button reads whatever the user has edited.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.Resources;
using Rhino.UI.Controls;
using Rhino.UI.Internal.TabPanels.Controls;
using System;
using System.Reflection;
using System.Text;

namespace Rhino.UI.Internal.TabPanels.MenuEditor
{
    internal class MenuItemUpdateCodeForm : TabPanelModalDialogPanel
    {
        public static Result Show(Control owner, EditMenuItem editMenuItem, bool isCpp)
        {
            var content = new MenuItemUpdateCodeForm(editMenuItem, isCpp);

            var assembly = typeof(MenuItemUpdateCodeForm).Assembly;
            // The title depends on the language, and the dialog offers only Close and Help, so
            // nothing is accepted or applied when it closes.
            using (var dialog = new TabPanelModalDialog(isCpp ?
                    Localization.LocalizeString("C++ Plug-in Code", assembly, "Rui_CppCode_Title") :
                    Localization.LocalizeString("C# Menu item update code", assembly, "Rui_CSharpCode_Title"),
                true, new Size(400, 400), content)
            {
                Buttons = Forms.CommandDialog.ShowButtons.CloseHelp,
                HelpURL = "ToolbarsAndMenus/Workspace_Editor.htm"
            })
            {
                return dialog.ShowModal(TabPanelModalDialog.CalculateOwner(owner));
            }
        }

        protected MenuItemUpdateCodeForm(EditMenuItem editMenuItem, bool isCpp)
        {
            // IsCpp must be set before the rows are built, because the header icon, label and
            // generated code all branch on it.
            IsCpp = isCpp;
            var table = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog);

            table.Rows.Add(CreateHeader());

            // Only the code row scales with the dialog height.
            table.Rows.Add(new TableRow(new TableCell(CreateCodeControl(editMenuItem), true)) { ScaleHeight = true });

            table.Rows.Add(new TableRow(new TableCell(CreateCopyButton(), true)));

            Content = table;
        }

        bool IsCpp { get; }

        TableLayout CreateHeader()
        {
            var icon = new ImageView
            {
                Image = Assets.Rhino.Eto.Icons.TryGet(IsCpp ? ResourceIds.CPlusPlusPng : ResourceIds.CSharpPng, new Size(32, 32))
            };

            var label = new StaticAlignedLabel
            {
                Text = IsCpp ?
                    Localization.LocalizeString("C++ Menu item update code", this) :
                    Localization.LocalizeString("C# Menu item update code", this)
            };

            var table = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog);

            // The trailing null cell takes the remaining width, keeping the icon and label at the
            // left.
            table.Rows.Add(new TableRow(new TableCell[]
            {
                icon, label, null
            }));
            return table;
        }

        TextArea CreateCodeControl(EditMenuItem editMenuItem)
        {
            // Creates the text area once and caches it in CodeControl; later calls return the
            // cached control without regenerating the text. The copy button's handler depends on
            // this property, which the constructor sets before adding the button.
            return CodeControl ?? (CodeControl = new TextArea
            {
                AcceptsReturn = true,
                AcceptsTab = true,
                Text = IsCpp ? GenerateCppText(editMenuItem) : GenerateCSharpText(editMenuItem)
            });
        }

        TextArea CodeControl { get; set; }

        string GenerateCppText(EditMenuItem editMenuItem)
        {
            // Identifiers come from the parent menu text and the item text. For example, a menu
            // "File" with item "&Save As" gives m_idRuiMenuFile and m_idRuiItemFile_Save_As.
            var idRuiMenu = "m_idRuiMenu" + ConvertToVariableName(editMenuItem?.Parent?.Text);
            var idRuiMenuItem = "m_idRuiItem" + ConvertToVariableName(editMenuItem?.Parent?.Text) + "_" + ConvertToVariableName(editMenuItem?.Text);

            var str = new StringBuilder();
            str.AppendLine("class CExampleRuiOnUpdateMenuItems : public CRuiOnUpdateMenuItems");
            str.AppendLine("{");
            str.AppendLine("public:");
            str.AppendLine("  CExampleRuiOnUpdateMenuItems()");
            str.AppendLine("  {");
            str.AppendLine("    //Register OnUpdateMenuItem callback for items you want to update");
            // The generated constructor registers the file, menu and item ids, using the same
            // identifier names that are declared as UUID members further down.
            str.AppendLine("    RegisterMenuItem(m_idRuiFile, " + idRuiMenu + ", " + idRuiMenuItem + ");");
            str.AppendLine("  }");
            str.AppendLine("");
            str.AppendLine("  void OnUpdateMenuItem(CRuiUpdateUi& cmdui)");
            str.AppendLine("  {");
            str.AppendLine("    // Enable menu item");
            str.AppendLine("    if (" + idRuiMenuItem + " == cmdui.MenuItemUUID())");
            str.AppendLine("      cmdui.Enable(true);");
            str.AppendLine("  }");
            str.AppendLine("  // Add these members to your derived class");
            // Each id appears twice: as a comment in standard string form and as a struct
            // initializer.
            str.AppendLine($"  // {editMenuItem.Creation.IdFile}");
            str.AppendLine("  const UUID m_idRuiFile = " + GuidToCppStructString(editMenuItem.Creation.IdFile) + ";");
            str.AppendLine($"  // {editMenuItem.Creation.IdMenu}");
            str.AppendLine("  const UUID " + idRuiMenu + " = " + GuidToCppStructString(editMenuItem.Creation.IdMenu) + ";");
            str.AppendLine($"  // {editMenuItem.Creation.IdMenuItem}");
            str.AppendLine("  const UUID " + idRuiMenuItem + " = " + GuidToCppStructString(editMenuItem.Creation.IdMenuItem) + ";");
            str.AppendLine("};");
            str.AppendLine("");
            str.AppendLine("class CExamplePlugIn : CRhinoUtilityPlugIn");
            str.AppendLine("{");
            str.AppendLine("  ");
            str.AppendLine("  // Add this member to your derived plug-in class");
            str.AppendLine("  CExampleRuiOnUpdateMenuItems m_MyUpdateMenuItems;");
            str.AppendLine("  ");
            str.AppendLine("};");
            return str.ToString();
        }

        /// <summary>
        /// Keeps ASCII letters and digits, drops '.', '&amp;', backspace and tab, and turns every
        /// other character, including spaces and non-ASCII letters, into '_'. For example,
        /// "Open..." gives "Open" and "Print Setup" gives "Print_Setup". Empty input yields an
        /// empty string.
        /// </summary>
        string ConvertToVariableName(string sSource)
        {
            string sDest = string.Empty;
            for (int i = 0; i < sSource.Length; i++)
            {
                char c = sSource[i];
                if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9'))
                {
                    sDest += c;
                }
                else if (c == '.' || c == '&' || c == '\b' || c == '\t')
                {
                    // skip character
                }
                else
                {
                    sDest += "_";
                }
            }
            return sDest;
        }

        /// <summary>
        /// Tranform guid into a Cpp satement that initializes a GUID strcut
        /// </summary>
        public static string GuidToCppStructString(Guid guid)
        {
            byte[] b = guid.ToByteArray();
            if (b.Length < 16)
            {
                return string.Empty;
            }

            // Guid.ToByteArray stores the first three fields little-endian, and BitConverter reads
            // them back in machine order, so on a little-endian machine they print as in the
            // standard string form. The last eight bytes keep their order. For example,
            // 00000001-0002-0003-0405-060708090a0b becomes { 0x00000001, 0x0002, 0x0003, { 0x04,
            // 0x05, 0x06, 0x07, 0x08, 0x09, 0x0a, 0x0b } }.
            string rc = string.Format("0x{0:x08}, 0x{1:x04}, 0x{2:x04}, ", BitConverter.ToInt32(b, 0), BitConverter.ToInt16(b, 4), BitConverter.ToInt16(b, 6));
            string m = string.Format("0x{0:x02}, 0x{1:x02}, 0x{2:x02}, 0x{3:x02}, 0x{4:x02}, 0x{5:x02}, 0x{6:x02}, 0x{7:x02}", b[8], b[9], b[10], b[11], b[12], b[13], b[14], b[15]);

            return "{ " + rc + "{ " + m + " } }";
        }

        string GenerateCSharpText(EditMenuItem editMenuItem)
        {
            // Uses the same naming as the C++ text, with a leading underscore instead of the m_
            // prefix. The ids are emitted in standard string form for System.Guid constructors.
            var idRuiMenu = "_idRuiMenu" + ConvertToVariableName(editMenuItem?.Parent?.Text);
            var idRuiMenuItem = "_idRuiItem" + ConvertToVariableName(editMenuItem?.Parent?.Text) + "_" + ConvertToVariableName(editMenuItem?.Text);

            var str = new StringBuilder();
            str.AppendLine("public class MyPlugIn : Rhino.PlugIns.PlugIn");
            str.AppendLine("{");
            str.AppendLine("  // Override your plug-ins OnLoad method and add this cal");
            str.AppendLine("  protected override Rhino.PlugIns.LoadReturnCode OnLoad(ref string errorMessage)");
            str.AppendLine("  {");
            // The registration passes OnUpdateRuiMenuItem, the method emitted further below, as
            // the callback.
            str.AppendLine("    Rhino.UI.RuiUpdateUi.RegisterMenuItem(_idRuiFile, " + idRuiMenu + ", " + idRuiMenuItem + ", OnUpdateRuiMenuItem);");
            str.AppendLine("    // Your code....");
            str.AppendLine("    return Rhino.PlugIns.LoadReturnCode.Success;");
            str.AppendLine("  }");
            str.AppendLine("");
            str.AppendLine("  // Add these members to your derived class");
            str.AppendLine("");
            str.AppendLine($"  System.Guid _idRuiFile = new System.Guid(\"{editMenuItem.Creation.IdFile}\");");
            str.AppendLine($"  System.Guid {idRuiMenu} = new System.Guid(\"{editMenuItem.Creation.IdMenu}\");");
            str.AppendLine($"  System.Guid {idRuiMenuItem} = new System.Guid(\"{editMenuItem.Creation.IdMenuItem}\");");
            str.AppendLine("");
            str.AppendLine("  // Add this method to your derived class");
            str.AppendLine("  void OnUpdateRuiMenuItem(object sender, Rhino.UI.RuiUpdateUi cmdui)");
            str.AppendLine("  {");
            str.AppendLine("    // Enable menu item");
            str.AppendLine("    if (cmdui.MenuItemId == " + idRuiMenuItem + ")");
            str.AppendLine("      cmdui.Checked = true;");
            str.AppendLine("  }");
            str.AppendLine("}");
            return str.ToString();
        }

        Button CreateCopyButton()
        {
            var copyButton = new Button
            {
                Text = Localization.LocalizeString("Copy Code Window To Clipboard", this),
                ToolTip = Localization.LocalizeString("Copy the contents of the code window to the Windows Clipboard", this),
                ImagePosition = ButtonImagePosition.Left,
                Image = Assets.Rhino.Eto.Icons.TryGet(ResourceIds.StandardCopyCtrlCSvg, new Size(32, 32))
            };

            copyButton.Click += (s, e) =>
            {
                // Reads CodeControl at click time, so edits typed into the text area are copied.
                // An empty area leaves the clipboard untouched.
                if (!string.IsNullOrEmpty(CodeControl.Text))
                    Clipboard.Instance.Text = CodeControl.Text;
            };

            return copyButton;
        }
    }
}
