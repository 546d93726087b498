/*
 * Base component with empty virtual hooks that subclasses override to adjust an offer view from a
 * GachaOfferController.
 */
using UnityEngine;

public class GachaOfferConfig : MonoBehaviour
{
	public virtual void Setup(GachaOfferController controller){}
	public virtual void SetupIAP(GachaOfferController controller){}
	public virtual void Position(){}
}
