/*
 * Holds a static HoldTower GameObject and a lazily created CreateTower. Instance builds the object
 * with the private constructor on first access and returns that same object afterwards. HoldTower
 * is static, so it is shared no matter which instance is used.
 */
using UnityEngine;
using Assets.Source.Scripts.TowerTools;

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

    }
}
