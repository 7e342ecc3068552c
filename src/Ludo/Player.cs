/*
 * Holds one seat's identity, colour, score and four pawns, and passes turn-related changes on to
 * those pawns. Start collects the first four child objects as the pawns, so setup calls that loop
 * over Pawns, such as SetPawnsLocation and SetPawnsIndexes, need Start to have run first. Each
 * pawn's AddStepsMoved writes its per-pawn step count here.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Ludo
{
    public class Player : MonoBehaviour
    {
        public string PlayerId;

        public string PlayerName;

        public TeamColor PlayerTeamColor;

        public GameObject Dice;

        public GameObject[] Pawns;

        public Image[] Sprites;

        public int CurrentScore;

        public int NumberOfPawnsFinished;

        /// <summary>
        /// Copies of each pawn's MovedSteps, written by Pawns.AddStepsMoved for PawnIndex 1 to 4.
        /// </summary>
        public int Pawn1MovedSteps;

        public int Pawn2MovedSteps;

        public int Pawn3MovedSteps;

        public int Pawn4MovedSteps;

        public int Lives = 3;

        public enum TeamColor
        {
            Red,

            Green,

            Yellow,

            Blue
        }

        public Player()
        {
            CurrentScore = 0;

            Pawn1MovedSteps = 0;
            Pawn2MovedSteps = 0;
            Pawn3MovedSteps = 0;
            Pawn4MovedSteps = 0;
        }

        public TeamColor GetTeamColor() { return PlayerTeamColor; }

        public int GetNumberOfPawnsFinished() { return NumberOfPawnsFinished; }

        public int GetCurrentScore() { return CurrentScore; }

        public int GetLivesRemainging() { return Lives; }

        public void AddNumberOfPawnsFinished() { NumberOfPawnsFinished++; }

        /// <summary>
        /// Sets the score and raises any negative value to 0; UpdatePlayerScore adds without this
        /// floor.
        /// </summary>
        public void SetPlayerScore(int Score)
        {
            CurrentScore = Score;
            if (CurrentScore < 0)
            {
                CurrentScore = 0;
            }
        }

        public void UpdatePlayerScore(int Score)
        {
            CurrentScore += Score;
        }

        public void TurnSkipped()
        {
            ToggleTurnIndicators(false);
        }

        private void Start()
        {
            // The first four children must be the pawns. Each is renamed from the colour and its
            // 1-based number, e.g. "Blue Pawn 3".
            Pawns = new GameObject[4];

            for (int i = 0; i < 4; i++)
            {
                transform.GetChild(i).gameObject.name = PlayerTeamColor.ToString() + " Pawn " + (i + 1);
                Pawns[i] = transform.GetChild(i).gameObject;
            }
        }

        public void SetColor(TeamColor Color)
        {
            PlayerTeamColor = Color;
        }

        public void SetPawnSprites(Sprite PawnSprite)
        {
            for (int i = 0; i < 4; i++)
            {
                // Besides the sprite, each pawn's anchors are set to the top-left corner (0,1), so
                // later anchoredPosition values are measured from there. The loop expects four
                // entries in Sprites and four children.
                Sprites[i].sprite = PawnSprite;

                //Setting starting anchors to top left.
                transform.GetChild(i).GetComponent<RectTransform>().anchorMin = new Vector2(0, 1);
                transform.GetChild(i).GetComponent<RectTransform>().anchorMax = new Vector2(0, 1);
            }
        }

        public void DisableRaycast()
        {
            foreach (var item in Sprites)
            {
                item.raycastTarget = false;
            }
        }

        public void SetPawnsLocation(GameObject[] SpawningPoints)
        {
            // Only the first spawn point is checked. Each of the four pawns then takes the
            // anchored position of the spawn point with the same index.
            if (SpawningPoints[0].GetComponent<RectTransform>() == null)
            {
                print("Spawning points null");
                return;
            }

            for (int i = 0; i < 4; i++)
            {
                Pawns[i].GetComponent<RectTransform>().anchoredPosition = SpawningPoints[i].GetComponent<RectTransform>().anchoredPosition;
            }
        }

        public void SetPawnsIndexes()
        {
            for (int i = 0; i < 4; i++)
            {
                // Indexes run from 1 to 4, matching what Pawns.AddStepsMoved and the home-point
                // lookups expect.
                Pawns[i].GetComponent<Pawns>().SetIndex(i + 1);
            }
        }

        /// <summary>
        /// Gets the all pawns ready to move if not finished already.
        /// This method is called at the start of the player turn.
        /// </summary>
        public void OnPlayerTurn()
        {
            foreach (var pawn in Pawns)
            {
                if (pawn.GetComponent<Pawns>().HasPawnFinished == false)
                {
                    // Finished pawns get no Activated trigger.
                    pawn.GetComponent<Pawns>().animator.SetTrigger("Activated");
                }
            }
        }

        public void ToggleTurnIndicators(bool Toggle)
        {
            foreach (var item in Pawns)
            {
                // Inactive and finished pawns are skipped. When turning on, pawns with 0 to 55
                // steps are moved last among their siblings, so Unity UI draws them above the
                // others.
                if (item.activeSelf == true)
                {
                    if (item.GetComponent<Pawns>().HasPawnFinished == false)
                    {
                        if (Toggle)
                        {
                            Pawns temp = item.GetComponent<Pawns>();

                            if (temp.GetStepsMoved() >= 0 && temp.GetStepsMoved() <= 55)
                            {
                                temp.transform.SetAsLastSibling();
                            }
                        }
                        item.GetComponentInChildren<PawnTurnHighlights>().ToggleTurnIndicators(Toggle);
                    }
                }
            }
        }

        /// <summary>
        /// Gets called if there are more than 1 valid pawns.
        /// </summary>
        /// <param name="ValidPawns"></param>
        public void ToggleIndicatorsAfterDiceRoll(List<Pawns> ValidPawns)
        {
            // Unlike ToggleTurnIndicators, this visits every pawn, active or finished. It lights
            // only the pawns in ValidPawns and switches the rest off.
            foreach (var item in Pawns)
            {
                Pawns p = item.GetComponent<Pawns>();

                if (ValidPawns.Contains(p)) { item.GetComponentInChildren<PawnTurnHighlights>(true).ToggleTurnIndicators(true); }
                else { item.GetComponentInChildren<PawnTurnHighlights>(true).ToggleTurnIndicators(false); }
            }
        }
    }
}
