using UnityEngine;

namespace Assets.Source.Scripts.HelpTools {
	public class Position2{
	
		// Положение 0-ве, специальные команды для перевода в положение на сцене, координаты в клетках
		public int X;
		public int Y;
	
		public Position2(int x, int y) {
			X = x;
			Y = y;
		}

		public Position2() : this(0, 0) {}
	
		public override string ToString() {
			Vector3 pos = PositionTools.PositionToWorld(this, HelpTools.Const.Height);
			return string.Format("[Position2: X={0}, Y={1}] == [Vector3: {2}, {3}, {4}]", X, Y, pos.x, pos.y, pos.z);			
		}
	}
}
