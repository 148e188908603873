/*
 * Models one row of user text as a key, a value and an optional formula, with flags for block
 * attributes, references and document text, plus 16x16 icons chosen from those fields.
 * UserTextInternal keeps one static list of items that serves as a shared clipboard.
 * UserStringItemComparer treats two items as equal when their Key and Value match ordinally, so
 * duplicate rows can be removed from sets or LINQ results.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Rhino.DocObjects;
using Rhino.Runtime;
using Rhino.Runtime.InteropWrappers;

namespace Rhino.UI.ObjectProperties
{
  /// <summary>
  /// Holds string values that can be attached to Rhino runtime objects.
  /// </summary>
  public class UserStringItem
  {
    public UserStringItem()
    {}

    /// <summary>
    /// Each instance loads all five icons when it is constructed, whether or not they are ever
    /// shown.
    /// </summary>
    readonly Eto.Drawing.Image m_full_image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.UsertextFull16x16SvgUsertextFull16x16Svg, new Eto.Drawing.Size(16, 16));
    readonly Eto.Drawing.Image m_half_image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.UsertextHalf16x16SvgUsertextHalf16x16Svg, new Eto.Drawing.Size(16, 16));
    readonly Eto.Drawing.Image m_fx_image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_textFunctionSvg, new Eto.Drawing.Size(16, 16));
    readonly Eto.Drawing.Image m_select_fx_objects_image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_SelectFunctionObjectsSvg, new Eto.Drawing.Size(16, 16));
    readonly Eto.Drawing.Image m_block_image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.BlockSvg, new Eto.Drawing.Size(16, 16));

    public string Key { get; set; }
    /// <summary>
    /// Value and Formula start as CommonObject.EmptyUserString instead of null, so the Contains
    /// calls in FxImage and IsFunction work on a new item as long as nobody assigns null.
    /// </summary>
    public string Value { get; set; } = CommonObject.EmptyUserString;
    public string Formula { get; set; } = CommonObject.EmptyUserString;

    public bool IsBlockAttribute { get; set; } = false;
    public bool IsReference { get; set; } = false;
    public bool DocumentText { get; set; } = false;
    public Guid Guid { get; set; } = Guid.Empty;

    public int KeyCount { get; set; } = 1;
    public bool AppliesToAll { get; set; } = true;

    public Eto.Drawing.Image FxImage
    {
      get
      {
        // A block attribute always shows the block icon, and this branch leaves
        // IsFunctionSelectable at its previous value.
        if (IsBlockAttribute)
          return m_block_image;

        // The getter also sets IsFunctionSelectable, so that flag is only current after FxImage
        // has been read. For example, "%<BlockInstanceCount(...)>%" gives the select icon with the
        // flag true, "%<Date()>%" gives the plain fx icon with the flag false, and "abc" gives
        // null.
        if (Formula.Contains("%<") && Formula.Contains(">%"))
        {
          if (ContainsGuid(Formula))
          {
            IsFunctionSelectable = true;
            return m_select_fx_objects_image;
          }

          if (Formula.ToLowerInvariant().Contains("blockinstancecount"))
          {
            IsFunctionSelectable = true;
            return m_select_fx_objects_image;
          }

          IsFunctionSelectable = false;
          return m_fx_image;
        }

        IsFunctionSelectable = false;
        return null;
      }
    }

    public bool IsFunctionSelectable { get; set; } = false;

    /// <summary>
    /// This is the same marker test FxImage uses. Both markers only have to appear somewhere in the
    /// text, in any order.
    /// </summary>
    public bool IsFunction { get { return Formula.Contains("%<") && Formula.Contains(">%"); } }

    public Eto.Drawing.Image AppliesToAllIcon { get { return AppliesToAll ? m_full_image : m_half_image; } }
    public string ReplaceExistingKey { get; set; }

    /// <summary>
    /// The copy leaves out ReplaceExistingKey and IsFunctionSelectable, so the new item keeps their
    /// defaults.
    /// </summary>
    public UserStringItem Duplicate()
    {
      return new UserStringItem
      {
        Key = this.Key,
        Value = this.Value,
        Formula = this.Formula,
        IsBlockAttribute = this.IsBlockAttribute,
        IsReference = this.IsReference,
        Guid = this.Guid,
        DocumentText = this.DocumentText,
        KeyCount = this.KeyCount,
        AppliesToAll = this.AppliesToAll
      };
    }

    private bool ContainsGuid(string input)
    {
      if (string.IsNullOrEmpty(input))
        return false;

      // Matches any 8-4-4-4-12 run of hex digits anywhere in the input. A new Regex is built on
      // every call.
      var regex = new Regex(@"[A-Fa-f0-9]{8}-([A-Fa-f0-9]{4}-){3}[A-Fa-f0-9]{12}", RegexOptions.Compiled);
      return regex.IsMatch(input);
    }
  }

  internal static class UserTextInternal
  {
    /// <summary>
    /// This one static list is shared by every caller, and it has no locking.
    /// </summary>
    public static List<UserStringItem> UserTextClipboard
    {
      get;
      set;
    } = new List<UserStringItem>();
  }

  internal class UserStringItemComparer : IEqualityComparer<UserStringItem>
  {
    public bool Equals(UserStringItem x, UserStringItem y)
    {
      if (ReferenceEquals(x, y)) return true;

      if (x == null || y == null)
        return false;

      // Formula, Guid and all the flags are ignored, so two rows that differ only in those fields
      // count as equal.
      return string.Equals(x.Key, y.Key, StringComparison.Ordinal) 
        && string.Equals(x.Value, y.Value, StringComparison.Ordinal);
    }

    public int GetHashCode(UserStringItem obj)
    {
      unchecked
      {
        int hashCode = 17;
        // Only Key and Value are mixed in, the same fields Equals compares, so equal items get
        // equal hashes. The unchecked block lets the 17/23 multiply-add wrap on overflow instead
        // of throwing.
        hashCode = hashCode * 23 + (obj.Key != null ? obj.Key.GetHashCode() : 0);
        hashCode = hashCode * 23 + (obj.Value != null ? obj.Value.GetHashCode() : 0);

        return hashCode;
      }
    }
  }
}
