/*
 * Base for every RUI element: a Guid id, localized text, supported platforms, import provenance
 * and free-form user attributes. CloneSimpleObject copies these shared fields into a new instance
 * when a subclass clones itself.
 */
using System;
using System.Collections.Generic;

namespace Rhino.UI.Internal.RuiIo
{
  internal abstract class RuiObject : IRuiObject, IRuiSimpleObject
  {
    public static class ObjectKey
    {
      public const string Id = "guid";
      public const string Text = "text";
      public const string ImportedFromFileId = "ImportedFromFileGuid";
      public const string ImportedFromItemId = "ImportedFromItemGuid";
      public const string SourceFileId = "source_file_guid";
      public const string SupportedPlatforms = "platforms";
    }

    public Guid Id { get; set; }

    public override string ToString() => Text?.Text ?? string.Empty;

    /// <summary>
    /// Copies import ids, text strings, platforms and user attributes. Id is not copied, so the
    /// caller sets it when constructing the destination. Attributes are merged by key, so existing
    /// destination keys are overwritten.
    /// </summary>
    protected void CloneSimpleObject(RuiObject destination)
    {
      destination.ImportedFromFileId = ImportedFromFileId;
      destination.ImportedFromItemId = ImportedFromItemId;
      destination.Text.CopyFrom(Text);
      destination.SupportedPlatforms = SupportedPlatforms;
      foreach (var userAttribute in UserAttributes)
        destination.UserAttributes[userAttribute.Key] = userAttribute.Value;
    }

    /// <summary>
    /// New objects apply to both platforms unless the parsed data sets otherwise.
    /// </summary>
    public RuiSupportedPlatform SupportedPlatforms { get; set; } = RuiSupportedPlatform.Both;
    public Dictionary<string, object> UserAttributes { get; } = new Dictionary<string, object>();
    public Guid ImportedFromFileId { get; set; } = Guid.Empty;
    public Guid ImportedFromItemId { get; set; } = Guid.Empty;
    public RuiText Text { get; } = new RuiText();
  }
}
