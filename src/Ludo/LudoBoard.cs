/*
 * The board as the scene wires it: each colour's movement path (57 squares from its own start, the
 * last six in its home lane), its four home points and four spawn points, and the board image whose
 * sprite follows the colour the local player sits at.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ludo
{
    public class LudoBoard : MonoBehaviour
    {
        /// <summary>
        /// Each Awake overwrites Instance; LudoAI reads the paths through it.
        /// </summary>
        public static LudoBoard Instance;

        /// <summary>
        /// A pawn's step count indexes its path, and LudoAI allows a move only if steps + roll &lt;
        /// Length. With 57 squares, a pawn at step 50 can still move a 6, since 50 + 6 = 56.
        /// </summary>
        [Header("Movement Paths")]
        public GameObject[] RedMovementPath;
        public GameObject[] GreenMovementPath;
        public GameObject[] YellowMovementPath;
        public GameObject[] BlueMovementPath;

        [Header("Home Points")]
        public GameObject[] RedHomePoints;
        public GameObject[] GreenHomePoints;
        public GameObject[] YellowHomePoints;
        public GameObject[] BlueHomePoints;

        [Header("Spawn Points")]
        public GameObject[] RedSpawnPoints;
        public GameObject[] GreenSpawnPoints;
        public GameObject[] YellowSpawnPoints;
        public GameObject[] BlueSpawnPoints;

        /// <summary>
        /// SetBoardImage picks one of the four sprites for BoardImage.
        /// </summary>
        [Header("Board Image")]
        public Image BoardImage;
        public Sprite RedBoardSprite;
        public Sprite GreenBoardSprite;
        public Sprite YellowBoardSprite;
        public Sprite BlueBoardSprite;

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// The getters return the arrays themselves, so a caller writing into one changes the
        /// board's own path.
        /// </summary>
        public GameObject[] GetRedMovementPath() { return RedMovementPath; }

        public GameObject[] GetGreenMovementPath() { return GreenMovementPath; }

        public GameObject[] GetYellowMovementPath() { return YellowMovementPath; }

        public GameObject[] GetBlueMovementPath() { return BlueMovementPath; }

        public GameObject[] GetRedHomePoints() { return RedHomePoints; }

        public GameObject[] GetGreenHomePoints() { return GreenHomePoints; }

        public GameObject[] GetYellowHomePoints() { return YellowHomePoints; }

        public GameObject[] GetBlueHomePoints() { return BlueHomePoints; }

        public GameObject[] GetRedSpawnPoints() { return RedSpawnPoints; }

        public GameObject[] GetGreenSpawnPoints() { return GreenSpawnPoints; }

        public GameObject[] GetYellowSpawnPoints() { return YellowSpawnPoints; }

        public GameObject[] GetBlueSpawnPoints() { return BlueSpawnPoints; }

        /// <summary>
        /// A colour outside the four cases leaves the sprite as it was.
        /// </summary>
        public void SetBoardImage(Player.TeamColor Color)
        {
            switch (Color)
            {
                case Player.TeamColor.Red:
                    BoardImage.sprite = RedBoardSprite;
                    break;

                case Player.TeamColor.Green:
                    BoardImage.sprite = GreenBoardSprite;
                    break;

                case Player.TeamColor.Yellow:
                    BoardImage.sprite = YellowBoardSprite;
                    break;

                case Player.TeamColor.Blue:
                    BoardImage.sprite = BlueBoardSprite;
                    break;
            }
        }
    }
}
