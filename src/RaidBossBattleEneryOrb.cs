/*
 * Sets one energy orb's look and button state from three flags, checked in order. Without enough
 * energy the orb is empty and disabled. If it is not selected it is dimmed. If it is selected but
 * not first it looks normal, and the first selection gets the ON background. Particles emit only
 * while the orb is part of the selection.
 */
using UnityEngine;


public class RaidBossBattleEneryOrb : MonoBehaviour
{
	public UILabel orbLabel;
	public UISprite backgroundSprite;
	public GameObject energyBall;
	public UISprite ballIcon;

	public void UpdateUI(bool enoughEnergy, bool partOfSelection, bool firstSelection){

		var particles = GetComponentsInChildren<ParticleSystem> ();
		foreach (var ps in particles)
			ps.enableEmission = partOfSelection;

		ButtonController b = GetComponent<ButtonController>();
		b.ForgetOrigonalColors();
		b.SetDisabledColor(Color.white);
		// The energy check comes first, so an orb without enough energy is drawn empty even when
		// it is part of the selection.
		if (enoughEnergy == false) {
			orbLabel.color = Color.gray;
			ballIcon.color = Color.white;
			backgroundSprite.spriteName = "BEpanelAtkPwr_OFF";
			ballIcon.spriteName = "iconBE_EMPTY";
			b.Enable(false);
		} else if (partOfSelection == false) {
			orbLabel.color = Color.grey;
			ballIcon.color = Color.gray;
			backgroundSprite.spriteName = "BEpanelAtkPwr_OFF";
			ballIcon.spriteName = "iconBE_ON";
			b.Enable(true);
		} else if (firstSelection == false) {
			orbLabel.color = Color.white;
			ballIcon.color = Color.white;
			backgroundSprite.spriteName = "BEpanelAtkPwr_OFF";
			ballIcon.spriteName = "iconBE_ON";
			b.Enable(true);
		} else {
			orbLabel.color = Color.white;
			ballIcon.color = Color.white;
			backgroundSprite.spriteName = "BEpanelAtkPwr_ON";
			ballIcon.spriteName = "iconBE_ON";
			b.Enable(true);
		}

	}


}
