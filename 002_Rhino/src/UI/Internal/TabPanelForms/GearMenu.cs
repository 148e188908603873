/*
 * Builds the gear drop-down for one docked container from its ContainerData. On side docks it adds
 * an orientation choice. It then adds a panels or toolbars picker, depending on what the container
 * has selected, and toolbar editing entries when a toolbar is selected. Lock, help and close
 * entries come last. The static Show builds a fresh menu each time, so the items reflect the
 * current selection and settings when it opens. Every shortcut passes through GetShortcut, which
 * blanks them all when the accessibility setting for cascade menu shortcuts is off.
 */
using System.Collections.Generic;
using System.Linq;
using Eto.Forms;
using Rhino.UI.Internal.Extensions;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanelForms;

internal sealed class GearMenu : ContextMenu
{
	private static IToolbarSettings TS => ToolbarSettings.Instance;
	private static bool ShowShortcuts => TS.Accessibility.ShowCascadeMenuShortcuts;
	private UIInstance Instance { get; }
	private Control Host { get; }
	public ContainerData Model => DataContext as ContainerData;

	public RhinoWorkspacePosition Orientation { get; set; }

	/// <summary>
	/// The data context has to be assigned before InitLayout, because Model reads it back and the
	/// layout is built from its SelectedItem.
	/// </summary>
	public GearMenu(UIInstance instance, ContainerData dataContext, RhinoWorkspacePosition orientation, Control parent = null)
	{
		Instance = instance;
		Host = parent;
		base.DataContext = dataContext;
		Orientation = orientation;
		InitLayout();
	}

	public static void Show(UIInstance instance, ContainerData context, RhinoWorkspacePosition orientation, Control parent = null)
	{
		GearMenu menu = new GearMenu(instance, context, orientation, parent);
		menu.Show();
	}

	private void InitLayout()
	{
		base.Items.Clear();
		Option<IToolbarOrPanel> selected = Model.SelectedItem;
		// A docked container holds references to toolbars; the entries below edit the referenced toolbar.
		Option<NewToolBar> selectedToolbar = (selected.Cast<ReferencedToolbar>() is Some<ReferencedToolbar> reference ? Option.Maybe(reference.Value.GetReference()) : selected).Cast<NewToolBar>();
		Option<PanelItem> selectedPanel = selected.Cast<PanelItem>();

		List<MenuItem> items = new List<MenuItem>();

		// Only left and right docks offer the orientation choice. Horizontal is always shown
		// checked, and Vertical joins its radio group by taking it as its controller.
		if (Orientation is RhinoWorkspacePosition.Left or RhinoWorkspacePosition.Right)
		{
			var horizontal = new RadioMenuItem
			{
				Text = Localization.LocalizeString("Horizontal", 4529),
				Shortcut = GetShortcut(Keys.H),
				Checked = true
			};
			items.Add(horizontal);
			items.Add(new RadioMenuItem(horizontal)
			{
				Text = Localization.LocalizeString("Vertical", 4530),
				Shortcut = GetShortcut(Keys.V),
			});
			items.Add(new SeparatorMenuItem());
		}

		// A selected panel takes precedence over a toolbar. With neither selected, no picker entry
		// is added and the list starts with a separator.
		if (selectedPanel.IsSome())
		{
			items.Add(new ButtonMenuItem(Instance.Commands.ShowPanels((Eto.Drawing.Point)Mouse.Position, Option.Maybe(Model), Host))
			{
				Shortcut = GetShortcut(Keys.P)
			});
		}
		else if (selectedToolbar.IsSome())
		{
			items.Add(new ButtonMenuItem(Instance.Commands.ShowToolbars((Eto.Drawing.Point)Mouse.Position, Option.Maybe(Model), Host))
			{
				Shortcut = GetShortcut(Keys.T)
			});
		}

		items.Add(new SeparatorMenuItem());

		if (selectedToolbar.IsSome())
		{
			items.Add(new ButtonMenuItem(Instance.Commands.CreateToolBar(new Some<IToolbarContainer>(Model)))
			{
				Shortcut = GetShortcut(Keys.N)
			});
			items.Add(new ButtonMenuItem(Instance.Commands.NewButton(selectedToolbar))
			{
				Shortcut = GetShortcut(Keys.B)
			});
			items.Add(new ButtonMenuItem(Instance.Commands.NewSeparator(selectedToolbar))
			{
				Shortcut = GetShortcut(Keys.S)
			});
			items.Add(new SeparatorMenuItem());
			items.Add(new ButtonMenuItem(Instance.Commands.EditToolBar(selectedToolbar))
			{
				Shortcut = GetShortcut(Keys.I)
			});
			items.Add(new SeparatorMenuItem());
		}

		items.Add(
			new CheckMenuItem(Instance.Commands.LockDocked())
			{
				Checked = ToolbarSettings.Instance.Tabs.LockLayout,
				Shortcut = GetShortcut(Keys.L)
			});

		// Help gets a lambda, so the container is read when the command asks for it rather than
		// when the menu is built.
		items.Add(new ButtonMenuItem(Instance.Commands.Help(() => Model))
		{
			Shortcut = GetShortcut(Keys.F1)
		});
		items.Add(new SeparatorMenuItem());
		items.Add(new ButtonMenuItem(Instance.Commands.CloseContainer(Model))
		{
			Shortcut = GetShortcut(Keys.C)
		});

		base.Items.AddRange(items);
	}

	/// <summary>
	/// Returns Keys.None instead of the given key when shortcuts are hidden; for example, Keys.H
	/// becomes Keys.None with the setting off.
	/// </summary>
	private static Keys GetShortcut(Keys shortcut)
	{
		if (!ShowShortcuts)
			return Keys.None;
		return shortcut;
	}
}
