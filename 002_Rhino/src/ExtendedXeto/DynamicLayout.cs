/*
 * Lets XAML describe a DynamicLayout as a list of ExtendedRows, replayed into the base layout in
 * EndInit inside one vertical or horizontal section chosen by Orientation. Each row's type picks
 * the call: Separate rows become separate rows or columns, Space adds space, Row and Column add
 * all their controls, AutoSized and Centered wrap their first control, and any other ExDynamicRow
 * adds only its first control. An exception is written to the console and leaves the layout partly
 * built.
 */
using Eto.Forms;
using System.ComponentModel;

namespace ExtendedXeto;

[Eto.ContentProperty(nameof(ExtendedRows))]
class DynamicLayout : Eto.Forms.DynamicLayout, ISupportInitialize
{
	public bool? XScale { get; set; }

	public bool? YScale { get; set; }

	public Orientation Orientation { get; set; }

	public List<ExDynamicRow> ExtendedRows { get; } = new List<ExDynamicRow>();

	public DynamicLayout()
	{
	}
	
	public void BeginInit()
	{
	}

	public void EndInit()
	{
		try
		{
			// The horizontal section passes only YScale, so Padding, Spacing and XScale apply to
			// vertical layouts only.
			if (this.Orientation == Orientation.Vertical)
				this.BeginVertical(Padding, Spacing, XScale, YScale);
			else
				this.BeginHorizontal(YScale);
			
			foreach (var row in this.ExtendedRows)
			{
				if (row is Separate l)
				{
					if (this.Orientation == Orientation.Vertical)
					{
						var innerControls = l.Controls.OfType<Control>().ToArray();
						this.AddSeparateRow(l.Padding, l.Spacing, l.XScale, l.YScale, innerControls);
					}
					else
					{
						var innerControls = l.Controls.OfType<Control>().ToArray();
						// A separate column takes only the width of the row's Spacing.
						this.AddSeparateColumn(l.Padding, l.Spacing?.Width, l.XScale, l.YScale, innerControls);
					}
				}
				else if (row is Space space)
				{
					this.AddSpace(space.XScale, space.YScale);
				}
				else if (row is IRowOrColumn oType)
				{
					var innerControls = oType.Controls.OfType<Control>().ToArray();
					if (this.Orientation == Orientation.Vertical)
					{
						this.AddRow(innerControls);
					}
					else
					{
						this.AddColumn(innerControls);
					}
				}
				else if (row is AutoSized autonSized)
				{
					var inner = autonSized.Controls?.FirstOrDefault() as Control;
					this.AddAutoSized(inner, autonSized.Padding, autonSized.Spacing, autonSized.XScale, autonSized.YScale, autonSized.Centered);
				}
				else if (row is Centered ctered)
				{
					var inner = ctered.Controls?.FirstOrDefault() as Control;
					this.AddCentered(inner, ctered.Padding, ctered.Spacing, ctered.XScale, ctered.YScale, ctered.Horizontal, ctered.Vertical);
				}
				else if (row is ExDynamicRow d)
				{
					var inner = d.Controls?.FirstOrDefault() as Control;
					this.Add(inner, d.XScale, d.YScale);
				}
			}

			if (this.Orientation == Orientation.Vertical)
				this.EndVertical();
			else
				this.EndHorizontal();
		}
		catch (Exception e)
		{
			Console.WriteLine(e.Message);
		}
	}
}
