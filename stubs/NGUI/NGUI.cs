// Plain replacement of the NGUI library members this project calls; written from its callers.
using System;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	public float alpha
	{
		get { return color.a; }
		set { color = new Color(color.r, color.g, color.b, value); }
	}
}

public class UILabel : UIWidget
{
	public string text = "";
	// The text as the prefab set it, kept the first time parameters are filled in.
	private string template;

	public void SetLocalizationParameters(params object[] values)
	{
		if (template == null)
			template = text;
		text = string.Format(template, values);
	}

	// Characters of the longest line by number of lines.
	public Vector2 relativeSize
	{
		get
		{
			string[] lines = (text ?? "").Split('\n');
			int width = 0;
			foreach (string line in lines)
				width = Math.Max(width, line.Length);
			return new Vector2(width, lines.Length);
		}
	}
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UIFilledSprite : UISprite
{
	public float fillAmount = 1f;
}

public class UITexture : UIWidget { }

public class UIPanel : MonoBehaviour { }

public class UIInput : MonoBehaviour
{
	public UILabel label;

	public string text
	{
		get { return label.text; }
		set { label.text = value; }
	}
}

public class UICamera : MonoBehaviour
{
	// Receives the events that hit no widget.
	public static GameObject fallThrough;
	private static int blocking;

	public static void StartBlockingInput() { blocking++; }
	public static void StopBlockingInput() { if (blocking > 0) blocking--; }
	public static bool IsBlockingInput() { return blocking > 0; }
}

// Scrolls its transform with the drags that UIDragCamera forwards, keeps the release momentum,
// and is pulled back by CalculateConstrainOffset when it leaves its bounds.
public class UIDraggableCamera : MonoBehaviour
{
	protected Vector2 mMomentum;
	private bool pressed;

	protected virtual void Awake() { }

	protected virtual void Start() { }

	public virtual Vector3 CalculateConstrainOffset() { return Vector3.zero; }

	public void Press(bool isPressed)
	{
		pressed = isPressed;
		if (!isPressed)
			ConstrainToBounds();
	}

	// The view moves against the finger.
	public void Drag(Vector2 delta)
	{
		Vector3 move = (Vector3)delta * -1f;
		transform.localPosition = transform.localPosition + move;
		mMomentum = move;
	}

	public void ConstrainToBounds()
	{
		transform.position = transform.position + CalculateConstrainOffset();
	}

	protected void Update()
	{
		Vector3 momentum = mMomentum;
		if (pressed || momentum.magnitude < 0.01f)
			return;
		transform.localPosition = transform.localPosition + momentum;
		mMomentum = momentum * 0.5f;
		ConstrainToBounds();
	}
}

public class UIDragCamera : MonoBehaviour
{
	public UIDraggableCamera draggableCamera;

	void OnPress(bool isPressed)
	{
		if (draggableCamera != null)
			draggableCamera.Press(isPressed);
	}

	void OnDrag(Vector2 delta)
	{
		if (draggableCamera != null)
			draggableCamera.Drag(delta);
	}
}

public class UIViewport : MonoBehaviour
{
	public Transform topLeft;
	public Transform bottomRight;
}

public class SpringPosition : MonoBehaviour { }

public static class NGUIMath
{
	// Offset that moves the area inside the rect, or, when the area is the larger, around it.
	public static Vector2 ConstrainRect(Vector2 minRect, Vector2 maxRect, Vector2 minArea, Vector2 maxArea)
	{
		return new Vector2(Constrain(minRect.x, maxRect.x, minArea.x, maxArea.x),
			Constrain(minRect.y, maxRect.y, minArea.y, maxArea.y));
	}

	private static float Constrain(float minRect, float maxRect, float minArea, float maxArea)
	{
		float low = minRect - minArea, high = maxRect - maxArea;
		return Mathf.Clamp(0f, Math.Min(low, high), Math.Max(low, high));
	}
}

public static class NGUITools
{
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T found = t.GetComponent<T>();
			if (found != null)
				return found;
		}
		return null;
	}
}
