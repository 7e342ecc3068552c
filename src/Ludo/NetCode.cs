/*
 * Sends each turn event (pawn move, dice roll, turn change, life lost, pawn sync, game end)
 * through Photon RPCs and applies it in the matching handler. Online, each Notify method targets
 * RpcTarget.All, so the sender runs the same handler as everyone else; offline it calls the
 * handler directly, so both modes share one code path. Handlers forward to LudoMultiplayer,
 * LudoGameManager, Timer and the UI. Values packed into object arrays are read back with ToString
 * and int.Parse rather than casts.
 */
namespace Ludo
{
    using Photon.Pun;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class NetCode : MonoBehaviourPunCallbacks
    {
        public static NetCode Instance;
        /// <summary>
        /// Set after a move is sent and cleared when a turn change arrives, so at most one move
        /// notification leaves this client per turn.
        /// </summary>
        public bool HasMovedThisTurn = false;
         public static int LastMoveTurnIndex;
        NetCode() { }

        void Awake()
        {
            Instance = this;
        }
        public void NotifyOtherPlayersOfPawnMoved(Pawns PawnToMove, int StepsToMove)
        {

            if (HasMovedThisTurn)
                return;
            // Slots: 0 pawn index, 1 steps, 2 owner's player id.
            object[] PawnData = new object[3];
            PawnData[0]=PawnToMove.GetPawnIndex();
            PawnData[1]=StepsToMove;
            PawnData[2]=PawnToMove.OwnerPlayer.PlayerId;

            if (LudoGameManager.PlayingOnline)
                photonView.RPC("OnPawnMovedRemoteEvent", RpcTarget.All, PawnData);
            else
                OnPawnMovedRemoteEvent(PawnData);
            HasMovedThisTurn = true;
        }

        public void NotifyOtherPlayersOfTime( int TimeRemainging)
        {

            if(LudoGameManager.PlayingOnline)
            photonView.RPC("OnTimeUpdateRemoteEvent", RpcTarget.All, TimeRemainging);
            else
            OnTimeUpdateRemoteEvent(TimeRemainging);
        }

        public void NotifyOtherPlayersOfCurrentTurn(int IndexOfCurrentPlayerTurn)
        {
            if(LudoGameManager.PlayingOnline)
            photonView.RPC("OnTurnChangedRemoteEvent", RpcTarget.All, IndexOfCurrentPlayerTurn);

            else
            OnTurnChangedRemoteEvent(IndexOfCurrentPlayerTurn);
        }

        /// <summary>
        /// Carries the roller's id so OnDiceRolledRemoteEvent knows whose turn to skip on a third
        /// six.
        /// </summary>
        public void NotifyOherPlayersOfDiceRolled( int RolledNumber,string ID)
        {

            if(LudoGameManager.PlayingOnline)
            photonView.RPC("OnDiceRolledRemoteEvent", RpcTarget.All, RolledNumber, ID);
            else
            OnDiceRolledRemoteEvent(RolledNumber, ID);
        }

        /// <summary>
        /// Always sent as an RPC, with no offline direct-call path like the other Notify methods.
        /// </summary>
        public void NotifyOtherPlayersOfLifeLost(string PlayerID, int lives)
        {
            photonView.RPC("OnLifeLostRemoteEvent", RpcTarget.All, PlayerID, lives);
        }

        public void SyncPlayerProperties( string PlayerID, int p1Steps, int p2Steps, int p3Steps, int p4Steps)
        {
            // Sized for seven slots but fills 0 to 3 with steps for pawns 1 to 4 and 4 with the
            // owner's id, matching what OnDataUpdateRemoteEvent reads.
            object[] SyncData = new object[7];

            SyncData[0] = p1Steps;
            SyncData[1] = p2Steps;
            SyncData[2] = p3Steps;
            SyncData[3] = p4Steps;
            SyncData[4] = PlayerID;
            
            if (LudoGameManager.PlayingOnline)
                photonView.RPC("OnDataUpdateRemoteEvent", RpcTarget.All, SyncData);
            else
                OnDataUpdateRemoteEvent(SyncData);
        }

        /// <summary>
        /// Each game-completed overload sends an array one longer than its number of ids, with the
        /// count in slot 0; the receiver reads slot 0 as the number of winners and takes that many
        /// ids after it.
        /// </summary>
        public void NotifyOtherPlayersOfGameCompleted(int NoOfPlayersInLobby, string WinnerPlayerID)
        {
            object[] PlayerData = new object[2];
            PlayerData[0] = NoOfPlayersInLobby;
            PlayerData[1] = WinnerPlayerID;

            if (LudoGameManager.PlayingOnline)
                photonView.RPC("OnGameCompletedRemoteEvent", RpcTarget.All, PlayerData);
            else
                OnGameCompletedRemoteEvent(PlayerData);
        }

        public void NotifyOtherPlayersOfGameCompleted(int NoOfPlayersInLobby, string Winner1PlayerID, string Winner2PlayerID)
        {
            object[] PlayerData = new object[3];
            PlayerData[0] = NoOfPlayersInLobby;
            PlayerData[1] = Winner1PlayerID;
            PlayerData[2] = Winner2PlayerID;

            if (LudoGameManager.PlayingOnline)
                photonView.RPC("OnGameCompletedRemoteEvent", RpcTarget.All, PlayerData);
            else
                OnGameCompletedRemoteEvent(PlayerData);
        }


        public void NotifyOtherPlayersOfGameCompleted(int NoOfWinnerPlayers, string WinnerPlayerID, string Winner2PlayerID, string Winner3PlayerID)
        {
            object[] PlayerData = new object[4];
            PlayerData[0] = NoOfWinnerPlayers;
            PlayerData[1] = WinnerPlayerID;
            PlayerData[2] = Winner2PlayerID;
            PlayerData[3] = Winner3PlayerID;

            if (LudoGameManager.PlayingOnline)
                photonView.RPC("OnGameCompletedRemoteEvent", RpcTarget.All, PlayerData);
            else
                OnGameCompletedRemoteEvent(PlayerData);
        }

        public void NotifyOtherPlayersOfGameCompleted(int NoOfWinnerPlayers, string WinnerPlayerID, string Winner2PlayerID, string Winner3PlayerID, string Winner4PlayerID)
        {
            object[] PlayerData = new object[5];
            PlayerData[0] = NoOfWinnerPlayers;
            PlayerData[1] = WinnerPlayerID;
            PlayerData[2] = Winner2PlayerID;
            PlayerData[3] = Winner3PlayerID;
            PlayerData[4] = Winner4PlayerID;

            if (LudoGameManager.PlayingOnline)
                photonView.RPC("OnGameCompletedRemoteEvent", RpcTarget.All, PlayerData);
            else
                OnGameCompletedRemoteEvent(PlayerData);
        }

        /// <summary>
        /// Runs on every client, the mover included, and moves the named player's pawn by the given
        /// steps through LudoMultiplayer.
        /// </summary>
        [PunRPC]
        public void OnPawnMovedRemoteEvent(object[] PawnData)
        {
            int PawnIndex = int.Parse(PawnData[0].ToString()); 
            int StepsMoved = int.Parse(PawnData[1].ToString());
            string PlayerID = PawnData[2].ToString();
            LudoMultiplayer.Instance.MoveOpponentPawn(PlayerID,PawnIndex, StepsMoved);
            // Pauses the turn timer once a move has been announced.
            Timer.Instance.PauseTimer(true);
        }

        [PunRPC]
        public void OnTimeUpdateRemoteEvent(int TimeRemaining)
        {
        }

        [PunRPC]
        public void OnTurnChangedRemoteEvent(int CurrentPlayerTurnIndex)
        {
            // The six counter is cleared only when the turn passes to a different index, so a
            // player who keeps the turn keeps counting sixes.
            if(LudoGameManager.Instance.CurrentPlayerTurnIndex != CurrentPlayerTurnIndex)
            {
                LudoGameManager.Instance.ConsecutiveSixCount = 0;
            }
            LudoMultiplayer.Instance.OnTurnCompleted(CurrentPlayerTurnIndex);
            Timer.Instance.OnTurnUpdated();
            // Re-enables NotifyOtherPlayersOfPawnMoved for the new turn.
            HasMovedThisTurn = false;
        }

        [PunRPC]
        public void OnDiceRolledRemoteEvent(int DiceRolledNumber, string ID)
        {
            SoundsManager.Instance.PlayLudoSound(SoundsManager.LudoSound.DiceRoll);
            // Every client counts sixes from the same broadcast. For rolls 6, 6, 6 by one player
            // the count goes 1, 2, 3 and the third starts the skip; any other number resets it to
            // 0.
            if (DiceRolledNumber == 6)
            {
                LudoGameManager.Instance.ConsecutiveSixCount += 1;

                if (LudoGameManager.Instance.ConsecutiveSixCount == 3)
                {
                    // Skip Player TUrn
                    StartCoroutine(SkipPlayerTurnOn3Six(ID));
                }
            }
            else
            {
                LudoGameManager.Instance.ConsecutiveSixCount = 0;
            }

            // Receives the count after this roll is applied, so 3 on the third six.
            LudoMultiplayer.Instance.DiceRolledRemoteEvent(DiceRolledNumber, LudoGameManager.Instance.ConsecutiveSixCount, ID);
        }

        /// <summary>
        /// Pauses the timer, waits 0.75 seconds, then ends the turn: online, the client whose
        /// LocalPlayer matches the roller's id calls PlayerTurnUpdate, and every other client,
        /// online or offline, calls LocalGameTurnUpdate. The counter is reset afterwards.
        /// </summary>
        IEnumerator SkipPlayerTurnOn3Six(string CurrentPlayerTurnID)
        {
            Timer.Instance.PauseTimer(true);
            yield return new WaitForSeconds(0.75f);
            if(LudoGameManager.PlayingOnline && LudoGameManager.Instance.LocalPlayer.Equals(CurrentPlayerTurnID))
            {
                LudoGameManager.Instance.PlayerTurnUpdate(false, LudoGameManager.Instance.CurrentPlayerTurn.PlayerId);
            }
            else
            {
                LudoGameManager.Instance.LocalGameTurnUpdate(false);
            }
            LudoGameManager.Instance.ConsecutiveSixCount = 0;
            
        }

        [PunRPC]
        public void OnLifeLostRemoteEvent(string LifeLostPlayerID, int LivesRemaining)
        {
            LudoUIManager.Instance.UpdatePlayerLives(LifeLostPlayerID, LivesRemaining);
            LudoMultiplayer.Instance.OnRemotePlayerLifeLost(LifeLostPlayerID, LivesRemaining);
        }

        [PunRPC]
        public void OnGameCompletedRemoteEvent(object[] GameEndData)
        {
            // Number of winner players.
            int NumberOfWinnerPlayers = int.Parse(GameEndData[0].ToString());
            string WinnerPlayerID = "";
            string Winner2PlayerID = "";
            string Winner3PlayerID = "";
            string Winner4PlayerID = "";

            // Counts outside 1 to 4 leave every id empty.
            if (NumberOfWinnerPlayers == 1)
            {
                WinnerPlayerID = GameEndData[1].ToString();
            }
            else if (NumberOfWinnerPlayers == 2)
            {
                WinnerPlayerID = GameEndData[1].ToString();
                Winner2PlayerID = GameEndData[2].ToString();
            }
            else if (NumberOfWinnerPlayers == 3)
            {
                WinnerPlayerID = GameEndData[1].ToString();
                Winner2PlayerID = GameEndData[2].ToString();
                Winner3PlayerID = GameEndData[3].ToString();
            }
            else if (NumberOfWinnerPlayers == 4)
            {
                WinnerPlayerID = GameEndData[1].ToString();
                Winner2PlayerID = GameEndData[2].ToString();
                Winner3PlayerID = GameEndData[3].ToString();
                Winner4PlayerID = GameEndData[4].ToString();
            }

            // Ids beyond the winner count are passed on as empty strings.
            LudoMultiplayer.Instance.OnRemoteGameCompleted(NumberOfWinnerPlayers, WinnerPlayerID, Winner2PlayerID, Winner3PlayerID, Winner4PlayerID);
        }

        [PunRPC]
        public void OnDataUpdateRemoteEvent(object[] SyncData)
        {
            // The first four entries are the steps of pawns 1 to 4, the fifth is their owner's id.
            string PlayerID = SyncData[4].ToString();
            // i is both the pawn index passed to SyncPawnAfterTurn and the slot of that pawn's
            // step count.
            for (int i = 0; i < 4; i++)
            {
                LudoGameManager.Instance.SyncPawnAfterTurn(PlayerID, i, int.Parse(SyncData[i].ToString()));
            }
        }
    }
}
