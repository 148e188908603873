/*
 * Presents the same text settings as the single-entity wrapper over several annotation objects at
 * once. Getters hand a selector and an equality function to the base class's
 * GetCollectionProperty, which combines the value across the TextEntity objects. Setters hand a
 * getter, an assigner, the new value and a comparer to SetCollectionProperty. Rotation alone uses
 * the NoCommit variant instead.
 */
#pragma warning disable 1591

using System;
using Eto.Drawing;

using Rhino.Geometry;
using Rhino.DocObjects;
using Rhino.UI.Annotations;

namespace Rhino.UI.ViewModels
{
	/// <summary>
	/// Encapsulates an array of TextEntity objects, and implements the <see cref="IAnnotation" /> interface.
	/// </summary>
	/// <seealso cref="Rhino.UI.ViewModels.AnnotationObjects" />
	/// <seealso cref="Rhino.UI.ViewModels.IRText" />
	class RTextAnnotationObjects : AnnotationObjects, IRText
	{
		#region properties
		public TextHorizontalAlignment? HorizontalAlignment
		{
			get
			{
				// NullableEquals compares the nullable alignment read from each entity.
				return GetCollectionProperty<TextEntity, TextHorizontalAlignment?>(te => te.TextHorizontalAlignment, Functions.NullableEquals);
			}
			set
			{
				// A null value means no change is requested, so no entity is touched.
				if (!value.HasValue)
				{
					return;
				}

				// Once null is ruled out, the non-nullable enum is compared with plain equality.
				SetCollectionProperty<TextEntity, TextHorizontalAlignment>(te => te.TextHorizontalAlignment, (te, v) => te.TextHorizontalAlignment = v,
					value.Value, (a1, a2) => a1 == a2);
			}
		}

		public TextVerticalAlignment? VerticalAlignment
		{
			get
			{
				return GetCollectionProperty<TextEntity, TextVerticalAlignment?>(te => te.TextVerticalAlignment, Functions.NullableEquals);
			}
			set
			{
				if (!value.HasValue)
				{
					return;
				}

				SetCollectionProperty<TextEntity, TextVerticalAlignment>(te => te.TextVerticalAlignment, (te, v) => te.TextVerticalAlignment = v,
					value.Value, (a1, a2) => a1 == a2);
			}
		}

		public TextOrientation? TextOrientation
		{
			get
			{
				return GetCollectionProperty<TextEntity, TextOrientation?>(te => te.TextOrientation, Functions.NullableEquals);
			}
			set
			{
				if (!value.HasValue)
				{
					return;
				}

				SetCollectionProperty<TextEntity, TextOrientation>(te => te.TextOrientation, (te, v) => te.TextOrientation = v,
					value.Value, (a1, a2) => a1 == a2);
			}
		}

		public double TextRotationRadians
		{
			get
			{
				// Doubles use EpsilonEquals and pass 0 as an extra argument that the nullable
				// getters omit.
				return GetCollectionProperty<TextEntity, double>(te => te.TextRotationRadians, Functions.EpsilonEquals, 0);
			}
			set
			{
				// This is the only setter here that calls SetCollectionPropertyNoCommit rather
				// than SetCollectionProperty.
				SetCollectionPropertyNoCommit<TextEntity, double>(te => te.TextRotationRadians, (te, v) => te.TextRotationRadians = v,
					value, Functions.EpsilonEquals);
			}
		}

		public bool? Kerning
		{
			get
			{
				// UseKerning is read as bool? so it fits the same nullable comparison as the
				// alignments.
				return GetCollectionProperty<TextEntity, bool?>(te => te.UseKerning, Functions.NullableEquals);
			}
			set
			{
				if (!value.HasValue)
				{
					return;
				}

				SetCollectionProperty<TextEntity, bool>(te => te.UseKerning, (te, v) => te.UseKerning = v,
					value.Value, (a1, a2) => a1 == a2);
			}
		}

		public double LineSpaceScale
		{
			get
			{
				// Same epsilon-based combination with 0 as the extra argument, matching rotation.
				return GetCollectionProperty<TextEntity, double>(te => te.LineSpaceScale, Functions.EpsilonEquals, 0);
			}
			set
			{
				Console.WriteLine($"{value}");
				// Line spacing has no null guard because the property is a plain double.
				SetCollectionProperty<TextEntity, double>(te => te.LineSpaceScale, (te, v) => te.LineSpaceScale = v,
					value, Functions.EpsilonEquals);
			}
		}
		#endregion

		/// <summary>
		/// The annotation objects and document go straight to the base class, which holds the
		/// collection.
		/// </summary>
		public RTextAnnotationObjects(AnnotationObjectBase[] annotationTextObjects, RhinoDoc doc) : base(annotationTextObjects, doc)
		{
		}
	}
}
