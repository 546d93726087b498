using UnityEngine;

/// <summary>
/// Tints its target sprite while this object is pressed, so a tap here looks like a press on it.
/// </summary>
public class ButtonHighlight : MonoBehaviour
{
	public UISprite target;
	public Color pressedColor = Color.gray;

	private Color normalColor;

	public void SetTarget(UISprite sprite)
	{
		target = sprite;
		normalColor = sprite.color;
	}

	void OnPress(bool isPressed)
	{
		if (enabled && target != null)
			target.color = isPressed ? pressedColor : normalColor;
	}
}
