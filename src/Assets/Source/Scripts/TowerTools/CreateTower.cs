/*
 * Holds a static HoldTower GameObject and a lazily created CreateTower. Instance builds the object
 * with the private constructor on first access and returns that same object afterwards. HoldTower
 * is static, so it is shared no matter which instance is used.
 */
using UnityEngine;
using Assets.Source.Scripts.TowerTools;
using Assets.Source.Scripts.HelpTools;

namespace Assets.Source.Scripts.TowerTools
{
    public class CreateTower : MonoBehaviour
    {
        private static CreateTower _instance;
        private CreateTower()
        {

        }
        public static GameObject HoldTower { get; set; }

        public static CreateTower Instance
        {
            get { return _instance ?? (_instance = new CreateTower()); }
        }

        public void Switch()
        {
            if (HoldTower == null)
                return;
            Position2 cell = PositionTools.WorldToPosition(EngineScript.MouseWorldCoords);
            if (cell.X < 0 || cell.Y < 0 || cell.X >= Const.GroundArray.GetLength(0) || cell.Y >= Const.GroundArray.GetLength(1) || Const.GroundArray[cell.X, cell.Y])
                return;
            Position2 spawn = PositionTools.WorldToPosition(GameObject.Find("Spawn").transform.position);
            if (!CheckOnBlock.Check(spawn, cell))
                return;
            HoldTower.transform.position = PositionTools.PositionToWorld(cell, Const.Height);
            HoldTower.SendMessage("Place", SendMessageOptions.DontRequireReceiver);
            HoldTower = null;
        }

    }
}
