/*
 * Converts between grid cells and world positions on the x/z plane.
 */
using UnityEngine;

namespace Assets.Source.Scripts.HelpTools {
	public class PositionTools{

			public static Vector3 PositionToWorld(Position2 pos, float height) {
				// Returns the cell centre. With Metric 1, cell (2,4) maps to (2.5, height, 4.5).
				return new Vector3(pos.X *Const.Metric +Const.Metric /2, height, 
				                   pos.Y*Const.Metric+Const.Metric/2);
			}

			public static Position2 WorldToPosition(Vector3 pos) {
				// Both values are cast to int before dividing, so positions truncate. With Metric
				// 1, (2.7, y, 4.2) gives cell (2,4).
				return new Position2((int) pos.x / (int)Const.Metric, (int) pos.z / (int)Const.Metric);
			}

	}
}
