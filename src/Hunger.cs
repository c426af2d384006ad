/*
 * Overrides route building to take paths from GetBrownianBridge.
 */
using Assets.Source.Scripts.HelpTools;
using UnityEngine;

public class Hunger : AdditionalMonster
{
	protected override void SetPath (Position2 from)
	{
		_path = _findWay.GetBrownianBridge(from);
		_pathCounter = 0;
	}
}
