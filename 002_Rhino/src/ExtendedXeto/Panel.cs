/*
 * Lets XAML give a panel several child controls: EndInit uses a single child directly as Content,
 * wraps two or more in a StackLayout in list order, and leaves Content untouched when the list is
 * empty.
 */
using Eto.Forms;
using System.ComponentModel;

namespace ExtendedXeto;

[Eto.ContentProperty(nameof(ExtendedControls))]
class Panel : Eto.Forms.Panel, ISupportInitialize
{
	public List<Control> ExtendedControls { get; } = new List<Control>();

	public Panel()
	{
	}

	public void BeginInit()
	{
	}

	public void EndInit()
	{
		if (this.ExtendedControls.Count == 1)
		{
			this.Content = this.ExtendedControls.FirstOrDefault();
		}
		else if (this.ExtendedControls.Count > 1)
		{
			var cont = new StackLayout();
			foreach (var c in this.ExtendedControls)
			{
				cont.Items.Add(c);
			}
			this.Content = cont;
		}
	}
}
