// Stand-in for the CAD host's where a dynamic icon is shown.
namespace Rhino.Render
{
  public enum DynamicIconUsage { General = 0, TreeControl = 1, SubnodeControl = 2, ContentControl = 3, BoldUsePrimaryFgColor = 4 }
}
