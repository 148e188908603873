/*
 * Base class for view models that report property changes through INotifyPropertyChanged. The
 * SetProperty family assigns a backing field and raises PropertyChanged only when the new value
 * differs: exact Equals for the generic form, and a CompareEpsilon tolerance for doubles and for
 * single Point3d coordinates. A NaN coordinate is not stored; the property's change is instead
 * raised later on the Eto UI loop. The distance members copy model and page length units, distance
 * display modes and display precision from a RhinoDoc into properties that raise the same
 * notifications.
 */
using Eto.Forms;
using Rhino.Geometry;
using System;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace Rhino.UI
{
	/// <summary>
	/// Base class for ViewModels to handle ability for INotifyPropertyChanged.
	/// </summary>
	public abstract partial class ViewModel : INotifyPropertyChanged
	{
		protected ViewModel()
		{
			// Doubles and point coordinates closer than this are treated as equal; subclasses may
			// change it through the protected setter.
			CompareEpsilon = RhinoMath.ZeroTolerance;
		}

		#region INotifyPropertyChanged

		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Test if it is ok to close the parent dialog for a ViewModel.
		/// </summary>
		/// <param name="parent">The parent of the Dialog.</param>
		/// <returns>True if we can close.</returns>
		public virtual bool OkToClose(object parent)
		{
		  return true;
		}

		protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
		{
		  PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Lets a caller name the property as () =&gt; Name instead of a string; the name is
		/// checked and extracted before raising.
		/// </summary>
		protected void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
		{
			var propertyName = ExtractPropertyName(propertyExpression);
			RaisePropertyChanged(propertyName);
		}

		/// <summary>
		/// Accepts only a lambda whose body reads an instance property: () =&gt; Title yields
		/// "Title", while a field, a method call or a static property throws ArgumentException and
		/// a null expression throws ArgumentNullException.
		/// </summary>
		internal static string ExtractPropertyName<T>(Expression<Func<T>> propertyExpression)
		{
			if (propertyExpression == null)
				throw new ArgumentNullException(nameof(propertyExpression));

			var memberExpression = propertyExpression.Body as MemberExpression;
			if (memberExpression == null)
				throw new ArgumentException("The expression is not a member access expression.", nameof(propertyExpression));

			var property = memberExpression.Member as PropertyInfo;
			if (property == null)
				throw new ArgumentException("The member access expression does not access a property.", nameof(propertyExpression));

			var getMethod = property.GetGetMethod(true);
			if (getMethod.IsStatic)
				throw new ArgumentException("The referenced property is a static property.", nameof(propertyExpression));

			return memberExpression.Member.Name;
		}

		/// <summary>
		/// The notification is queued with AsyncInvoke on the Eto application, so it is raised
		/// after the current call returns and on the UI thread, without any value being stored.
		/// </summary>
		protected void RaiseInvalidPropertyValue([CallerMemberName] string propertyName = null)
		{
			Application.Instance.AsyncInvoke(() => RaisePropertyChanged(propertyName));
		}

		protected void RaiseInvalidPropertyValue<T>(Expression<Func<T>> propertyExpression)
		{
			var propertyName = ExtractPropertyName(propertyExpression);
			Application.Instance.AsyncInvoke(() => RaisePropertyChanged(propertyName));
		}

		/// <summary>
		/// Uses object.Equals, so two nulls count as equal and no event is raised; the int and enum
		/// properties below also go through this overload because their fields are not double.
		/// </summary>
		protected bool SetProperty<T>(T value, ref T member, [CallerMemberName] string propertyName = null)
		{
			if (Equals(member, value))
				return false;
			member = value;
			RaisePropertyChanged(propertyName);
			return true;
		}

		/// <summary>
		/// Chosen over the generic overload for double fields. Example: with CompareEpsilon 0.001,
		/// setting 1.0005 on a member holding 1.0 returns false and leaves the member at 1.0.
		/// </summary>
		protected bool SetProperty(double value, ref double member, [CallerMemberName] string propertyName = null)
		{
			var same = RhinoMath.EpsilonEquals(value, member, CompareEpsilon);
			if (same)
				return false;
			member = value;
			RaisePropertyChanged(propertyName);
			return true;
		}

    protected double CompareEpsilon
    {
      get;
      set;
    }

    /// <summary>
    /// Changes only the X coordinate of the caller's Point3d field through the ref, leaving Y and Z
    /// as they were; NaN is refused and the property is re-announced asynchronously through
    /// RaiseInvalidPropertyValue instead.
    /// </summary>
    protected bool SetPropertyX(double value, ref Point3d member, [CallerMemberName] string propertyName = null)
    {
      if (double.IsNaN(value))
      {
        RaiseInvalidPropertyValue(propertyName);
        return false;
      }

      var same = RhinoMath.EpsilonEquals(value, member.X, CompareEpsilon);
      if (same)
        return false;

      member.X = value;

      RaisePropertyChanged(propertyName);

      return true;
    }

    /// <summary>
    /// Same rules as SetPropertyX, applied to Y.
    /// </summary>
    protected bool SetPropertyY(double value, ref Point3d member, [CallerMemberName] string propertyName = null)
    {
      if (double.IsNaN(value))
      {
        RaiseInvalidPropertyValue(propertyName);
        return false;
      }
      var same = RhinoMath.EpsilonEquals(value, member.Y, CompareEpsilon);
      if (same)
        return false;

      member.Y = value;

      RaisePropertyChanged(propertyName);

      return true;
    }

    protected bool SetPropertyZ(double value, ref Point3d member, [CallerMemberName] string propertyName = null)
    {
      if (double.IsNaN(value))
      {
        RaiseInvalidPropertyValue(propertyName);
        return false;
      }
      var same = RhinoMath.EpsilonEquals(value, member.Z, CompareEpsilon);
      if (same)
        return false;

      member.Z = value;

      RaisePropertyChanged(propertyName);

      return true;
    }

		#endregion
		
		#region Distance

    /// <summary>
    /// Updates the ModelUnits, ModelDistanceDisplayMode, PageUnits,
    /// PageDistanceDisplayMode and display precision properties from the document.
    /// </summary>
    public void UnitsDistanceDisplayAndPrecisionFromDoc(RhinoDoc doc)
    {
      UnitsAndDistanceDisplayFromDoc(doc);
      DistanceDisplayPrecisionFromDoc(doc);
    }

    /// <summary>
    /// Updates the ModelUnits, ModelDistanceDisplayMode, PageUnits and
    /// PageDistanceDisplayMode properties from the document.
    /// </summary>
    public void UnitsAndDistanceDisplayFromDoc(RhinoDoc doc)
		{
			// No document leaves every unit, display mode and precision property as it was.
			if (doc == null)
				return;

      LengthUnit units;
      DistanceDisplayMode display_mode;

      // Both branches run whenever a document is given, so ModleUnitsChanged and PageUnitsChanged
      // are raised even when SetProperty found nothing new.
      if (GetFormatUnitSystem(doc, out units, out display_mode, false))
      {
			  ModelDistanceDisplayMode = display_mode;
			  ModelUnits = units;
			  ModleUnitsChanged?.Invoke(this, EventArgs.Empty);
      }

      if (GetFormatUnitSystem(doc, out units, out display_mode, true))
      {
        PageDistanceDisplayMode = display_mode;
        PageUnits = units;
			  PageUnitsChanged?.Invoke(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Event fired when the length units change for changes to 
    /// ModelUnits or ModelDistanceDisplayMode.
    /// </summary>
    public event EventHandler<EventArgs> ModleUnitsChanged;

    /// <summary>
    /// Event fired when the length units change for changes to 
    /// PageUnits or PageDistanceDisplayMode.
    /// </summary>
    public event EventHandler<EventArgs> PageUnitsChanged;

    /// <summary>
    /// Maps to and from ModelUnits; the getter discards the meters conversion factor that
    /// ToUnitSystem returns.
    /// </summary>
    [Obsolete("Since 9.0, Use ModelUnits")]
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public UnitSystem ModelUnitSystem
    {
      get
      {
        double meters_to_system;
        return ModelUnits.ToUnitSystem(out meters_to_system);
      }
      set
      {
        ModelUnits = LengthUnit.FromKnownUnitSystem(value);
      }
    }

    /// <summary>
    /// Null until first read, when it becomes Millimeters without raising PropertyChanged; the
    /// setter goes through the nullable generic SetProperty.
    /// </summary>
    LengthUnit? m_model_length_units;
    public LengthUnit ModelUnits
    {
      get
      {
        if(m_model_length_units == null)
          m_model_length_units = LengthUnit.Millimeters;
        return m_model_length_units.Value;
      }
      set { SetProperty<LengthUnit?>(value, ref m_model_length_units); }
    }

    [Obsolete("Since 9.0, Use PageUnits")]
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public UnitSystem PageUnitSystem
		{
			get
			{
        double meters_to_system;
				return PageUnits.ToUnitSystem(out meters_to_system);
			}
			set
			{
				PageUnits = LengthUnit.FromKnownUnitSystem(value);
			}
		}

    /// <summary>
    /// Same lazy Millimeters default as the model units field.
    /// </summary>
    LengthUnit? m_page_length_units;
    public LengthUnit PageUnits
		{
			get
			{
        if(m_page_length_units == null)
          m_page_length_units = LengthUnit.Millimeters;
        return m_page_length_units.Value;
      }
      set { SetProperty<LengthUnit?>(value, ref m_page_length_units); }
    }

    /// <summary>
    /// Reads the document's model (pageUnits false) or page (pageUnits true) length units and
    /// distance display mode; false when there is no document.
    /// </summary>
    static bool GetFormatUnitSystem(RhinoDoc doc, out LengthUnit units, out DistanceDisplayMode displayMode, bool pageUnits)
    {
      // Outputs get Millimeters and Decimal before the null check so they are assigned on the
      // false path too.
      units = LengthUnit.Millimeters;
      displayMode = DistanceDisplayMode.Decimal;
      if (doc == null)
        return false;
      units = pageUnits ? doc.PageUnits : doc.ModelUnits;
      displayMode = pageUnits ? doc.PageDistanceDisplayMode : doc.ModelDistanceDisplayMode;
      return true;
    }

    DistanceDisplayMode m_model_display_mode;
    public DistanceDisplayMode ModelDistanceDisplayMode
		{
			get { return m_model_display_mode; }
			set { SetProperty(value, ref m_model_display_mode); }
		}

    DistanceDisplayMode m_page_display_mode;
    public DistanceDisplayMode PageDistanceDisplayMode
		{
			get { return m_page_display_mode; }
			set { SetProperty(value, ref m_page_display_mode); }
		}

    /// <summary>
    /// Updates the ModelDistanceDisplayPrecision, and
    /// PageDistanceDisplayPrecision properties from the document.
    /// </summary>
    public void DistanceDisplayPrecisionFromDoc(RhinoDoc doc)
    {
      if (doc == null)
        return;
      ModelDistanceDisplayPrecision = doc.ModelDistanceDisplayPrecision;
      PageDistanceDisplayPrecision = doc.PageDistanceDisplayPrecision;
    }

    /// <summary>
    /// Precision stays 2 until DistanceDisplayPrecisionFromDoc or a setter changes it.
    /// </summary>
    int m_model_distance_display_precision = 2;
    public int ModelDistanceDisplayPrecision
    {
      get
      {
        return m_model_distance_display_precision;
      }
      set
      {
        SetProperty(value, ref m_model_distance_display_precision);
      }
    }

    int m_page_distance_display_precision = 2;
    public int PageDistanceDisplayPrecision
    {
      get
      {
        return m_page_distance_display_precision;
      }
      set
      {
        SetProperty(value, ref m_page_distance_display_precision);
      }
    }


		#endregion
	}
}
