/*
 * Two item value keys; ReadOnlyField, value 0, is the default.
 */
namespace Rhino.UI.ObjectProperties;

enum ItemValueKey
{
  ReadOnlyField,
  Name
}
