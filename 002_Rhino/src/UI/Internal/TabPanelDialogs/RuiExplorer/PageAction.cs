/*
 * Pairs an action's label with its availability check and handler.
 */
using System;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer;

internal sealed record PageAction(string Text, Func<bool> CanExecute, Action Execute);
