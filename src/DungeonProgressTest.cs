/*
 * Animates a DungeonProgress for viewing. A float position moves between -1 and spots.Length + 1:
 * its whole part sets the floor and its fraction the chapter. At either end the direction flips
 * and a new chapter count is picked.
 */
using System;
using UnityEngine;


public class DungeonProgressTest : MonoBehaviour
{
	public DungeonProgress progress;
	protected float min;
	protected float max;
	protected float cur;
	public float speed = .5f;
	protected int numChapters = 10;
	protected float dir = 1;

	void Start()
	{
		if(progress == null){
			progress = GetComponent<DungeonProgress>();
		}
		if(progress == null)
			return;

		min = -1;
		// The range runs past both ends so that SetProgress's clamping gets exercised.
		max = progress.spots.Length + 1;
	}

	void Update()
	{
		if(progress == null)
			return;

		cur += Time.smoothDeltaTime * speed * dir;
		if(cur <= min || cur >= max){
			Debug.LogWarning("switching direction");
			dir *= -1;
			// The integer Random.Range excludes its upper bound, giving 5 to 14 chapters.
			numChapters = UnityEngine.Random.Range(5, 15);
			if(cur < min)
				cur = min;
			else
				cur = max;
			cur += Time.smoothDeltaTime * speed * dir;
		}

		// Example: cur 2.35 with 10 chapters gives floor 3, chapter 4.
		var t = cur - Mathf.Floor(cur);
		progress.SetProgress(Mathf.FloorToInt(cur)+1, Mathf.FloorToInt(t * numChapters)+1, numChapters, false);
	}
}
