/*
 * Shows one generated control per item of DataStore, either stacked one per line or packed into
 * rows by width when MultipleColumns is set. Controls come from ControlConstructor and are cached
 * in CreatedControls, and RecalculateLayout rebuilds that cache only when the controls'
 * DataContexts no longer match the non-null items that pass Filter. The layout is rebuilt when the
 * panel is shown, on size changes once loaded, and, queued asynchronously, after a DataContext
 * change. RecalculateLayout does nothing until HasShown is set, and only the first size change
 * after loading sets it.
 */
using Eto.Drawing;
using Eto.Forms;
using System.Collections.ObjectModel;

namespace ExtendedXeto;

class CollectionLayout : Eto.Forms.Panel
{
	public ObservableCollection<object> DataStore { get; set; }
	
	public bool MultipleColumns { get; set; } = false;
	
	public Size? Spacing { get; set; }
	
	public Func<object, Control> ControlConstructor { get; set; }

	public Func<object, bool> Filter { get; set; } = _ => true;

	public CollectionLayout()
	{
		var layout = new Eto.Forms.DynamicLayout()
		{
			Spacing = new Size(8, 8),
		};

		// Layout is get-only, so it can only be assigned here; the same DynamicLayout is both the
		// visible Content and the layout that RecalculateLayout clears and refills.
		this.Layout = layout;
		this.Content = layout;
	}

	bool HasShown { get; set; }= false;
	
	protected override void OnSizeChanged(EventArgs e)
	{
		base.OnSizeChanged(e);
		
		if (!Loaded)
		{
			return;
		}
		
		// take us out of the loop
		HasShown = true;
		
		if (DataStore == null)
		{
			return;
		}

		// A resize with an empty store leaves whatever layout is already there, including any
		// earlier "No items found." row.
		if (DataStore.Count() == 0)
		{
			return;
		}
		
		this.RecalculateLayout();
	}

	protected override void OnShown(EventArgs e)
	{
		base.OnShown(e);
		this.RecalculateLayout();
	}

	protected override void OnDataContextChanged(EventArgs e)
	{
		base.OnDataContextChanged(e);
		
		if (!Loaded)
		{
			return;
		}
		
		// AsyncInvoke queues the rebuild on the UI thread, so it runs after this handler returns
		// rather than inside it.
		Application.Instance.AsyncInvoke(() =>
		{
			this.RecalculateControls();
			this.RecalculateLayout();
		});
	}
	
	Eto.Forms.DynamicLayout Layout { get; }
	
	List<Control> CreatedControls { get; } = new List<Control>();

	/// <summary>
	/// Replaces the cache: every item passing Filter (a null Filter passes all) gets a new control
	/// whose DataContext is that item, while null items and null results from ControlConstructor
	/// are skipped.
	/// </summary>
	void RecalculateControls()
	{
		if (this.ControlConstructor == null) return;
		if (DataStore == null) return;
		if (!Loaded) return;
		
		this.CreatedControls.Clear();
		
		foreach (var data in DataStore.Where(d => this.Filter?.Invoke(d) ?? true))
		{
			if (data == null)
			{
				continue;
			}
			
			var createdC = this.ControlConstructor(data);
		
			if (createdC == null)
			{
				continue;
			}
		
			createdC.DataContext = data;
			this.CreatedControls.Add(createdC);
		}
	}
	
	public void RecalculateLayout()
	{
		if (!this.Visible)
		{
			return;
		}

		if (!this.Enabled)
		{
			return;
		}
		
		if (!Loaded)
		{
			return;
		}
		
		if (!HasShown)
		{
			return;
		}
		
		if (DataStore == null)
		{
			return;
		}
		
		// Controls are rebuilt whenever they no longer match the items in the datastore.
		if (!this.CreatedControls.Select(c => c.DataContext).SequenceEqual(DataStore.Where(d => d != null && (this.Filter?.Invoke(d) ?? true)))) this.RecalculateControls();
		
		this.Layout.RemoveAll();
		this.Layout.Clear();
		
		var controlsAdded = 0;

		try
		{
			var runningWidth = 0;
			this.Layout.BeginVertical(null, Spacing, true, true);
			List<Control> currentColumns = new List<Control>();
	
			foreach (var c in this.CreatedControls)
			{
				if (!(this.Filter?.Invoke(c.DataContext) ?? true))
				{
					continue;
				}
	
				try
				{
					if (MultipleColumns)
					{
						// The width is checked before adding, so a row may overrun: with
						// ClientSize width 300 and controls 120 wide, the first three go in
						// (running width 360) and the fourth starts a new row.
						if (runningWidth >= ClientSize.Width)
						{
							// start a new row
							runningWidth = 0;
							this.Layout.AddSeparateRow(null, null, false, false, currentColumns);
							
							controlsAdded++;
	
							currentColumns.Clear();
							currentColumns.Add(c);
						}
						else
						{
							currentColumns.Add(c);
							controlsAdded++;
						}
	
						runningWidth += c.Width;
					}
					else
					{
						this.Layout.Add(c, true, false);
						controlsAdded++;
					}
				}
				catch (Exception e)
				{
					Console.WriteLine(e.Message);
				}
			}
	
			if (currentColumns.Count > 0)
			{
				// The null entry acts as an expanding filler in an Eto row, pushing the last row's
				// controls to the left.
				currentColumns.Add(null);
				this.Layout.AddSeparateRow(null, null, false, false, currentColumns);
			}

			if (controlsAdded == 0)
			{
				// Nothing in the layout
				Layout.AddSpace(true, true);
				// The string converts to a label through Eto's implicit conversion, and the nulls
				// around it center it.
				Layout.AddSeparateRow(null, null, true, true, new Control[] { null, "No items found.", null });
			}
			
			this.Layout.AddSpace(true, true);
			this.Layout.EndVertical();
			
		}
		catch (Exception e)
		{
			Console.WriteLine(e.Message);
		}
		finally
		{
			// Runs even after an exception, so whatever was added before the failure is still
			// built.
			this.Layout.Create();
		}
	}
}
