/*
 * Draws a floor-progress map and keeps a marker on it. Start puts one scaled copy of baseDotLine
 * between each pair of consecutive spots. SetProgress then recolours those segments and swaps the
 * spot icons. It also stretches curDotLine along the current segment in proportion to the chapter
 * and moves youAreHere to its end. FocusOnProgress pans focusRoot toward the marker and the spots
 * around it. Until Start has built the segments, dotLine is empty and SetProgress only snaps the
 * marker onto a spot.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


public class DungeonProgress : MonoBehaviour
{
	public Transform[] spots;
	public Transform youAreHere;
	public Transform focusRoot;
	public UILabel label;
	/// <summary>
	/// 1-based index of the floor last requested; stays -1 until SetProgress first runs.
	/// </summary>
	public int floor = -1;
	public int chapter;
	public int numChapters;
	/// <summary>
	/// Equals the number of segments between spots. FocusOnProgress uses it to test whether a spot
	/// follows the current floor.
	/// </summary>
	public int numFloors
	{
		get{
			return spots.Length - 1;
		}
	}

	/// <summary>
	/// Entry k is the segment running from spots[k] to spots[k+1], built in Start.
	/// </summary>
	protected List<Transform> dotLine = new List<Transform>();
	public Transform baseDotLine;
	public Transform curDotLine;
	/// <summary>
	/// Taken from baseDotLine's Y scale. Segment and progress-line lengths are rounded down to
	/// multiples of it.
	/// </summary>
	protected float dotSize;

	public Affinity affinity;
	public int missionId;

	/// <summary>
	/// Looks up the dungeon mission by id and records its id and affinity. It then passes the
	/// mission's floor and chapter data to the overload below.
	/// </summary>
	public void SetProgress(int dungeonMissionId, bool fullyCompleted = false)
	{
		Debug.LogWarning("Fullycomplete: " + fullyCompleted);
		var dm = DataModel.current.specialDungeonMissionDMsById[dungeonMissionId];
		this.missionId = dungeonMissionId;
		this.affinity = dm.affinity;
		SetProgress(dm.floor, dm.chapter, dm.numChapters, fullyCompleted);
	}

	/// <summary>
	/// Floor last drawn with full recolouring. A later call on the same floor skips the per-spot
	/// sprite loop and only moves the progress line and marker.
	/// </summary>
	protected int cachedFloor = -1;
	public void SetProgress(int floorIndex, int chapter, int numChaptersInFloor, bool isCompleted)
	{
		// Anything below floor 1 is shown as chapter 1 of 2 on floor 1. That gives zero width, so
		// the marker sits at the first spot.
		if(floorIndex < 1){
			floorIndex = 1;
			chapter = 1;
			numChaptersInFloor = 2;
		}
		// Past the last spot, the map pins to the last spot with a single chapter.
		if(floorIndex > spots.Length){
			floorIndex = spots.Length;
			chapter = numChaptersInFloor = 1;
		}

		this.chapter = chapter;
		this.numChapters = numChaptersInFloor;
		this.floor = floorIndex;

		if(label != null){
			// The label gets the requested values before the completion override below. The text
			// keeps the real floor while the map shows completion.
			label.SetLocalizationParameters(floorIndex, chapter, numChaptersInFloor);
		}

		// A completed run is drawn at the last spot, which has no outgoing segment.
		if(isCompleted){
			Debug.LogWarning("Showing as floor completed");
			floorIndex = spots.Length;
			chapter = numChaptersInFloor = 1;
		}

		// The segment leaving the current floor's spot. It is null on the last spot, because there
		// are only spots.Length - 1 segments.
		Transform dot = null;
		if(floorIndex - 1 < dotLine.Count){
			dot = dotLine[floorIndex-1];
		}


		if(cachedFloor != floorIndex){
			Debug.LogWarning("Changing floors to " + floorIndex);
			int i = 0;
			foreach(var spot in spots)
			{
				i++;
				if(i-1 < dotLine.Count){
					var sprite = dotLine[i-1].GetComponent<UISprite>();
					// Segments before the current floor copy curDotLine's colour and sprite; the
					// rest copy baseDotLine's. With floorIndex 3, segments 0 and 1 take the
					// curDotLine look.
					var protoSprite = (i < floorIndex ? curDotLine : baseDotLine).GetComponent<UISprite>();
					sprite.color = protoSprite.color;
					sprite.spriteName = protoSprite.spriteName;
				}

				var spotSprite = spot.GetComponent<UISprite>();
				if(spotSprite != null){
					// Spots up to and including the current floor get the ON icon.
					spotSprite.spriteName = (i <= floorIndex ? "iconFloorBossON" : "iconFloorBossOFF");
				}
			}
			if(dot != null){
				// Lays curDotLine over the current segment, so scaling its X below grows it along
				// that segment.
				curDotLine.localPosition = dot.localPosition;
				curDotLine.localRotation = dot.localRotation;
			}
			cachedFloor = floorIndex;
		}

		if(dot != null){

			// Covered share is (chapter - 1) / numChaptersInFloor of the segment length. Example:
			// chapter 3 of 4 on a 200-long segment gives 100. With dotSize 12 the line is drawn 96
			// long, but the marker uses the unrounded 100.
			float width = (chapter - 1) * dot.localScale.x / numChaptersInFloor;

			curDotLine.localScale = new Vector3(Mathf.Floor(width / dotSize) * dotSize, dotSize, 1);
			if(youAreHere != null){
				youAreHere.localPosition = curDotLine.localPosition + curDotLine.right * width;
			}
		} else if(youAreHere != null){
			// With no segment to follow, the marker snaps straight onto the floor's spot.
			youAreHere.localPosition = spots[floorIndex - 1].localPosition;
		}

	}

	/// <summary>
	/// Averages the marker and nearby spots, maps the average into focusRoot's space and negates
	/// it. Moving focusRoot by that amount brings the point to its origin.
	/// </summary>
	public void FocusOnProgress(bool inAnimated)
	{
		if(youAreHere == null) return;
		if(focusRoot == null) return;

		var focusPoints = new List<Vector3>();
		focusPoints.Add(youAreHere.localPosition);
		// spots[floor - 1] is the current floor's spot, so floor - 2 is the one before it.
		if(floor > 1)
			focusPoints.Add(spots[floor-2].localPosition);
		if(floor <= numFloors) {
			// The next spot is added twice, which pulls the average toward it.
			focusPoints.Add(spots[floor].localPosition);
			focusPoints.Add(spots[floor].localPosition);
		}

		var average = focusPoints[0];
		for(int i=1; i<focusPoints.Count; i++)
			average += focusPoints[i];
		average *= 1f / focusPoints.Count;

		// The points are local to youAreHere's parent. They go through world space to reach
		// focusRoot's frame.
		average = youAreHere.parent.TransformPoint(average);
		average = focusRoot.InverseTransformPoint(average);
		average *= -1;
		average.z = 0;

		if(inAnimated == false){
			focusRoot.localPosition = average;
		} else {
			// Stops any running tween on focusRoot so two tweens don't both drive localPosition.
			Holoville.HOTween.HOTween.Kill(focusRoot.transform);
			// Speed is 1300 units per second, capped at 0.65 s. Example: 650 away takes 0.5 s;
			// anything from 845 on takes 0.65 s.
			float distance = (focusRoot.localPosition - average).magnitude;
			float travelTime = distance / 1300f; //1300 pixels per second
			float maxDur = 0.65f; //max time it should take to get there
			float dur = Mathf.Min(travelTime, maxDur); //don't let animation take too long
			Holoville.HOTween.HOTween.To(focusRoot, dur, new Holoville.HOTween.TweenParms().Prop("localPosition", average).Ease(Holoville.HOTween.EaseType.EaseOutSine));
		}
	}

	public void Start()
	{
		dotSize = baseDotLine.transform.localScale.y;
		int i=0; foreach(var spot in spots){
			// The last spot has no successor, so it makes no segment.
			if(i+1 >= spots.Length)
				continue;
			var nextSpot = spots[i+1];
			var t = nextSpot.localPosition - spot.localPosition;
			// Rotates the clone to point from this spot toward the next one.
			var quat = QuatMath.RotateToVector(t);


			var newSlice = Instantiate(baseDotLine.gameObject, spot.localPosition, quat) as GameObject;
			dotLine.Add(newSlice.transform);
			baseDotLine.transform.parent.MakeChild(newSlice.transform);
			// Length is rounded down to a multiple of dotSize. Example: a gap of 130 with dotSize
			// 12 gives 120.
			newSlice.transform.localScale = new Vector3(Mathf.Floor(t.magnitude / dotSize) * dotSize, dotSize, 1);

			i++;
		}
	}

}
