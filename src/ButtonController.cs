using UnityEngine;

/// <summary>
/// A button: a click sends functionName to target (this object when none). Disabled, it ignores
/// clicks, turns its collider off and tints its background with the disabled colour.
/// </summary>
public class ButtonController : MonoBehaviour
{
	public UISprite Background;
	public GameObject target;
	public string functionName;
	public Color disabledColor = Color.gray;

	private bool isEnabled = true;
	private Color? originalColor;

	public void Enable(bool enable)
	{
		isEnabled = enable;
		Collider c = GetComponent<Collider>();
		if (c != null)
			c.enabled = enable;
		if (Background == null)
			return;
		if (originalColor == null)
			originalColor = Background.color;
		Background.color = enable ? originalColor.Value : disabledColor;
	}

	/// <summary>
	/// The next Enable takes the background's colour then as its enabled colour.
	/// </summary>
	public void ForgetOrigonalColors()
	{
		originalColor = null;
	}

	public void SetDisabledColor(Color color)
	{
		disabledColor = color;
	}

	void OnClick()
	{
		if (isEnabled && !string.IsNullOrEmpty(functionName))
			(target != null ? target : gameObject).SendMessage(functionName);
	}
}
