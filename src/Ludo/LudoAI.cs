/*
 * The move rules that the turn logic asks about, and the bots' plain choices. A pawn in its spawn
 * area enters only on a six; a pawn on the board moves only if the roll does not pass the last
 * square of its path. A pawn can be killed on any square that is not safe, by another colour.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ludo
{
    public static class LudoAI
    {
        public static List<Pawns> HasPlayerAnyMoveablePawns(Player player, int RolledNumber)
        {
            List<Pawns> ValidPawns = new List<Pawns>();

            foreach (GameObject item in player.Pawns)
            {
                Pawns pawn = item.GetComponent<Pawns>();

                if (CanMoveThisPawn(pawn, RolledNumber))
                {
                    ValidPawns.Add(pawn);
                }
            }
            return ValidPawns;
        }

        public static bool CanMoveThisPawn(Pawns Pawn, int RolledNumber)
        {
            if (Pawn.GetHasPawnFinished())
            {
                return false;
            }

            if (!Pawn.IsInitialized)
            {
                return RolledNumber == 6;
            }

            return Pawn.GetStepsMoved() + RolledNumber < GetMovementPath(Pawn.OwnerPlayer.GetTeamColor()).Length;
        }

        public static bool HasInitializedPawns(Player player)
        {
            foreach (GameObject item in player.Pawns)
            {
                Pawns pawn = item.GetComponent<Pawns>();

                if (pawn.IsInitialized && !pawn.GetHasPawnFinished())
                {
                    return true;
                }
            }
            return false;
        }

        public static bool CanKillPawn(PathSquare Square, Player.TeamColor VictimColor, Player.TeamColor KillerColor)
        {
            return !Square.IsASafeSquare && VictimColor != KillerColor;
        }

        /// <summary>
        /// A pawn that kills comes first; otherwise the pawn furthest along, the first one on a tie.
        /// </summary>
        public static Pawns GetBestPawnToMove(List<Pawns> ValidPawns, int RolledNumber)
        {
            Pawns BestPawn = ValidPawns[0];

            foreach (Pawns pawn in ValidPawns)
            {
                if (WillKillPawn(pawn, RolledNumber))
                {
                    return pawn;
                }

                if (GetProgress(pawn) > GetProgress(BestPawn))
                {
                    BestPawn = pawn;
                }
            }
            return BestPawn;
        }

        /// <summary>
        /// The bot whose turn it is rolls its own die.
        /// </summary>
        public static void OnBotTurnStarted()
        {
            Player Bot = LudoGameManager.Instance.CurrentPlayerTurn;

            foreach (Dice dice in Object.FindObjectsOfType<Dice>())
            {
                if (dice.DiceColor == Bot.GetTeamColor())
                {
                    dice.RollDice();
                    return;
                }
            }
        }

        static int GetProgress(Pawns Pawn)
        {
            return Pawn.IsInitialized ? Pawn.GetStepsMoved() + 1 : 0;
        }

        static bool WillKillPawn(Pawns Pawn, int RolledNumber)
        {
            Player.TeamColor Color = Pawn.OwnerPlayer.GetTeamColor();
            int Target = Pawn.IsInitialized ? Pawn.GetStepsMoved() + RolledNumber : 0;
            PathSquare Square = GetMovementPath(Color)[Target].GetComponent<PathSquare>();

            foreach (Pawns other in Square.GetPawnsOnThisSquare())
            {
                if (CanKillPawn(Square, other.OwnerPlayer.GetTeamColor(), Color))
                {
                    return true;
                }
            }
            return false;
        }

        static GameObject[] GetMovementPath(Player.TeamColor Color)
        {
            switch (Color)
            {
                case Player.TeamColor.Green:
                    return LudoBoard.Instance.GetGreenMovementPath();

                case Player.TeamColor.Yellow:
                    return LudoBoard.Instance.GetYellowMovementPath();

                case Player.TeamColor.Blue:
                    return LudoBoard.Instance.GetBlueMovementPath();

                default:
                    return LudoBoard.Instance.GetRedMovementPath();
            }
        }
    }
}
