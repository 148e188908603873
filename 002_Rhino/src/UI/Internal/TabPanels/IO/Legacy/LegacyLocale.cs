/*
 * Legacy locales keyed by numeric locale codes, with English_US as 1033 and None as 0; declaration
 * order differs from numeric order, as Chinese_Taiwan 1028 follows Spanish 1034.
 */
namespace Rhino.UI.Internal.TabPanels.IO.Legacy
{
  enum LegacyLocale
  {
    None = 0,

    English_US = 1033,
    Spanish = 1034,
    Chinese_Taiwan = 1028,
    Czech = 1029,
    German = 1031,
    French = 1036,
    Italian = 1040,
    Japanese = 1041,
    Korean = 1042,
    Polish = 1045,
    Russian = 1049,
    Turkish = 1055,
    Chinese = 2052,
    Portugese_Portugal = 2070
  }
}
