using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine;

namespace UnityEngine.UI
{
	/// <summary>
	/// Horizontal-only scroll view that snaps to whole pages: a drag moves the content, and on
	/// release LateUpdate damps it towards the page chosen in OnEndDrag.
	/// </summary>
	[AddComponentMenu("UI/Scroll Rect", 33), SelectionBase, ExecuteInEditMode, RequireComponent(typeof(RectTransform))]
	public class PagedScroll : UIBehaviour, ICanvasElement, IBeginDragHandler, IEventSystemHandler, IEndDragHandler, IDragHandler
	{
		
		private int m_childrenCount = 0;
		
		/// <summary>
		/// Page count used for snapping; setting it rebuilds the scrollbar's dots, so set it after
		/// the pages exist. Zero disables snapping on release.
		/// </summary>
		public int childrenCount{
			get{
				return m_childrenCount;
			}
			set {
				if (horizontalScrollbar)
				{
					horizontalScrollbar.numberOfSteps = value;
				}
				m_childrenCount = value;
			}
		}
		
		[SerializeField]
		private RectTransform m_Content;
		public RectTransform content
		{
			get
			{
				return this.m_Content;
			}
			set
			{
				this.m_Content = value;
			}
		}

		[SerializeField]
		private float m_DecelerationRate = 0.135f;
		
		/// <summary>
		/// Smoothing time in seconds passed to SmoothDamp, not a fraction of velocity; larger
		/// values settle more slowly.
		/// </summary>
		public float decelerationRate
		{
			get
			{
				return this.m_DecelerationRate;
			}
			set
			{
				this.m_DecelerationRate = value;
			}
		}
	
		[SerializeField]
		private int m_DragThreshold = 15;
		/// <summary>
		/// Stored for the inspector but never read by the drag code here.
		/// </summary>
		public int dragThreshold
		{
			get
			{
				return this.m_DragThreshold;
			}
			set
			{
				this.m_DragThreshold = value;
			}
		}

		[SerializeField]
		private PagedScrollbar m_HorizontalScrollbar;
		
		public PagedScrollbar horizontalScrollbar
		{
			get
			{
				return this.m_HorizontalScrollbar;
			}
			set
			{
					this.m_HorizontalScrollbar = value;
			}
		}
		

		// Rect transform for the scroll window.
		private RectTransform m_ViewRect;

		// The current bounds of the content.
		private Bounds m_ContentBounds;

		// The current bounds of the view.
		private Bounds m_ViewBounds;

		// The velocity of the content.
		private Vector2 m_Velocity;

		// Has the user started dragging.
		private bool m_Dragging;

		// The pointer pos when user started dragging.
		private Vector2 m_PointerStartLocalCursor = Vector2.zero;
		
		// The content pos when user started dragging.
		private Vector2 m_ContentStartPosition = Vector2.zero;
		
		// The end pos of content.
		private float m_endDragPos;

		// The previous position of the content pivot.
		private Vector2 m_PrevPosition = Vector2.zero;

		// The previous content bounds to determine if the content bounds changed.
		private Bounds m_PrevContentBounds = new Bounds();

		// The previous view bounds to determine if the view bounds changed.
		private Bounds m_PrevViewBounds = new Bounds();
		private readonly Vector3[] m_Corners = new Vector3[4];
		
		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2>
		{
		}

		[SerializeField]
		private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
		
		public ScrollRectEvent onValueChanged
		{
			get
			{
				return this.m_OnValueChanged;
			}
			set
			{
				this.m_OnValueChanged = value;
			}
		}

		public Vector2 velocity
		{
			get
			{
				return this.m_Velocity;
			}
			set
			{
				this.m_Velocity = value;
			}
		}

		protected PagedScroll()
		{
		}

		/// <summary>
		/// Only the post-layout pass is used, because bounds read before layout would be stale
		/// sizes.
		/// </summary>
		public virtual void Rebuild(CanvasUpdate executing)
		{
			if (executing != CanvasUpdate.PostLayout)
			{
				return;
			}
			this.UpdateBounds();
			this.UpdateScrollbars(Vector2.zero);
			this.UpdatePrevData();
		}
		
		protected override void OnEnable()
		{
			base.OnEnable();
			this.m_ViewRect = base.transform as RectTransform;
			// Forces a layout pass so the view rect and content sizes are current before the first
			// bounds update.
			Canvas.ForceUpdateCanvases();
			CanvasUpdateRegistry.RegisterCanvasElementForLayoutRebuild(this);
		}

		public override bool IsActive()
		{
			return base.IsActive() && this.m_Content != null;
		}

		// Stop any scrolling.
		public void StopMovement()
		{
			this.m_Velocity = Vector2.zero;
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
			{
				return;
			}
			if (!this.IsActive())
			{
				return;
			}
			// Reset first so a failed screen-to-local conversion leaves a zero start rather than
			// the previous drag's start.
			this.m_PointerStartLocalCursor = Vector2.zero;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(this.m_ViewRect, eventData.position, eventData.pressEventCamera, out this.m_PointerStartLocalCursor);
			this.m_ContentStartPosition = this.m_Content.anchoredPosition;
			this.m_Dragging = true;
			this.UpdateBounds();
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			// Unlike the other handlers this runs even when inactive, since m_Dragging must always
			// be cleared or LateUpdate would never resume snapping.
			if ((eventData.button != PointerEventData.InputButton.Left))
				return;
			
			m_Dragging = false;
			
			Vector2 pos = m_Content.anchoredPosition;
			// With no pages the content stays where it was released.
			m_endDragPos = pos.x;
			
			if(m_childrenCount > 0){
				
				// Assumes every page has the same width: 1200 wide content with 3 pages gives 400
				// per page.
				float childWidth=m_ContentBounds.size.x / m_childrenCount;

				// With no clear swipe, snap to the nearest page; content moves left as pages
				// advance, so page indices are zero or negative.
				float newPos = (float)Math.Round((pos.x / childWidth));
				// Drag distance in pages; positive means the content moved left.
				float	pagesDragged = (m_ContentStartPosition - m_Content.anchoredPosition).x / childWidth;
			
				// A swipe over 5% of a page always moves one page on, e.g. x = -450 with width 400
				// truncates to -1, then -1 gives -2.
				if (pagesDragged > 0.05)
				{
					newPos = (float)Math.Truncate(pos.x / childWidth) - 1;
				}
			
				// A swipe right over 5% of a page goes back, e.g. x = -350 truncates to 0.
				if (pagesDragged < -0.05)
				{
					newPos = (float)Math.Truncate(pos.x / childWidth);
				}
			
				// Clamps an overshoot past the last page to the last page. There is no matching
				// check for the first page, because CalculateOffset stops the content going past
				// it.
				if (Math.Abs(newPos) >= m_childrenCount){
					newPos = -(m_childrenCount - 1);
				}
				m_endDragPos = newPos * childWidth;
			}
		}
		
		/// <summary>
		/// Jumps straight to a content offset with no damping; the scrollbar value is pos/max, and
		/// a max near zero is treated as the first page.
		/// </summary>
		public void scrollTo(float pos, float max){
			m_endDragPos = -pos;
			m_Content.anchoredPosition = new Vector2(m_endDragPos, m_Content.anchoredPosition.y);
			UpdateBounds();
			UpdatePrevData();
			// Throws if no scrollbar is assigned, unlike UpdateScrollbars.
			horizontalScrollbar.value = max <= 0.01 ? 0: pos/max;
		}

		public void OnDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
			{
				return;
			}
			if (!this.IsActive())
			{
				return;
			}
			Vector2 localCursor;
			if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(this.m_ViewRect, eventData.position, eventData.pressEventCamera, out localCursor))
			{
				return;
			}

			this.UpdateBounds();
			Vector2 pointerDelta = localCursor - this.m_PointerStartLocalCursor;
			// The position comes from the drag start plus the total pointer travel rather than
			// per-frame deltas, so rounding errors don't build up.
			Vector2 pos = this.m_ContentStartPosition + pointerDelta;			
			
			// Clamps so content edges can't pass the view edges; there is no elastic overscroll.
			Vector2 offset = CalculateOffset(pos - this.m_Content.anchoredPosition);
			pos += offset;
			// Vertical position is locked, since only horizontal paging is supported.
			pos.y = this.m_Content.anchoredPosition.y;
			this.m_Content.anchoredPosition = pos;
		}

		
		protected virtual void LateUpdate()
		{
			if (!this.m_Content)
			{
				return;
			}
			
			// The offset is computed before damping moves the content, so the scrollbar size uses
			// this frame's starting position.
			Vector2 offset = this.CalculateOffset(Vector2.zero);
			if (!this.m_Dragging)
			{
				float refVelocity = m_Velocity.x;
				// SmoothDamp uses m_Velocity.x as its state; zeroing velocity elsewhere restarts
				// the ease.
				float newX = Mathf.SmoothDamp(m_Content.anchoredPosition.x, m_endDragPos, ref refVelocity, m_DecelerationRate);
				m_Velocity.x = refVelocity;
				this.m_Content.anchoredPosition = new Vector2(newX, this.m_Content.anchoredPosition.y);
			}
			
			this.UpdateBounds();
			// The scrollbar and listeners are only updated when something changed, so dots aren't
			// re-set every frame.
			if (this.m_ViewBounds != this.m_PrevViewBounds || this.m_ContentBounds != this.m_PrevContentBounds || this.m_Content.anchoredPosition != this.m_PrevPosition)
			{
				this.UpdateScrollbars(offset);
				this.m_OnValueChanged.Invoke(this.normalizedPosition);
				this.UpdatePrevData();
			}
		}

		private void UpdatePrevData()
		{
			if (this.m_Content == null)
			{
				this.m_PrevPosition = Vector2.zero;
			}
			else
			{
				this.m_PrevPosition = this.m_Content.anchoredPosition;
			}
			this.m_PrevViewBounds = this.m_ViewBounds;
			this.m_PrevContentBounds = this.m_ContentBounds;
		}

		// Update the scrollbars with the current content bounds.
		private void UpdateScrollbars(Vector2 offset)
		{
			if (this.m_HorizontalScrollbar)
			{
				// The bar size is the visible fraction, shrunk by any out-of-bounds offset.
				this.m_HorizontalScrollbar.size = Mathf.Clamp01((this.m_ViewBounds.size.x - Mathf.Abs(offset.x)) / this.m_ContentBounds.size.x);
				this.m_HorizontalScrollbar.value = this.horizontalNormalizedPosition;
			}
		}

		// Normalized position where 0 equals the left and 1 the right.
		public Vector2 normalizedPosition
		{
			get
			{
				return new Vector2(this.horizontalNormalizedPosition, 0f);
			}
			set
			{
				this.SetHorizontalNormalizedPosition(value.x);
			}
		}

		// Horizontal normalized position where 0 equals the left and 1 the right.
		public float horizontalNormalizedPosition
		{
			get
			{
				// Content no wider than the view has no range to scroll, so it reports 0 when
				// aligned and 1 when shifted by more than 0.1 units.
				if (this.m_ContentBounds.size.x <= this.m_ViewBounds.size.x)
				{
					float v =  (Mathf.Abs(this.m_ViewBounds.min.x - this.m_ContentBounds.min.x) > 0.1f) ? 1f : 0f;
					return v;
				}
				// The example 1200 content in a 400 view gives a range of 800; a min difference of
				// 400 gives 0.5.
				float value = (this.m_ViewBounds.min.x - this.m_ContentBounds.min.x) / (this.m_ContentBounds.size.x - this.m_ViewBounds.size.x);
				
				return Mathf.Clamp01(value);
			}
			set
			{
				this.SetHorizontalNormalizedPosition(value);
			}
		}
		
		// Set the horizontal normalized position where 0 equals the left and 1 the right.
		private void SetHorizontalNormalizedPosition(float value)
		{
			this.UpdateBounds();
			float newMinX = this.m_ViewBounds.min.x - value * (this.m_ContentBounds.size.x - this.m_ViewBounds.size.x);
			Vector2 anchoredPosition = this.m_Content.anchoredPosition;
			anchoredPosition.x += newMinX - this.m_ContentBounds.min.x;
			// Tiny changes are ignored so repeated sets don't zero velocity or mark the position
			// changed.
			if (Mathf.Abs(this.m_Content.anchoredPosition.x - anchoredPosition.x) > 0.01f)
			{
				this.m_Content.anchoredPosition = anchoredPosition;
				this.m_Velocity.x = 0f;
			}
		}

		// Update the bounds to match the content.
		private void UpdateBounds()
		{
			// Needs m_ViewRect, which is set in OnEnable; this is called before that would throw.
			this.m_ViewBounds = new Bounds(this.m_ViewRect.rect.center, this.m_ViewRect.rect.size);
			this.m_ContentBounds = this.GetBounds();
			if (this.m_Content == null)
			{
				return;
			}
			Vector3 size = this.m_ContentBounds.size;
			Vector3 center = this.m_ContentBounds.center;
			Vector3 excess = this.m_ViewBounds.size - size;
			
			
			// Make sure content bounds are at least as large as view by adding padding if not.
			// One might think at first that if the content is smaller than the view, scrolling should be allowed.
			// However, that's not how scroll views normally work.
			// Scrolling is *only* possible when content is *larger* than view.
			// We use the pivot of the content rect to decide in which directions the content bounds should be expanded.
			// E.g. if pivot is at top, bounds are expanded downwards.
			// This also means that the content size should be set by the content rect, not the bounds.
			
			if (excess.x > 0f)
			{
				// Grows the small content around its pivot, so a pivot of 0 keeps the left edge
				// where it is.
				center.x -= excess.x * (this.m_Content.pivot.x - 0.5f);
				size.x = this.m_ViewBounds.size.x;
			}
				
			this.m_ContentBounds.size = size;
			this.m_ContentBounds.center = center;
		}

		// Get the bounds surrounding the relative parent transform based on the bounding box of the child Rect Transforms 
		private Bounds GetBounds()
		{
			if (this.m_Content == null)
			{
				return default(Bounds);
			}
			// The extremes are float max and min, so the first corner always replaces them.
			var min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			var max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
			Matrix4x4 worldToLocalMatrix = this.m_ViewRect.worldToLocalMatrix;
			this.m_Content.GetWorldCorners(this.m_Corners);
			for (int i = 0; i < 4; i++)
			{
				Vector3 corner = worldToLocalMatrix.MultiplyPoint3x4(this.m_Corners[i]);
				min = Vector3.Min(corner, min);
				max = Vector3.Max(corner, max);
			}
			var result = new Bounds(min, Vector3.zero);
			result.Encapsulate(max);
			return result;
		}

		// Calculate the offset that needs to be applied to keep content in bounds.
		private Vector2 CalculateOffset(Vector2 delta)
		{
			Vector2 offset = Vector2.zero;
			Vector2 min = m_ContentBounds.min;
			Vector2 max = m_ContentBounds.max;

			min.x += delta.x;
			max.x += delta.x;
				
			if (min.x > this.m_ViewBounds.min.x)
			{
				// The content's left edge is inside the view, so it is pushed back left. The right
				// edge is only checked when the left is fine.
				offset.x = this.m_ViewBounds.min.x - min.x;
			}
			else if (max.x < this.m_ViewBounds.max.x)
			{
				offset.x = this.m_ViewBounds.max.x - max.x; 
			}
			return offset;
		}

		Transform ICanvasElement.transform
		{
			get
			{
				return base.transform;
			}
		}

		bool ICanvasElement.IsDestroyed()
		{
			return this.IsDestroyed();
		}
	}	
}
