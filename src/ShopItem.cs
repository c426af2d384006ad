/*
 * Holds the price and lock flag of a buyable prefab, read by the shop buttons.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class ShopItem : MonoBehaviour
{
	public ObscuredBool locked = false;
	public float cost;
}
