/*
 * Represents one board square laid out with a GridLayoutGroup: it tracks which pawns stand on it,
 * parents them under itself and resizes the grid cells to fit their number. Adding a pawn checks
 * whether it kills pawns of other teams there, which scores points for the mover, raises the
 * static OnPawnKilledEvent and sends each victim back under its owner.
 */
namespace Ludo
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    [RequireComponent(typeof(GridLayoutGroup))]
    public class PathSquare : MonoBehaviour
    {
        /// <summary>
        /// Safe squares never collect pawns to kill.
        /// </summary>
        public bool IsASafeSquare;
        public List<Pawns> PawnsOnThisSquare;
        public GridLayoutGroup Grid;

        public static OnPawnKilledDelegate OnPawnKilledEvent;

        public List<Pawns> GetPawnsOnThisSquare()
        {
            return PawnsOnThisSquare;
        }

        private void Start()
        {
            Grid = GetComponent<GridLayoutGroup>();

            if (Grid == null)
            {
                Debug.LogError("Grid Layout Group is needed but was not found on " + gameObject.name + ".");
                return;
            }
        }

        /// <summary>
        /// The pawn joins the list before the kill check, which relays out after each removal, and
        /// it is parented and laid out last. It is never its own victim, since kills require a
        /// different team color. Returns true if at least one pawn was killed.
        /// </summary>
        public bool AddPawnOnThisSquare(Pawns PawnToAdd, int PawnKillingScore)
        {
            PawnsOnThisSquare.Add(PawnToAdd);
            bool PawnKilled = CheckForPawnsKilled(PawnToAdd, PawnKillingScore);
            PawnToAdd.transform.SetParent(transform);
            UpdatePawnsOffsetAndSize();
            return PawnKilled;
        }

        /// <summary>
        /// Moves the pawn back under its owner player's transform and resets its anchors, pivot,
        /// scale and 40 by 70 size, the same size a lone pawn gets on a square.
        /// </summary>
        public void RemovePawnFromThisSquare(Pawns PawnToRemove)
        {
            PawnsOnThisSquare.Remove(PawnToRemove);
            PawnToRemove.transform.SetParent(PawnToRemove.OwnerPlayer.transform);
            RectTransform PawnTransform = PawnToRemove.GetRectTransform();
            PawnTransform.anchorMin = new Vector2(0, 1);
            PawnTransform.anchorMax = new Vector2(0, 1);
            PawnTransform.pivot = new Vector2(0.5f, 0.5f);
            PawnTransform.anchoredPosition = GetComponent<RectTransform>().anchoredPosition;
            PawnTransform.localScale = new Vector3(1, 1, 1);
            PawnTransform.sizeDelta = new Vector2(40, 70);
            UpdatePawnsOffsetAndSize();
        }

        /// <summary>
        /// Moves a pawn between squares without any kill check, for syncing positions after a turn.
        /// </summary>
        public void SyncPawnSquaresAfterTurn(Pawns Pawn, PathSquare PreviousPath)
        {
            PreviousPath.PawnsOnThisSquare.Remove(Pawn);
            PawnsOnThisSquare.Add(Pawn);
            Pawn.transform.SetParent(transform);
            UpdatePawnsOffsetAndSize();
        }

        /// <summary>
        /// Shrinks cells as pawns pile up; every cell size keeps a height of 1.75 times the width,
        /// for example 40 by 70 or 22 by 38.5. Negative vertical spacing overlaps rows, and above
        /// eight pawns the grid switches to three columns. An empty square keeps its last layout.
        /// </summary>
        void UpdatePawnsOffsetAndSize()
        {
            int NumberOfPawns = PawnsOnThisSquare.Count;

            if (NumberOfPawns == 1)
            {
                Grid.cellSize = new Vector2(40, 70);
                Grid.spacing = new Vector2(0, 0);
                Grid.constraintCount = 2;
            }

            if (NumberOfPawns == 2)
            {
                Grid.cellSize = new Vector2(30, 52.5f);
                Grid.spacing = new Vector2(3f, 0);
                Grid.constraintCount = 2;
            }
            if (NumberOfPawns == 3 || NumberOfPawns == 4)
            {
                Grid.cellSize = new Vector2(30, 52.5f);
                Grid.spacing = new Vector2(3f, -15);
                Grid.constraintCount = 2;
            }
            if (NumberOfPawns == 5 || NumberOfPawns == 6)
            {
                Grid.cellSize = new Vector2(25, 43.75f);
                Grid.spacing = new Vector2(4f, -20);
                Grid.constraintCount = 2;
            }
            if (NumberOfPawns == 7 || NumberOfPawns == 8)
            {
                Grid.cellSize = new Vector2(22, 38.5f);
                Grid.spacing = new Vector2(5f, -23);
                Grid.constraintCount = 2;
            }
            if (NumberOfPawns > 8)
            {
                Grid.cellSize = new Vector2(22, 38.5f);
                Grid.spacing = new Vector2(0, -25);
                Grid.constraintCount = 3;
            }
        }

        bool CheckForPawnsKilled(Pawns PawnAddedToSquare, int PawnKillingScore)
        {
            // Victims are gathered first and removed afterwards, since RemovePawnFromThisSquare
            // changes PawnsOnThisSquare.
            List<Pawns> PawnsToRemove = new List<Pawns>();
            bool PawnsKilled = false;

            if (!IsASafeSquare)
            {
                for (int i = 0; i < PawnsOnThisSquare.Count; i++)
                {
                    Pawns Pawn = PawnsOnThisSquare[i];
                    if (PawnAddedToSquare.OwnerPlayer.GetTeamColor() != Pawn.OwnerPlayer.GetTeamColor())
                    {
                        PawnsToRemove.Add(Pawn);
                    }
                }
            }

            if (PawnsToRemove.Count != 0)
            {
                foreach (Pawns Pawn in PawnsToRemove)
                {
                    // Each candidate must also pass LudoAI.CanKillPawn. Every kill adds
                    // PawnKillingScore once, so landing on two killable pawns scores it twice.
                    if (Pawn != null && LudoAI.CanKillPawn(this, Pawn.OwnerPlayer.GetTeamColor(), PawnAddedToSquare.OwnerPlayer.GetTeamColor()))
                    {
                        LudoGameManager.Instance.GameDataManager.AddPlayerScore(PawnAddedToSquare.OwnerPlayer, PawnKillingScore);
                        LudoUIManager.Instance.UpdatePlayerScore(PawnAddedToSquare.OwnerPlayer);
                        OnPawnKilledEvent(Pawn);
                        RemovePawnFromThisSquare(Pawn);
                        PawnsKilled = true;
                    }
                    else
                    {
                        print("Pawn cannot be killed");
                    }
                }
                PawnsToRemove.Clear();
            }
            return PawnsKilled;
        }

        /// <summary>
        /// Signature of OnPawnKilledEvent; it receives the killed pawn.
        /// </summary>
        public delegate void OnPawnKilledDelegate(Pawns PawnsKilled);
    }
}
