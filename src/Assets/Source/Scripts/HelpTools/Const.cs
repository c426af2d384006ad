/*
 * Holds the shared board settings: a 15 by 9 grid of 1-unit cells, and one bool per cell in
 * GroundArray.
 */
using UnityEngine;

namespace Assets.Source.Scripts.HelpTools {
	public class Const{
		// Конструктор. Информация об игровом поле.
		
		public static int Length = 15;
		public static int Width = 9;
		public static float Metric = 1f;
		public static float Height = 0.01f;
		
		/// <summary>
		/// The array is sized once, when the class is first used. Changing Length or Width later
		/// does not resize it.
		/// </summary>
		public static bool[,] GroundArray = new bool[Const.Length, Const.Width];
	}
}
