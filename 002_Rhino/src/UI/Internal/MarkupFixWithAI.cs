/*
 * Offers a "Fix with Rhino AI" action for markups. The action is gated by the Markup setting
 * FixWithAI, which is off by default, and by a named host callback that reports availability. Run
 * composes a step-by-step prompt telling the assistant to show, capture and close the markup
 * before editing it. It then sends that prompt, with the document's runtime serial number, through
 * a second named callback.
 */
using System.Linq;
using Rhino.DocObjects;
using static Rhino.PersistentSettings;
using Rhino.Runtime;

#pragma warning disable 1591

namespace Rhino.UI.Internal
{
  internal static class MarkupFixWithAI
  {
    public static string Label => LOC.STR("Fix with Rhino AI");

    static bool Enabled => RhinoAppSettings.AddChild("Markup").GetBool("FixWithAI", false);

    public static bool IsAvailable
    {
      get
      {
        if (!Enabled)
        {
          return false;
        }

        using (var args = new NamedParametersEventArgs())
        {
          // True only if the callback ran, set a "result" bool and that bool is true; a missing
          // "result" counts as unavailable.
          return
            HostUtils.ExecuteNamedCallback("Rhino.AI.IsAvailable", args) &&
            args.TryGetBool("result", out var okay) &&
            okay;
        }
      }
    }

    public static bool Run(Rhino.RhinoDoc doc, int markupIndex)
    {
      // A null document, null markup table or unknown index all give null here, so Run returns
      // false without calling the host.
      var markup = doc?.Markups?.FindIndex(markupIndex);

      if (markup == null || markup.IsDeleted)
      {
        return false;
      }

      // The index is written into each instruction, so the assistant views, reads objects from and
      // reopens the same markup the user picked.
      var topic = new[]
      {
        "Fix what markup '" + markup.Name + "' asks for.",
        "",
        "To see the markup:",
        $"1. Show it with doc.Markups.View({markupIndex}).",
        "2. Capture it with get_viewport_image, without view or camera arguments.",
        "3. Close it with doc.Markups.Cancel() before doing anything else.",
        "",
        "The image from get_viewport_image as described above is the source of truth. If you can't show or capture it, stop and tell me.",
        $"If part of the markup is cut off or hard to read in the picture, look at its objects: doc.Markups.GetObjectIds({markupIndex}) lists their ids and doc.Objects.FindId(id) returns each object.",
        "",
        "Ask me first if anything is unclear.",
        $"When done, ask whether I want the markup's comments and/or content updated (the background image can stay as it is). If so, show me the result with doc.Markups.View({markupIndex}).",
        "",
        "When editing text in a markup, make sure the entire text stays visible in the viewport; resize the font as needed."
      };
      var prompt = string.Join("\n", topic);

      using (var args = new NamedParametersEventArgs())
      {
        args.Set("documentSerialNumber", doc.RuntimeSerialNumber);
        args.Set("prompt", prompt);
        return
          HostUtils.ExecuteNamedCallback("Rhino.AI.Prompt", args) &&
          args.TryGetBool("result", out var okay) &&
          okay;
      }
    }
  }
}
