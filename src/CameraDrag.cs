/*
 * Pans the main camera by dragging on this object. A press whose ray hits this object starts a
 * drag. Each frame, the camera shifts so the touched point stays under the pointer, and is then
 * clamped to a fixed x/z box. Being the UI fallthrough object sends presses the UI does not handle
 * here.
 */
using UnityEngine;

public class CameraDrag : MonoBehaviour
{
	private bool dragging = false;
	private Vector3 dragStart;
	private Vector3 cameraStart;

	// Use this for initialization
	void Awake()
	{
		UICamera.fallThrough = this.gameObject;
	}



	void OnDestroy()
	{
		if (UICamera.fallThrough == this.gameObject)
		{
			UICamera.fallThrough = null;
		}
	}



	// Update is called once per frame
	void Update()
	{
		if (dragging)
		{
			Ray ourRay = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit ourHitInfo;
			if (Physics.Raycast(ourRay, out ourHitInfo, float.PositiveInfinity))
			{
				if (ourHitInfo.transform == this.transform)
				{
					Vector3 worldTouch = ourHitInfo.point - Camera.main.transform.position;

					// Offsets are kept relative to the camera: if the hit moves from (1,0,2) to
					// (2,0,2), the camera moves by (-1,0,0).
					Camera.main.transform.position += (this.dragStart - worldTouch);
					this.dragStart = worldTouch;
				}
			}

			Vector3 position = Camera.main.transform.position;


			// The clamp runs even when the ray misses, so the camera never leaves the box while
			// dragging.
			position.x = Mathf.Clamp(position.x, -3.5f, 1.7f);
			position.z = Mathf.Clamp(position.z, -5.7f, -1.5f);

			Camera.main.transform.position = position;

		}

	}



	//Called on mouse or touch down
	void OnPress(bool isDown)
	{
		if (isDown)
		{
			Ray ourRay = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit ourHitInfo;
			if (Physics.Raycast(ourRay, out ourHitInfo, float.PositiveInfinity))
			{
				if (ourHitInfo.transform == this.transform)
				{
					this.dragging = true;

					this.dragStart = ourHitInfo.point - Camera.main.transform.position;
				}
			}


		}
		else
		{
			this.dragging = false;
		}
	}
}
