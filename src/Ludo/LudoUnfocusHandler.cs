/*
 * When the app regains focus during an online game, asks the other clients in the Photon room for
 * the current game state and applies their reply. OnApplicationFocus decides whether a sync is
 * needed and starts the SyncData coroutine, which shows a loading canvas, sends RequestSyncData
 * and waits up to DataWaitTime seconds for SyncedData to turn true. Each other client answers with
 * RecieveSyncData, which only the named requester applies.
 */
namespace Ludo
{
    using Photon.Pun;
    using System;
    using System.Collections;
    using UnityEngine;

    public class LudoUnfocusHandler : MonoBehaviourPunCallbacks
    {
        public static LudoUnfocusHandler Instance;
        /// <summary>
        /// ApplicationFocused remembers the last focus state seen; SyncedData is set by
        /// RecieveSyncData and ends the wait in SyncData.
        /// </summary>
        bool ApplicationFocused, SyncedData;
        public GameObject LoadingCanvas;
        readonly float DataWaitTime = 3f;
        DateTime RequestTime, RecieveTime;

        private void Awake()
        {
            Instance = this;
        }

        private void OnApplicationFocus(bool focus)
        {
            if (LudoGameManager.PlayingOnline)
            {
                // Reacts only to a change from unfocused to focused; since ApplicationFocused
                // starts false, the first focus event of an online session also triggers a sync.
                if (focus && !ApplicationFocused)
                {
                    // The early returns below skip the assignment to ApplicationFocused at the
                    // end, so it stays false and the next focus event checks again.
                    if(!PhotonNetwork.IsConnected)
                    {
                        return;
                    }
                    if (PhotonNetwork.CurrentRoom.PlayerCount == 1)
                    {
                        return;
                    }
                    if (LoadingCanvas.activeInHierarchy)
                    {
                        return;
                    }

                    // A room flagged complete starts unloading the scene, and execution still
                    // continues to the game-state check below.
                    if(PhotonNetwork.CurrentRoom.CustomProperties[LudoUtility.GAME_COMPLETED].ToString().Equals("true"))
                    {
                        StartCoroutine(LudoGameManager.Instance.UnloadScene());
                    }

                    if (LudoGameManager.Instance.CurrentGameState == LudoGameManager.GameState.GameFinished)
                    {
                        return;
                    }
                    // Cleared before the coroutine starts so a reply to an earlier request does
                    // not end the new wait.
                    SyncedData = false;
                    StartCoroutine(SyncData());

                }
                ApplicationFocused = focus;
            }
        }

        IEnumerator SyncData()
        {
            // Loading Canvas
            LudoUIManager.Instance.EnableLoadingCanvas();
            // Save requesttime
            RequestTime = DateTime.Now;
            // Sends an RPC Call to the other players to ask for data sync.
            photonView.RPC("RequestSyncData", RpcTarget.Others, PhotonNetwork.LocalPlayer.UserId);
            float ElapsedTime = 0;
            
            // Ends on the first reply or once about 3 seconds of frame time have accumulated,
            // whichever comes first.
            while (!SyncedData && ElapsedTime <= DataWaitTime)
            {
                ElapsedTime += Time.deltaTime;
                yield return null;
            }
            LudoUIManager.Instance.DisableLoadingCanvas();
        }

        [PunRPC]
        void RequestSyncData(string RequestorID)
        {
            // Slot 0 is the game state; when finished, 1 is the winner count, 2 the count of tied
            // leaders and 3 to 6 the winner ids; otherwise 4 is the current turn's player id, 5
            // the turn time remaining and 6 the turn index. Unfilled slots stay null.
            object[] PlayerData = new object[10];

            // Sends GameState
            PlayerData[0] = LudoGameManager.Instance.CurrentGameState;

            if (LudoGameManager.Instance.CurrentGameState == LudoGameManager.GameState.GameFinished)
            {
                // Sends data who won the game.
                // Only Checked in MultiplayerSetup.OnRemoteGameCompleted
                // Send Winner
                var Winners = LudoGameManager.Instance.GameDataManager.GetWinnerPlayers();
                // Counts how many winners at the front of the list share the top score. For scores
                // 10, 10, 5 the loop compares 10 with 10, moves to i = 1 and WinnerPoints = 2,
                // then stops at 10 versus 5; for 10, 10 it breaks at i = 1 with 2.
                int WinnerPoints = 1;
                int i = 0;
                if (Winners.Count != 1)
                {
                    while (Winners[i].GetCurrentScore() == Winners[i + 1].GetCurrentScore())
                    {
                        i += 1;
                        WinnerPoints += 1;

                        if (i == Winners.Count - 1)
                            break;
                    }

                }
                PlayerData[1] = Winners.Count;
                PlayerData[2] = WinnerPoints;

                if (Winners.Count >= 1)
                {
                    PlayerData[3] = Winners[0].PlayerId;
                }
                if (Winners.Count >= 2)
                {
                    PlayerData[4] = Winners[1].PlayerId;
                }
                if (Winners.Count >= 3)
                {
                    PlayerData[5] = Winners[2].PlayerId;
                }
                if (Winners.Count >= 4)
                {
                    PlayerData[6] = Winners[3].PlayerId;
                }
            }
            else
            {
                // Sends current turn
                PlayerData[4] = LudoGameManager.Instance.CurrentPlayerTurn.PlayerId;
                // Sends timer ElapsedTime
                PlayerData[5] = Timer.Instance.TurnTimeRemaining;
                //Sending PlayerTurnIndex
                PlayerData[6] = LudoGameManager.Instance.CurrentPlayerTurnIndex;
            }
            // Goes to every other client with the requester's id attached; each of them but the
            // requester ignores it.
            photonView.RPC("RecieveSyncData", RpcTarget.Others, RequestorID, PlayerData);
        }

        [PunRPC]
        void RecieveSyncData(string RequestorID, object[] SyncData)
        {
            RecieveTime = DateTime.Now;

            if (!RequestorID.Equals(PhotonNetwork.LocalPlayer.UserId))
            {
                return;
            }

            if (int.Parse(SyncData[0].ToString()) == (int)LudoGameManager.GameState.GameFinished)
            {
                // Already finished locally, so only the wait is ended; later replies stop here
                // too.
                if(LudoGameManager.Instance.CurrentGameState == LudoGameManager.GameState.GameFinished)
                {
                    SyncedData = true;
                    return;
                }

                // Received winner array
                int NumberOfWinnerPlayers = int.Parse(SyncData[1].ToString());
                

                // Winner slots the sender did not fill arrive as null and become empty strings.
                string WinnerPlayerID = SyncData[3] != null ? SyncData[3].ToString() : "";
                string Winner2PlayerID = SyncData[4] != null ? SyncData[4].ToString() : "";
                string Winner3PlayerID = SyncData[5] != null ? SyncData[5].ToString() : "";
                string Winner4PlayerID = SyncData[6] != null ? SyncData[6].ToString() : "";

                LudoMultiplayer.Instance.OnRemoteGameCompleted(NumberOfWinnerPlayers, WinnerPlayerID, Winner2PlayerID, Winner3PlayerID, Winner4PlayerID);
                
            }
            else
            {
                // Received game still active
                            
                string CurrentPlayerTurnID = SyncData[4].ToString();
                // Slot 5 holds the sender's remaining turn time, despite the variable name.
                float CurrentTimeElapsed = float.Parse(SyncData[5].ToString());
                int PlayerTurnIndex = int.Parse(SyncData[6].ToString());
                // Set Current Turn Player
                LudoGameManager.Instance.CurrentPlayerTurnIndex = PlayerTurnIndex;

                // The turn time ran out while this client was away, so the master client advances
                // the turn.
                if (CurrentTimeElapsed <= 0)
                {
                    if (PhotonNetwork.IsMasterClient)
                    {
                        LudoGameManager.Instance.HostUpdateTurn(false);
                    }
      
                }

                // Only while a turn is in progress, and only when it belongs to someone else, is
                // the current turn player replaced by id and the game flow rechecked.
                if (LudoGameManager.Instance.CurrentGameState == LudoGameManager.GameState.TurnRollingDice || LudoGameManager.Instance.CurrentGameState == LudoGameManager.GameState.TurnSelectingPawn)
                {
                    // Stuffs that have changed
                    // Current Player turn
                    if (!CurrentPlayerTurnID.Equals(PhotonNetwork.LocalPlayer.UserId))
                    {
                        foreach (Player player in LudoGameManager.Instance.Players)
                        {
                            if (player.PlayerId == CurrentPlayerTurnID)
                            {
                                LudoGameManager.Instance.CurrentPlayerTurn = player;
                                break;
                            }
                        }

                        LudoMultiplayer.Instance.CheckGameFlow();
                    }
                }
            }
            SyncedData = true;
            print("Recieved Sync Data");
        }
    }
}
