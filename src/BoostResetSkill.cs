/*
 * When sent ApplySkill, this shortens every boost button's lockTime by time seconds.
 */
using UnityEngine;

public class BoostResetSkill : MonoBehaviour
{
	public float time;

	void ApplySkill ()
	{
		foreach ( GameObject bgo in AppState.XmlSerializer.shopStore.boostButtons )
			bgo.GetComponent<BuyAndHoldButton>().lockTime -= time;
	}
}
