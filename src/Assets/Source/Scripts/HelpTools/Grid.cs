/*
 * Draws the board's cell lines in the Scene view at height Const.Height, so the grid can be seen
 * while editing.
 */
using UnityEngine;

using Assets.Source.Scripts.HelpTools;

namespace Assets.Source.Scripts.HelpTools {
	public class Grid:MonoBehaviour{

		// Конструктор. Игровое поле.

		private void OnDrawGizmos()
		{
			Gizmos.color = Color.red;
			
			// There are Length+1 lines along z and Width+1 lines along x. With the defaults that
			// is 16 and 10 lines, which outline all 135 cells.
			for (int i = 0; i <= Const.Length; i++)
			{
				Gizmos.DrawLine(new Vector3(i*Const.Metric, Const.Height, 0), new Vector3(i*Const.Metric, Const.Height, Const.Width*Const.Metric));
			}
			
			for (int i = 0; i <= Const.Width; i++)
			{
				Gizmos.DrawLine(new Vector3(0, Const.Height, i*Const.Metric), new Vector3(Const.Length*Const.Metric, Const.Height, i*Const.Metric));
			}
		}
	}
}
