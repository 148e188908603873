/*
 * Lets XAML list a splitter's children: the first becomes Panel1, the second Panel2, any further
 * ones are ignored, and panels without a matching child keep their values.
 */
using Eto.Forms;
using System.ComponentModel;

namespace ExtendedXeto;

[Eto.ContentProperty(nameof(ExtendedControls))]
class Splitter : Eto.Forms.Splitter, ISupportInitialize
{
	public List<Control> ExtendedControls { get; } = new List<Control>();

	public Splitter()
	{
	}

	public void BeginInit()
	{
	}

	public void EndInit()
	{
		if (this.ExtendedControls.Count > 0)
		{
			this.Panel1 = this.ExtendedControls[0];
		}

		if (this.ExtendedControls.Count > 1)
		{
			this.Panel2 = this.ExtendedControls[1];
		}
	}
}
