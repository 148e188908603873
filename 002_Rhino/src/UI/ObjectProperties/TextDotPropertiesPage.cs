using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.UI.Controls;
using Rhino.UI.ViewModels;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
#if ETO_FORMS
using Eto.Forms;
#elif RHINO_FORMS
using System.Windows.Forms;
#endif

namespace Rhino.UI.ObjectProperties
{
  class TextDotPropertiesPage : ObjectPropertiesPage
  {
    private readonly System.Reflection.Assembly m_asm = typeof(TextDotPropertiesPage).Assembly;

    public override string EnglishPageTitle => "Dot";

    public override string LocalPageTitle => Localization.LocalizeString("Dot", m_asm, 251);

    public override string PageIconEmbeddedResourceString => Rhino.Resources.Assets.Rhino.RuntimeResourceId(Rhino.Resources.ResourceIds.PropDotSvg);

    public override Icon PageIcon(Size sizeInPixels) => Rhino.Resources.Assets.Rhino.SystemDrawing.Icons.TryGet(PageIconEmbeddedResourceString, sizeInPixels);

    public override ObjectType SupportedTypes => ObjectType.TextDot;

    public override PropertyPageType PageType => PropertyPageType.Object;

    private TextDotPanel m_panel;
    private bool m_ignore_property_changed;

    public override object PageControl
    {
      get
      {
        if (m_panel != null)
          return m_panel;

        m_panel = new TextDotPanel(false);

        var vm = new TextDotViewModel(null);
        vm.PropertyChanged += ViewModelPropertyChanged;

        m_panel.DataContext = vm;

        return m_panel;
      }
    }

    public override void UpdatePage(ObjectPropertiesPageEventArgs args)
    {
      var objects = GetSelectedObjects<TextDotObject>();

      if (PageControl is TextDotPanel panel && panel.DataContext is TextDotViewModel vm)
      {
        m_ignore_property_changed = true;
        vm.UpdateSelection(objects);
        m_ignore_property_changed = false;
      }
    }

    private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (m_ignore_property_changed)
        return;

      if (!(sender is TextDotViewModel vm) || vm.TextDotObjects.Count < 1)
        return;

      var doc = vm.TextDotObjects[0].Document;
      if (doc == null)
        return;

      int which_field = -1;
      if (e.PropertyName == ViewModel.ExtractPropertyName(() => vm.FontFace)) which_field = 0;
      else if (e.PropertyName == ViewModel.ExtractPropertyName(() => vm.PixelHeight)) which_field = 1;
      else if (e.PropertyName == ViewModel.ExtractPropertyName(() => vm.Text)) which_field = 2;
      else if (e.PropertyName == ViewModel.ExtractPropertyName(() => vm.Text2)) which_field = 3;

      if (which_field == -1)
        return;

      var modified = false;
      foreach (var tdo in vm.TextDotObjects)
      {
        if (!(tdo.Geometry is Geometry.TextDot td))
          continue;

        switch (which_field)
        {
          case 0:
            var face = vm.FontFace;
            if (!string.IsNullOrWhiteSpace(face) && string.Compare(face, td.FontFace, StringComparison.OrdinalIgnoreCase) != 0)
            {
              td.FontFace = face;
              modified = true;
            }
            break;

          case 1:
            var height = vm.PixelHeight;
            if (height > 3 && height < 2048)
            {
              td.FontHeight = height;
              modified = true;
            }
            break;

          case 2:
            var text = vm.Text;
            if (string.CompareOrdinal(text, td.Text) != 0)
            {
              td.Text = text;
              modified = true;
            }
            break;

          case 3:
            var text2 = vm.Text2;
            if (string.CompareOrdinal(text2, td.SecondaryText) != 0)
            {
              td.SecondaryText = text2;
              modified = true;
            }
            break;
        }
      }

      if (modified)
      {
        ModifyPage(a =>
        {
          var ignore = m_ignore_property_changed;
          m_ignore_property_changed = true;
          using (new RhinoDocUndoRecord(doc, Localization.LocalizeString("Object properties Dot change", 3383)))
          {
            foreach (var tdo in vm.TextDotObjects.ToArray())
              tdo.CommitChanges();
            doc.Views.Redraw();
          }
          m_ignore_property_changed = ignore;
        });
      }
    }

    public override Rhino.Commands.Result RunScript(ObjectPropertiesPageEventArgs e)
    {
      var text_dots = e.Objects.Select(obj => new { obj, r = obj as TextDotObject }).Where(a => a.r != null).Select(a => a.obj).Cast<TextDotObject>().ToList();
      if (text_dots.Count < 1)
        return Rhino.Commands.Result.Nothing;

      var td = text_dots[0].DuplicateGeometry() as Geometry.TextDot;
      if (td == null)
        return Rhino.Commands.Result.Failure;

      var opt_height = new OptionInteger(td.FontHeight, true, 2);
      var gao = new GetOption();
      gao.SetCommandPrompt(Localization.LocalizeString("Dot option", 62));
      gao.AcceptString(false);
      gao.AcceptNothing(true);

      var idxMain = gao.AddOption(Localization.LocalizeCommandOptionName("Font", 66));
      var idxHeight = gao.AddOptionInteger(Localization.LocalizeCommandOptionName("Height", 67), ref opt_height, Localization.LocalizeString("New text height", 63));
      var idxText = gao.AddOption(Localization.LocalizeCommandOptionName("Text", 68));
      var idxText2 = gao.AddOption(Localization.LocalizeCommandOptionName("Text2", 69));

      while (true)
      {
        var res = gao.Get();

        if (res == Rhino.Input.GetResult.Nothing)
          break;

        if (res == Rhino.Input.GetResult.Cancel)
          return Rhino.Commands.Result.Cancel;

        var opt = gao.Option();
        if (opt == null)
          continue;

        if (opt.Index == idxMain)
        {
          var face = td.FontFace;
          if (RhinoGet.GetString(Localization.LocalizeString("New Text", 64), true, ref face) != Rhino.Commands.Result.Success)
            continue;

          face = face.Trim();

          foreach (var tdo in text_dots)
          {
            if (tdo.Geometry is Rhino.Geometry.TextDot tdot)
            {
              tdot.FontFace = face;
              tdo.CommitChanges();
            }
          }
        }
        else if (opt.Index == idxHeight)
        {
          var height = opt_height.CurrentValue;
          foreach (var tdo in text_dots)
          {
            if (tdo.Geometry is Rhino.Geometry.TextDot tdot)
            {
              tdot.FontHeight = height;
              tdo.CommitChanges();
            }
          }
        }
        else if (opt.Index == idxText || opt.Index == idxText2)
        {
          var is_main_text = opt.Index == idxText;
          var current_value = is_main_text ? td.Text : td.SecondaryText;

          if (RhinoGet.GetString(Localization.LocalizeString("New Text", 65), true, ref current_value) != Rhino.Commands.Result.Success)
            continue;

          current_value = current_value.Trim();

          foreach (var tdo in text_dots)
          {
            if (tdo.Geometry is Rhino.Geometry.TextDot tdot)
            {
              if (is_main_text)
                tdot.Text = current_value;
              else
                tdot.SecondaryText = current_value;

              tdo.CommitChanges();
            }
          }
        }
      }

      return Rhino.Commands.Result.Success;
    }
  }
}
