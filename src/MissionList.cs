/*
 * Builds a vertical list of mission buttons seen through a draggable camera and bounds how far
 * that camera scrolls. Setup sets the title, the side art by affinity, the completion count and
 * the camera's start position. It then destroys any earlier buttons and creates one per data
 * model, stacking each below the last and pointing its drag handles at this camera. The header
 * sets maxY and the lowest button sets minY, which CalculateConstrainOffset uses to keep the view
 * inside the list. While the tutorial runs, new missions get the glow and the others are disabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionList : UIDraggableCamera
{
	public UILabel missionLabel;
	public UILabel completionLabel;
	public UISprite backgroundSide;
	public Transform listRoot;
	public Transform missionButtonPrefab;

	public GameObject tutorialGlow;

	private IList<Transform> missionButtonInstances;
	private float minY;
	private float maxY;
	public float headerSize;

	// Use this for initialization
	protected override void Start()
	{
		base.Start();
	}

	/// <summary>
	/// Maps the camera's viewport corners from pixels to world space and converts minY and maxY
	/// from the parent's local space, so NGUIMath.ConstrainRect can return the offset that pulls
	/// the view back inside the list.
	/// </summary>
	public override Vector3 CalculateConstrainOffset()
	{
		Vector3 bottomLeft = new Vector3(this.GetComponent<Camera>().rect.xMin * Screen.width, this.GetComponent<Camera>().rect.yMin * Screen.height, 0f);
		Vector3 topRight = new Vector3(this.GetComponent<Camera>().rect.xMax * Screen.width, this.GetComponent<Camera>().rect.yMax * Screen.height, 0f);

		//in pixels
		bottomLeft = GetComponent<Camera>().ScreenToWorldPoint(bottomLeft);
		topRight = GetComponent<Camera>().ScreenToWorldPoint(topRight);

		Vector3 minConstraints = transform.parent.TransformPoint(new Vector3(0f, minY, 0f));
		Vector3 maxConstraints = transform.parent.TransformPoint(new Vector3(0f, maxY, 0f));

		return NGUIMath.ConstrainRect(minConstraints, maxConstraints, bottomLeft, topRight);
	}

	public void Setup(string title, Affinity affinity, IList<MissionDataModel> dataModels, int total, bool worldEnd)
	{

		this.missionLabel.SetLocalizationParameters(title);

		switch (affinity)
		{
			case Affinity.Neutral: this.backgroundSide.spriteName = "MissionList-Side-Neutral"; break;
			case Affinity.Water: this.backgroundSide.spriteName = "MissionList-Side-Water"; break;
			case Affinity.Earth: this.backgroundSide.spriteName = "MissionList-Side-Earth"; break;
			case Affinity.Fire: this.backgroundSide.spriteName = "MissionList-Side-Fire"; break;
			case Affinity.Death: this.backgroundSide.spriteName = "MissionList-Side-Death"; break;
		}

		//portrait x changes based on the sides of the camera -> have camera.aspect
		//portrait y changes based on the sides of the camera -> have camera.orthographicSize
		Vector3 offset = new Vector3(
				this.GetComponent<Camera>().orthographicSize / this.transform.parent.localScale.x * this.GetComponent<Camera>().aspect,
				this.GetComponent<Camera>().orthographicSize / this.transform.parent.localScale.y,
				0f);

		//compute max y
		this.maxY = (missionLabel.relativeSize.y - 1) * this.missionLabel.transform.localScale.y;

		//move up to offset the label so it is below the top of the list
		this.transform.localPosition = new Vector3(0, -offset.y + this.maxY + this.headerSize, 0);

		// When the first model is the next unplayed mission (one past the highest completed id),
		// it isn't counted; e.g. 5 models out of 12 reads 4 of 12.
		if (UserProfileManager.instance.UserProfile.stats.highestMissionId + 1 == dataModels[0].id)
		{
			this.completionLabel.SetLocalizationParameters(dataModels.Count - 1, total);
		}
		else
		{
			this.completionLabel.SetLocalizationParameters(dataModels.Count, total);
		}

		if (this.missionButtonInstances != null)
		{
			foreach (Transform t in this.missionButtonInstances)
			{
				GameObject.Destroy(t.gameObject);
			}

			this.missionButtonInstances = null;
		}

		float offsetY = 20.0f;
		float distance = 0f;
		// The index counts down from the model count, so the first button gets the highest number.
		int index = dataModels.Count;
		bool isMythic = false;

		this.missionButtonInstances = new List<Transform>();

		foreach (MissionDataModel dataModel in dataModels)
		{
			//Instantiate the mission button
			var mission = (Transform)Instantiate(this.missionButtonPrefab);
			//Add the mission button to the list root
			this.listRoot.MakeChild(mission);

			MissionListItemController missionItemController = mission.GetComponent<MissionListItemController>();
			missionItemController.ChangeDataModel(dataModel, index);
			this.missionButtonInstances.Add(mission);

			// The first model is flagged as the region's end only when every mission of the region
			// is listed.
			if (dataModels.Count == total && dataModel == dataModels[0])
			{
				missionItemController.regionEnd = true;

				if (worldEnd)
				{
					missionItemController.worldEnd = true;
				}
			}

			//tell every drag camera which draggable camera to move
			foreach (UIDragCamera c in missionItemController.GetComponentsInChildren<UIDragCamera>())
			{
				c.draggableCamera = this;
			}

			distance = missionItemController.GetHeight();
			// A mission that follows a boss mission gets 15 extra units of gap; isMythic carries
			// the previous item's boss flag into the next pass.
			if (isMythic)
			{
				distance = distance + 15f;
			}

			if (dataModel.bossFlag == 1)
			{
				isMythic = true;
			}
			else
			{
				isMythic = false;
			}

			offsetY -= distance;
			mission.localPosition = new Vector3(mission.localPosition.x, offsetY, mission.localPosition.z);
			index--;

			if (!TutorialState.IsDone && TutorialState.CurrentStep != TutorialState.Step.MissionSelect2Preload)
			{
				if (missionItemController.IsNew)
				{
					this.tutorialGlow.SetActive(true);
					this.tutorialGlow.SetChildrenActiveRecursively(true);
					var backgroundTransform = missionItemController.GetComponent<ButtonController>().Background.transform;
					backgroundTransform.parent.MakeChild(this.tutorialGlow.transform);
					this.tutorialGlow.transform.localPosition = new Vector3(0, 0, 0);
				}
				else
				{
					missionItemController.GetComponent<Collider>().enabled = false;
					missionItemController.GetComponent<ButtonController>().Enable(false);
				}
			}
		}

		// The bottom bound lies one last-item height below the last button, raised by 15 units.
		minY = offsetY - distance + 15f;
	}
}
