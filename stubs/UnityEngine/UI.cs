// Stand-in for Unity's UI, events and event system: the components the game's files use, and the layout pass the player runs each frame.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public abstract class UnityEventBase
	{
		internal abstract UnityEventBase Copy();
	}

	public class UnityEvent : UnityEventBase
	{
		List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) => calls.Add(call);
		public void Invoke() { foreach (UnityAction call in calls.ToArray()) call(); }
		internal override UnityEventBase Copy() { var e = (UnityEvent)MemberwiseClone(); e.calls = new List<UnityAction>(calls); return e; }
	}

	/// <summary>Nothing in the game listens to one, so Invoke has no one to call.</summary>
	public class UnityEvent<T0> : UnityEventBase
	{
		public void Invoke(T0 arg0) {}
		internal override UnityEventBase Copy() => (UnityEventBase)MemberwiseClone();
	}
}

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler {}
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	public class PointerEventData
	{
		public enum InputButton { Left, Right, Middle }
		public InputButton button;
		public Vector2 position;
		public Camera pressEventCamera;
	}

	public class UIBehaviour : MonoBehaviour
	{
		protected virtual void OnEnable() {}
		public virtual bool IsActive() => isActiveAndEnabled;
		public bool IsDestroyed() => !this;
	}
}

namespace UnityEngine.UI
{
	public enum CanvasUpdate { Prelayout, Layout, PostLayout, PreRender, LatePreRender }

	public interface ICanvasElement
	{
		void Rebuild(CanvasUpdate executing);
		Transform transform { get; }
		bool IsDestroyed();
	}

	public static class CanvasUpdateRegistry
	{
		internal static bool rebuilding;
		internal static List<ICanvasElement> queue = new List<ICanvasElement>();
		public static bool IsRebuildingLayout() => rebuilding;
		public static void RegisterCanvasElementForLayoutRebuild(ICanvasElement element) { if (!queue.Contains(element)) queue.Add(element); }
	}

	/// <summary>The player lays out every frame, so marking is enough.</summary>
	public static class LayoutRebuilder
	{
		public static void MarkLayoutForRebuild(RectTransform rect) {}
	}

	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;
		public RectTransform rectTransform => (RectTransform)transform;
	}

	public class Text : Graphic
	{
		public string text = "";
		public int fontSize = 14;
		public TextAnchor alignment;
	}

	public class Image : Graphic {}

	public struct ColorBlock
	{
		public Color normalColor, highlightedColor;
		/// <summary>
		/// Only two of Unity's ColorBlock colours exist here, with no pressed, disabled or fade
		/// settings.
		/// </summary>
		public static ColorBlock defaultColorBlock => new ColorBlock { normalColor = Color.white, highlightedColor = new Color(0.96f, 0.96f, 0.96f) };
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
		public ColorBlock colors = ColorBlock.defaultColorBlock;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : Events.UnityEvent {}
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class LayoutElement : UIBehaviour
	{
		public float minWidth = -1;
	}

	public abstract class LayoutGroup : UIBehaviour
	{
		public RectOffset padding = new RectOffset();
		internal abstract void Arrange(List<RectTransform> children);

		/// <summary>Puts a child's top-left corner at (x, y) down from this group's top-left corner.</summary>
		protected static void Place(RectTransform child, float x, float y, float width, float height)
		{
			child.anchorMin = child.anchorMax = new Vector2(0, 1);
			child.sizeDelta = new Vector2(width, height);
			child.anchoredPosition = new Vector2(x + width * child.pivot.x, -y - height * (1 - child.pivot.y));
		}

		protected void Resize(RectTransform.Axis axis, float size) => ((RectTransform)transform).SetSizeWithCurrentAnchors(axis, size);
	}

	public class GridLayoutGroup : LayoutGroup
	{
		public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }
		public Vector2 cellSize = new Vector2(100, 100);
		public Vector2 spacing = Vector2.zero;
		public Constraint constraint;
		public int constraintCount = 2;

		/// <summary>FixedRowCount fills each column top to bottom; otherwise rows fill left to right.</summary>
		internal override void Arrange(List<RectTransform> children)
		{
			int count = Math.Max(1, constraintCount), n = children.Count;
			// Flexible is treated like FixedColumnCount with constraintCount columns; Unity's
			// Flexible fits as many columns as the group's width allows.
			bool byRows = constraint == Constraint.FixedRowCount;
			int rows = byRows ? count : (n + count - 1) / count, cols = byRows ? (n + count - 1) / count : count;
			for (int i = 0; i < n; i++)
			{
				int col = byRows ? i / count : i % count, row = byRows ? i % count : i / count;
				Place(children[i], padding.left + col * (cellSize.x + spacing.x), padding.top + row * (cellSize.y + spacing.y), cellSize.x, cellSize.y);
			}
			// The group sizes its own rect to its content; a Unity layout group only reports
			// preferred sizes and leaves its rect to a ContentSizeFitter or a parent group.
			Resize(RectTransform.Axis.Horizontal, padding.horizontal + cols * cellSize.x + Math.Max(0, cols - 1) * spacing.x);
			Resize(RectTransform.Axis.Vertical, padding.vertical + rows * cellSize.y + Math.Max(0, rows - 1) * spacing.y);
		}
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		public float spacing;
		protected abstract bool horizontal { get; }

		/// <summary>Side by side or stacked, each child by its LayoutElement.minWidth or its own size.</summary>
		internal override void Arrange(List<RectTransform> children)
		{
			float at = horizontal ? padding.left : padding.top;
			foreach (RectTransform child in children)
			{
				LayoutElement element = child.GetComponent<LayoutElement>();
				float width = element && element.minWidth > 0 ? element.minWidth : child.rect.width, height = child.rect.height;
				if (horizontal) Place(child, at, padding.top, width, height);
				else Place(child, padding.left, at, width, height);
				at += (horizontal ? width : height) + spacing;
			}
			if (children.Count > 0) at -= spacing;
			if (horizontal) Resize(RectTransform.Axis.Horizontal, at + padding.right);
			else Resize(RectTransform.Axis.Vertical, at + padding.bottom);
		}
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { protected override bool horizontal => true; }
	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { protected override bool horizontal => false; }
}
