/*
 * Keeps a Rhino TextEntity and an editable rich-text Document in step. The constructor turns the
 * entity's text runs into a new Document. Each later change to that Document is mapped back into
 * runs and written into the entity, and listeners are then told that DocText has changed. The XML
 * helpers at the bottom flatten an element tree into a sequence of elements paired with begin and
 * end run types.
 */
using Rhino;
using Rhino.Collections;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.UI.Annotations;
namespace Rhino.UI.AnnotationsUI;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Eto.ExtendedRichTextArea;
using Eto.ExtendedRichTextArea.Model;
using Eto.Drawing;

internal class AnnotationTestDialogViewModel : ViewModel
{
  Rhino.Geometry.TextEntity textEntity;
  Document document;
  internal string DocText => textEntity.PlainText;
  public AnnotationTestDialogViewModel(TextEntity textEntity)
  {
    this.textEntity = textEntity;
    UpdateDocument();
  }

  public Document Document
  {
    get => document ?? (document = V9Functions.CreateErtaDocument());
    set
    {
      // Handlers are moved only when a different document arrives. The old document is unhooked
      // first, so later edits to it can no longer write into textEntity.
      if (document != value)
      {
        if (document != null) document.Changed -= OnDocumentChanged;
        document = value;
        if (document != null) document.Changed += OnDocumentChanged;
        RaisePropertyChanged();
      }
    }
  }
  internal void UpdateDocument()
  {
    var d = TextRunsToFromDocumentMapping.MapTextRunsToDocument(textEntity.GetTextRuns().ToList());
    // Assigning through the property, not the field, attaches the Changed handler and raises
    // PropertyChanged.
    Document = d;
  }

  internal void UpdateTextEntity()
  {
    var scale = textEntity.TextHeight;
    var textRuns = TextRunsToFromDocumentMapping.MapDocumentToTextRuns(this.document, 1.0);
    textEntity.SetTextRuns(textRuns);
  }
  ParagraphElement rhTextRun2eto(TextRun tr)
  {
    return new ParagraphElement()
    {
      new TextElement { Text = tr.Text },

    };
  }
  void Rnd()
  {
    var d = System.Xml.Linq.XDocument.Parse(@"<root>
            <ParagraphElement/>
            <List>
              <ListItem>
                <ParagraphElement>aoeu</ParagraphElement>
              </ListItem>
            </List>
          </root>");

  }
  public static TextRunType ETypeToRunType(string et)
  {
    switch (et)
    {
      case "rootBegin": return TextRunType.Paragraph;
      case "rootEnd": return TextRunType.Paragraph;
      // This case is tested before the List cases. For example, "ParagraphElementBegin" maps to
      // Text, while "rootBegin" and any unknown name map to Paragraph.
      case var s when s.StartsWith("Para"): return TextRunType.Text;
      case "ListBegin": return TextRunType.ListBegin;
      case "ListEnd": return TextRunType.ListEnd;
      case "ListItemBegin": return TextRunType.ListItemBegin;
      case "ListItemEnd": return TextRunType.ListItemEnd;
      default: return TextRunType.Paragraph;
    }
  }


  /// <summary>
  /// This walks the tree depth first. An element yields a Begin entry and then its descendants, and
  /// yields an End entry only if it had children. So
  /// &lt;List&gt;&lt;ListItem&gt;&lt;ParagraphElement/&gt;&lt;/ListItem&gt;&lt;/List&gt; gives
  /// ListBegin, ListItemBegin, Text, ListItemEnd, ListEnd.
  /// </summary>
  static IEnumerable<(XElement EElement, TextRunType RunType)> EnumerateXElementsRecursively(XElement root)
  {
    yield return (root, ETypeToRunType(root.Name.ToString() + "Begin"));
    bool hasChildren = false;
    foreach (var xe in root.Elements().SelectMany(node => EnumerateXElementsRecursively(node)).TakeWhile(t => t.EElement != null))
    {
      hasChildren = true;
      yield return xe;
    }
    if (hasChildren)
    {
      yield return (root, ETypeToRunType(root.Name.ToString() + "End"));
    }
  }
  void OnDocumentChanged(object sender, EventArgs e)
  {
    // The entity is updated before the notification, so readers of DocText see the new plain text.
    UpdateTextEntity();
    RaisePropertyChanged(nameof(DocText));
  }
}
