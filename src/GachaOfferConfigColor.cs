/*
 * Tints the attached UIWidget with color when the controller matches type: jewel pricing, coin
 * pricing, or no spins left.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class GachaOfferConfigColor : GachaOfferConfig
{
	public Type type;
	public Color color = Color.white;

	public enum Type
	{
		Jewels,
		Coins,
		NoSpins
	}

	public override void Setup(GachaOfferController controller)
	{
		// When the case doesn't match, nothing is reset and the widget keeps its current colour.
		bool doIt = false;
		switch(type){
			case Type.Jewels:
				if(!controller.willUseCoins) doIt = true;
				break;
			case Type.Coins:
				if(controller.willUseCoins) doIt = true;
				break;
			case Type.NoSpins:
				if(controller.availableSpins == 0) doIt = true;
				break;
		}
		if(doIt){
			GetComponent<UIWidget>().color = color;
		}
	}

}
