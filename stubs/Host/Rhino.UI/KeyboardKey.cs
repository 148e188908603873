// Stand-in for the CAD host's keyboard keys used in shortcuts.
namespace Rhino.UI
{
  public enum KeyboardKey
  {
    None = 0,
    A = 65, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    D0 = 48, D1, D2, D3, D4, D5, D6, D7, D8, D9,
    F1 = 112, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
    Tab = 9, PageUp = 33, PageDown = 34, End = 35, Home = 36,
    Semicolon = 186, Equals = 187, Comma = 188, Minus = 189, Period = 190, Slash = 191, Backtick = 192,
    OpenSquareBracket = 219, Backslash = 220, CloseSquareBracket = 221, SingleQuote = 222
  }
}
