/*
 * Exposes the text settings of a single TextEntity to the annotation view model. Each getter reads
 * the matching value straight from the entity. Nullable setters ignore null and write only when
 * the new value differs from the current one. The entity is reached by casting the base class's
 * annotation text, so the wrapped object must be a TextEntity.
 */
#pragma warning disable 1591

using Eto.Drawing;

using Rhino.Geometry;
using Rhino.DocObjects;

namespace Rhino.UI.ViewModels
{
	/// <summary>
	/// Encapsulates a TextEntity to implement the <see cref="IAnnotation" /> interface.
	/// </summary>
	/// <seealso cref="Rhino.UI.ViewModels.Annotation" />
	/// <seealso cref="Rhino.UI.ViewModels.IRText" />
	class RTextAnnotation : Annotation, IRText
	{
		#region properties
		/// <summary>
		/// The `as` cast yields null when the base text is not a TextEntity, and every property
		/// below would then throw on access.
		/// </summary>
		private TextEntity m_rtext_annotation_text { get { return m_annotation_text as TextEntity; } }

		public TextHorizontalAlignment? HorizontalAlignment
		{
			get
			{
				return m_rtext_annotation_text.TextHorizontalAlignment;
			}
			set
			{
				// A null value leaves the entity untouched, so only a concrete alignment is ever
				// written.
				if (value.HasValue)
				{
					// Lifted comparison of the nullable against the entity's value skips the write
					// when nothing changed.
					if (value != m_rtext_annotation_text.TextHorizontalAlignment)
					{
						m_rtext_annotation_text.TextHorizontalAlignment = value.Value;
					}
				}
			}
		}

		public TextVerticalAlignment? VerticalAlignment
		{
			get
			{
				return m_rtext_annotation_text.TextVerticalAlignment;
			}
			set
			{
				if (value.HasValue)
				{
					if (value != m_rtext_annotation_text.TextVerticalAlignment)
					{
						m_rtext_annotation_text.TextVerticalAlignment = value.Value;
					}
				}
			}
		}

		public TextOrientation? TextOrientation
		{
			get
			{
				return m_rtext_annotation_text.TextOrientation;
			}
			set
			{
				if (value.HasValue)
				{
					if (value != m_rtext_annotation_text.TextOrientation)
					{
						m_rtext_annotation_text.TextOrientation = value.Value;
					}
				}
			}
		}

		/// <summary>
		/// Unlike the other properties, rotation is not nullable and has no change check, so every
		/// set writes through to the base text.
		/// </summary>
		public double TextRotationRadians
		{
			get
			{
				return m_annotation_text.TextRotationRadians;
			}
			set
			{
				m_annotation_text.TextRotationRadians = value;
			}
		}

		public bool? Kerning
		{
			get
			{
				return m_annotation_text.UseKerning;
			}
			set
			{
				if (value.HasValue)
				{
					if (value != m_rtext_annotation_text.UseKerning)
					{
						m_rtext_annotation_text.UseKerning = value.Value;
					}
				}
			}
		}

		public double LineSpaceScale
		{
			get
			{
				return m_rtext_annotation_text.LineSpaceScale;
			}
			set
			{
				// The write is skipped only when the values agree within one double machine
				// epsilon, so even tiny edits such as 1.0 to 1.0000001 are stored.
				if (!RhinoMath.EpsilonEquals(value, m_rtext_annotation_text.LineSpaceScale, 2.220446049250313e-16))
				{
					m_rtext_annotation_text.LineSpaceScale = value;
				};
			}
		}

		#endregion

		/// <summary>
		/// All wrapped state lives in the base class, which receives the entity, style and
		/// document.
		/// </summary>
		public RTextAnnotation(TextEntity textEntity, DimensionStyle dimstyle, RhinoDoc doc) : base(textEntity, dimstyle, doc)
		{
		}
	}
}
