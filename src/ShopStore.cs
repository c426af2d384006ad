/*
 * Groups GameObject arrays for towers, boosts, boost buttons and skill buttons, assigned in the
 * Inspector.
 */
using UnityEngine;

public class ShopStore : MonoBehaviour
{
    public GameObject[] towers;

    public GameObject[] boosts;

    public GameObject[] boostButtons;

    public GameObject[] skillButtons;
}
