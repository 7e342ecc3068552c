using UnityEngine;

namespace App
{
    /// <summary>
    /// Base of the game managers: the names of the scenes they load and unload.
    /// </summary>
    public class GameUtility : MonoBehaviour
    {
        public const string SCENE_LUDO = "SCENE_LUDO_NONVIP";
    }
}
