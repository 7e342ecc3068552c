/*
 * The clickable die of one colour. A click rolls only while the turn waits for a roll, and only on
 * the die of the player whose turn it is: offline the current player's colour (never a bot's), online
 * the local player's, who always sits at Red. The value is kept for the pawns' click checks.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Ludo
{
    public class Dice : MonoBehaviour, IPointerClickHandler
    {
        public Player.TeamColor DiceColor;

        private int DiceRandom;

        public int GetDiceRandom() { return DiceRandom; }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (LudoGameManager.Instance.CurrentGameState != LudoGameManager.GameState.TurnRollingDice)
            {
                return;
            }

            Player CurrentPlayer = LudoGameManager.Instance.CurrentPlayerTurn;

            if (LudoGameManager.PlayingOnline)
            {
                if (DiceColor != Player.TeamColor.Red || CurrentPlayer != LudoGameManager.Instance.LocalPlayer)
                {
                    return;
                }
            }
            else if (DiceColor != CurrentPlayer.GetTeamColor() ||
                     (LudoGameManager.SelectedGameMode == E_GameType.PlayBots && CurrentPlayer != LudoGameManager.Instance.LocalPlayer))
            {
                return;
            }

            RollDice();
        }

        /// <summary>
        /// Rolls for the current player; a bot's turn comes here straight from LudoAI.
        /// </summary>
        public void RollDice()
        {
            // Leaving TurnRollingDice keeps the die from rolling twice in one turn.
            LudoGameManager.Instance.SetGameState(LudoGameManager.GameState.WaitingForAction);
            DiceRandom = LudoGameManager.Instance.GameDataManager.GetDiceRandom();
            LudoUIManager.Instance.EnableDice(LudoGameManager.Instance.CurrentPlayerTurn);
            NetCode.Instance.NotifyOherPlayersOfDiceRolled(DiceRandom, LudoGameManager.Instance.CurrentPlayerTurn.PlayerId);
        }
    }
}
