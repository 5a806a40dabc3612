// Stand-in for Unity's UI package (UnityEngine.UI): Image, Button and ScrollRect, with what the game and its host call.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Sprite sprite;
	}

	// The host clicks a button by invoking onClick.
	public class Button : Behaviour
	{
		public UnityEvent onClick = new UnityEvent();
	}

	/// <summary>
	/// Unlike Unity's, this has no dragging or inertia; only the setter moves content.
	/// </summary>
	public class ScrollRect : Behaviour
	{
		public RectTransform content;
		public UnityEvent<Vector2> onValueChanged = new UnityEvent<Vector2>();
		float normalizedPosition;

		// Moves the content left by value x (content width - this rect's width) and reports the change.
		public float horizontalNormalizedPosition
		{
			get => normalizedPosition;
			set
			{
				normalizedPosition = value;
				float width = GetComponent<RectTransform>().sizeDelta.x;
				content.localPosition = new Vector3(-value * (content.sizeDelta.x - width), content.localPosition.y, content.localPosition.z);
				onValueChanged.Invoke(new Vector2(value, 0));
			}
		}
	}
}
