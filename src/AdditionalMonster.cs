/*
 * A monster that places itself only once the current wave reaches WaveToAppear, 30 by default;
 * before that, Place does nothing.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class AdditionalMonster : BaseMonster {

	public ObscuredInt WaveToAppear = 30;

	protected override void Place()
	{
		if(AppState.CurrentWave >= WaveToAppear)
		{
			base.Place ();
		}
	}
	
}
