/*
 * Monster subtype that only adds two height settings.
 */
using UnityEngine;
	

public class Harpy : BaseMonster {


	public float flyHeight = 1.5f;
	public float landingHeight = 0.5f;
}
