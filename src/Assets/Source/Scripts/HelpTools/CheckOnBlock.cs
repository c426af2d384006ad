/*
 * Tests whether a tower on a given cell would cut off the route from a start cell. It marks that
 * cell in the shared Const.GroundArray, runs one path search, then sets the cell back to false.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Source.Scripts.HelpTools {
	public class CheckOnBlock:MonoBehaviour{
		/// <summary>
		/// One path finder is shared by every call. Each call overwrites _path.
		/// </summary>
		private static readonly Assets.Source.Scripts.MoveTools.FindWay FindWay = new Assets.Source.Scripts.MoveTools.FindWay();
		private static List<Vector3> _path = null;

		public static bool Check(Position2 from, Position2 posTower){
			Const.GroundArray[posTower.X, posTower.Y] = true;
			_path = FindWay.GetWay(from);
			Const.GroundArray[posTower.X, posTower.Y] = false;
			if (_path.Count == 0) {
				return false; // Blocked
			} else {
				return true; // Free
			}
		}
	}
}
