/*
 * An Eto panel that hosts a thumbnail view for creating new content, and pairs it with an
 * implementation object that supplies the view model and the C++ pointer. The constructor creates
 * that implementation, builds the view over its view model and hooks click and drag events.
 * ViewModelActivated must then be called to bind the view to the view model and to subscribe to
 * its property changes. Size changes make the thumbnails square and fit them to the panel height.
 * Dragging a thumbnail rotates its preview appearance and renders quick previews; releasing it
 * saves metadata and requests a full preview.
 */
using Rhino.Render;
using Rhino.UI.Controls.NewContentControlUI;
using Rhino.UI.Controls.Thumbnaillist;
using Rhino.UI.Controls.ThumbnailUI;
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Rectangle = System.Drawing.Rectangle;

namespace Rhino.UI.Controls.NewContentControl
{
	internal abstract class IPENewContentCtrl:
		Eto.Forms.Panel,
		INewContentCtrl,
		IRhRdkNewContentCtrl,
		IWindow,
		IHasCppImplementation
	{
		private NewContentCtrlImpl m_impl;
		private Guid m_uuid;
		private List<Thumbnail> m_thumbs;
		/// <summary>
		/// Border in pixels, subtracted once above and once below the thumbnails in SetThumbSize.
		/// </summary>
		private int m_border_heigth = 3;
		private NewContentControlView m_thumbview;
		private Eto.Drawing.Size m_single_content_thumbsize;

		protected override void Dispose(bool disposing)
		{
			// The field is cleared before the implementation is disposed, so a second Dispose call
			// skips it.
			if (m_impl is not null)
			{
				var impl = m_impl;
				m_impl = null;
				impl.Dispose();
			}
			base.Dispose(disposing);
		}

		public IPENewContentCtrl()
		{
			m_impl = new NewContentCtrlImpl(this);
			m_uuid = Guid.NewGuid();
			m_thumbs = new List<Thumbnail>();
			m_single_content_thumbsize = new Eto.Drawing.Size(0, 0);
			// ViewModel reads m_impl.ViewModel, so m_impl must be created before this line.
			m_thumbview = new NewContentControlView(this.ViewModel);
			m_thumbview.OnControlClick += ControlClick;
			m_thumbview.OnItemImageDrag += ItemImageDrag;
			this.Content = m_thumbview;
		}
		
		private void ControlClick(object sender, ControlClickEventArgs e) 
		{
			if (ViewModel == null)
				return;
			var item = e.OnItem;
		}

		/// <summary>
		/// Last pointer position, so each drag step rotates by the distance moved since the
		/// previous event.
		/// </summary>
		private Eto.Drawing.PointF m_ptMouse;
		/// <summary>
		/// Set on Down so that only the first Drag of a gesture resets the view model's preview
		/// request.
		/// </summary>
		private bool m_reset_preview_request;
		private void ItemImageDrag(object sender, ItemDragEventArgs e) 
		{
			if(e.Type == ItemDragType.Down)
			{
				m_ptMouse = e.Point;
				m_reset_preview_request = true;
			}
			if (e.Type == ItemDragType.Drag)
			{
				var content = e.Item.InternalThumbData.Content;
				var pa = e.Item.InternalThumbData.PreviewAppearance;
				if(m_reset_preview_request)
				{
					m_reset_preview_request = false;
					ViewModel.ResetPreviewRequest(e.Item.InternalThumbData);
				}

				// Horizontal movement turns the X rotation at 0.05 radians per pixel; a 20 pixel
				// move adds 1.0 radian before wrapping.
				var angle = pa.RotationX() + (e.Point.X - m_ptMouse.X) * 0.05;
				pa.SetRotationX(ClampAngle(angle));
				angle = pa.RotationY() + (e.Point.Y - m_ptMouse.Y) * 0.05;
				pa.SetRotationY(ClampAngle(angle));

				// Passed by ref; the new image is shown only when the call sets it to 1.
				uint pulse = 0;
				var img = ViewModel.GenerateQuickContentPreview(content, true, pa, SceneServerDataUsage.ExcludeMesh, 1, ref pulse,
					ViewModel.ThumbWidth,
					ViewModel.ThumbHeigth).ToEto();
				if (pulse == 1)
				{
					e.Item.IconImage.Image = img;
					e.Item.Invalidate();
				}

				m_ptMouse = e.Point;
			}
			// On release the rotated appearance is saved as metadata and a full preview image is
			// requested.
			if (e.Type == ItemDragType.Up)
			{
				var content = e.Item.InternalThumbData.Content;
				var pa = e.Item.InternalThumbData.PreviewAppearance;
				if (pa == null)
					return;
				ViewModel.SaveMetaData(pa);
				ViewModel.CreatePreviewImage(e.Item.InternalThumbData);
			}
		}
		/// <summary>
		/// Wraps an angle into 0 to 2π by whole turns; for example -0.5 becomes about 5.78, while
		/// exactly 2π is left unchanged.
		/// </summary>
		private double ClampAngle(double dAngle)
		{
			var max = Math.PI * 2;
			while (dAngle < 0)
				dAngle += max;
			while (dAngle > max)
				dAngle -= max;
			return dAngle;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
		}

		protected override void OnLoadComplete(EventArgs e)
		{
			base.OnLoadComplete(e);
			var hh = Height;
			Invalidate();
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			// Resizing before a view model exists is ignored, because SetThumbSize writes to it.
			if (ViewModel is not null)
				SetThumbSize();
		}

		/// <summary>
		/// Thumbnails are square with a side equal to the height minus both borders; a height of 70
		/// gives 64×64. The view model is redisplayed only when that side changes.
		/// </summary>
		void SetThumbSize() 
		{
			var size = Height - (2 * m_border_heigth);
			if(size != m_single_content_thumbsize.Height)
			{
				m_single_content_thumbsize.Height = size;
				m_single_content_thumbsize.Width = size;
				ViewModel.ThumbHeigth = size;
				ViewModel.ThumbWidth = size;
				ViewModel.DisplayData();
			}
		}

		public bool SetSelection(RenderContentCollection content_array)
		{
			ViewModel.SelectContents(content_array);
			return true;
		}
		
		/// <summary>
		/// Copies the view model's display options and the current square thumbnail size into the
		/// view.
		/// </summary>
		private void SetSingleContentPreviewSettings() 
		{
			var ts = new ContentSettings()
			{
				Mode = ViewModel.Mode,
				Size = ViewModel.Size,
				ThumbSize = new Eto.Drawing.Size(m_single_content_thumbsize.Width  ,m_single_content_thumbsize.Height ),
				ShowLabels = ViewModel.ShowLabels,
				ShowUnits = ViewModel.ShowUnits,
			};
			m_thumbview.SetPreviewSettings(ts);
		}

		public void ViewModelActivated() 
		{
			if (ViewModel is null)
				return;
			m_thumbview.ViewModel = ViewModel;
			ViewModel.PropertyChanged += ViewModelChanged;
		}

		void ViewModelChanged(object sender, PropertyChangedEventArgs e) 
		{
			// Collection and Selection changes both refresh the preview settings and reassign the
			// collection to the view.
			if (e.PropertyName.Equals("Collection"))
			{
				SetSingleContentPreviewSettings();
				SetCollection(ViewModel.Collection);
			}
			if (e.PropertyName.Equals("Selection")) 
			{
				SetSingleContentPreviewSettings();
				SetCollection(ViewModel.Collection);
			}
			if (e.PropertyName.Equals("PreviewInternalThumbData"))
			{
				m_thumbview.UpdatePreview(ViewModel.PreviewInternalThumbData);
			}
		}

		void SetCollection(System.Collections.ObjectModel.ObservableCollection<InternalThumbData> collection) 
		{
			m_thumbview.Collection = collection;
		}

		/// <summary>
		/// Depth-first search of the node and its children that returns the first node whose Id
		/// matches, or null. The starting node itself must not be null.
		/// </summary>
		InternalThumbData Find(InternalThumbData node, Guid uuid)
		{
			if (node.Id == uuid)
				return node;
			if (node.Children == null)
				return null;
			foreach (InternalThumbData control in node.Children)
			{
				InternalThumbData found = Find(control, uuid);
				if (found != null)
					return found;
			}
			return null;
		}

		protected override void OnMouseDown(Eto.Forms.MouseEventArgs e)
		{
			var buttons = e.Buttons;
		}

		#region IWindow

		/// <summary>
		/// The IWindow members forward to the public virtual members below, so overrides in derived
		/// classes take effect.
		/// </summary>
		void IWindow.Move(System.Drawing.Rectangle rect, bool bRepaint, bool bRepaintNC)
		{
			Move(rect, bRepaint, bRepaintNC);
		}

		string IWindow.LocalCaption
		{
			get
			{
				return new LocalizeStringPair("BreadCrumb", "BreadCrumb").Local;
			}
		}

		string IWindow.EnglishCaption
		{
			get
			{
				return new LocalizeStringPair("BreadCrumb", "BreadCrumb").English;
			}
		}

		IntPtr IWindow.Parent
		{
			set
			{
				this.HolderParent = value;
			}
		}

		IntPtr IWindow.WindowPtr { get { return this.HolderParent; } }
		bool IWindow.Shown
		{
			get
			{
				return this.Shown;
			}
			set
			{
				this.Shown = value;
			}
		}
		bool IWindow.Enabled
		{
			get
			{
				return this.Enabled;
			}
			set
			{
				this.Enabled = value;
			}
		}
		bool IWindow.Created { get { return this.Created; } }

		#endregion IWindow 

		#region INewContentCtrl
		public virtual void Move(Rectangle rect, bool bRepaint, bool bRepaintNC)
		{
		}

		/// <summary>
		/// The base version ignores assignments and returns IntPtr.Zero, so WindowPtr is zero
		/// unless a derived class overrides it.
		/// </summary>
		public virtual IntPtr HolderParent
		{
			get
			{
				return IntPtr.Zero;
			}
			set
			{
			}
		}
		public virtual bool Shown
		{
			get
			{
				return Visible;
			}
			set
			{
				Visible = value;
			}
		}
		public virtual bool Enabled
		{
			get
			{
				return base.Enabled;
			}
			set
			{
				base.Enabled = value;
			}
		}
		/// <summary>
		/// The base version always reports the control as created.
		/// </summary>
		public virtual bool Created
		{
			get
			{
				return true;
			}
		}
		public virtual bool Hidden
		{
			get
			{
				return !Visible;
			}
			set
			{
				Visible = !value;
			}
		}
		public NewContentControlUI.RdkNewContentCtrlViewModel ViewModel
		{
			get
			{
				return m_impl.ViewModel;
			}
		}
		public virtual void SetSettingsPath(string w)
		{

		}
		public virtual void SetSearchPattern(string w)
		{

		}
		public virtual void SaveMetaDataToDocument()
		{

		}
		#endregion INewContentCtrl
		#region IHasCppImplementation
		IntPtr IHasCppImplementation.CppPointer => m_impl.CppPointer;
		#endregion IHasCppImplementation

		#region CCommonNewContentCtrl
		RdkNewContentCtrlViewModel INewContentCtrl.ViewModel => m_impl.ViewModel;
		#endregion CCommonNewContentCtrl
	}
}
