/*
 * Wraps a caller-supplied Eto panel as a collapsible options section whose caption is fixed at
 * construction. It listens to the view model's PropertyChanged. Whenever the
 * "EnableDisableControls" notification arrives, it asks
 * DisplayAttributesOptionsPage.ModifiedValues whether the panel holds changed values and publishes
 * the answer through Modified. Modified raises its own PropertyChanged only when the flag actually
 * flips.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Runtime;
using Rhino.UI.Controls;
using System;
using System.ComponentModel;

namespace Rhino.UI.Internal.OptionsPages
{
    class GenericSection : EtoCollapsibleSection, INotifyPropertyChanged
    {
      LocalizeStringPair m_caption;

      DisplayAttributesOptionsViewModel m_view_model;

      public event PropertyChangedEventHandler PropertyChanged;

      bool m_modified = false;
      public bool Modified 
      {
        get
        {
          return m_modified;
        }
        set
        {
          if (value != m_modified)
          {
            m_modified = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Modified"));
          }
        }
      }
    
      public override LocalizeStringPair Caption { get { return m_caption; } }

      /// <summary>
      /// Reports 0 while Content is null, so the height can be read even when no panel was
      /// supplied.
      /// </summary>
      public override int SectionHeight { get { if (Content == null) return 0; return Content.Height; } }

      public override bool Hidden { get { return false; } }


      public GenericSection(OptionsPageHost host, DisplayAttributesOptionsViewModel vm, LocalizeStringPair caption, Eto.Forms.Panel control)
      {
        m_view_model = vm;
        m_caption = caption;
        Content = control;
        vm.PropertyChanged += ViewModelChanged;
        // Runs once at construction so Modified matches the panel before any view-model
        // notification arrives.
        EnableDisableControls();
      }

      void ViewModelChanged(object sender, PropertyChangedEventArgs e)
      {
        if (e.PropertyName.Equals("EnableDisableControls"))
          EnableDisableControls();
      }

      private void EnableDisableControls()
      {
        Modified = DisplayAttributesOptionsPage.ModifiedValues(Content);
      }



    }
}
