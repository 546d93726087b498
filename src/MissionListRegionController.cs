/*
 * Controls one region marker on the mission map. Awake records where the marker and building rest
 * and hides the building. SetRegionDataModel sizes the label. AddMission or SkipMission is called
 * for each mission, then NoMoreMissions sorts the list and hides the region if it has none.
 * SetZoomed moves the label, marker, button and building between the map and zoomed views, either
 * through a HOTween Sequence or at once. A click on the region button asks the scene's
 * MissionListController to focus this region.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class MissionListRegionController : MonoBehaviour 
{
    public Transform cameraTarget;
    public UILabel label;
    public UISprite labelBackground;
    public Transform button;
    public Transform marker;
    public Transform building;

    private RegionDataModel dataModel;
	private List<MissionDataModel> missions = new List<MissionDataModel>();
    private Vector3 markerLocation;
    private Vector3 buildingNormalLocation;
    private Vector3 buildingHiddenLocation;
    /// <summary>
    /// Counts both added and skipped missions, so it can be larger than the stored list.
    /// </summary>
    private int totalMissionCount;
    private bool worldEnd;

    public bool WorldEnd
    {
        get { return worldEnd; }
        set { worldEnd = value; }
    }

    void OnRegionButton()
    {
        (FindObjectOfType(typeof(MissionListController)) as MissionListController).FocusRegion(this);
    }

    void Awake()
    {
        markerLocation = marker.localPosition;
        buildingNormalLocation = building.localPosition;
        // The hidden spot is one unit below the rest position. The building starts there and
        // inactive until a focused zoom brings it up.
        buildingHiddenLocation = buildingNormalLocation + new Vector3(0.0f, -1.0f, 0.0f);
        building.localPosition = buildingHiddenLocation;
        building.gameObject.SetActive(false);
        building.gameObject.SetChildrenActiveRecursively(false);
    }

    public void SetRegionDataModel(RegionDataModel dataModel)
    {
        this.dataModel = dataModel;
        
        label.text = dataModel.name;
        
        Vector3 labelBackgroundScale = labelBackground.transform.localScale;
        // The label width sets the background and collider sizes. A relativeSize.x of 10 gives a
        // background x scale of 10 * 22 + 50 = 270 and a collider x scale of 0.025.
        labelBackground.transform.localScale = new Vector3(label.relativeSize.x * 22.0f + 50.0f, labelBackgroundScale.y, labelBackgroundScale.z);

        Transform boxCollider = GetComponentInChildren<Collider>().transform;
        boxCollider.localScale = new Vector3(label.relativeSize.x / 400.0f, boxCollider.localScale.y, boxCollider.localScale.z);
    }

    public RegionDataModel GetRegionDataModel()
    {
        return dataModel;
    }

    public void AddMission(MissionDataModel mission)
    {
        missions.Add(mission);
        totalMissionCount++;
    }

    /// <summary>
    /// Counts the mission toward the total without storing it.
    /// </summary>
    public void SkipMission(MissionDataModel mission)
    {
        totalMissionCount++;
    }

    /// <summary>
    /// Must be called after the last AddMission. The sort puts higher ids first, so ids 3 and 7 end
    /// up as 7, then 3.
    /// </summary>
    public void NoMoreMissions()
    {
        missions.Sort
        (
            delegate (MissionDataModel x, MissionDataModel y)
            {
                return y.id - x.id;
            }
        );

        // A region with no playable missions is turned off entirely.
        if (missions.Count == 0)
        {
            gameObject.SetActive(false);
            gameObject.SetChildrenActiveRecursively(false);
        }
    }

    public List<MissionDataModel> GetMissions()
    {
        return missions;
    }

    public int GetTotalMissionCount()
    {
        return totalMissionCount;
    }

    public void MakeActiveRegion()
    {
        marker.GetComponentInChildren<Animation>().Play();
    }

    public void SetZoomed(bool focused, bool zoomed, Sequence sequence)
    {
        float alpha;
        Vector3 markerEndLocation;
        Vector3 buildingEndLocation = Vector3.zero;

        // Zooming fades the label out, drops the marker one unit and hides the button. Only the
        // focused region raises its building.
        if (zoomed)
        {
            alpha = 0.0f;
            markerEndLocation = markerLocation + new Vector3(0.0f, -1.0f, 0.0f);
            button.gameObject.SetActive(false);
            button.gameObject.SetChildrenActiveRecursively(false);
            if (focused)
            {
                buildingEndLocation = buildingNormalLocation;
                building.gameObject.SetActive(true);
                building.gameObject.SetChildrenActiveRecursively(true);
            }
        }
        else
        {
            alpha = 1.0f;
            markerEndLocation = markerLocation;
            // The button comes back only for regions that have missions, which keeps empty regions
            // unclickable.
            if (missions.Count != 0)
            {
                button.gameObject.SetActive(true);
                button.gameObject.SetChildrenActiveRecursively(true);
            }
            if (focused)
            {
                buildingEndLocation = buildingHiddenLocation;
            }
        }

        if (sequence != null)
        {
            // Every tween is inserted at time 0 and lasts one second, so all of them run together.
            sequence.Insert(0.0f, HOTween.To(label, 1.0f, "alpha", alpha));
            sequence.Insert(0.0f, HOTween.To(labelBackground, 1.0f, "alpha", alpha));
            sequence.Insert(0.0f, HOTween.To(marker.transform, 1.0f, "localPosition", markerEndLocation));
            if (focused)
            {
                Tweener buildingTweener = HOTween.To(building.transform, 1.0f, "localPosition", buildingEndLocation);
                sequence.Insert(0.0f, buildingTweener);
                // When zooming out, the building is turned off only after its tween has sunk it.
                if (!zoomed)
                {
                    buildingTweener.onComplete =
                        delegate ()
                        {
                            building.gameObject.SetActive(false);
                            building.gameObject.SetChildrenActiveRecursively(false);
                        };
                }
            }
        }
        else
        {
            // Without a sequence, the same end state is applied at once.
            label.alpha = alpha;
            labelBackground.alpha = alpha;
            marker.transform.localPosition = markerEndLocation;
            if (focused)
            {
                building.transform.localPosition = buildingEndLocation;
                if (!zoomed)
                {
                    building.gameObject.SetActive(false);
                    building.gameObject.SetChildrenActiveRecursively(false);
                }
            }
        }
    }

    public void DisableForTutorial()
    {
        // A later SetZoomed call sets the alphas back to 0 or 1, but it leaves the collider
        // disabled.
        button.GetComponent<Collider>().enabled = false;
        label.alpha = 0.5f;
        labelBackground.alpha = 0.5f;
    }
}
