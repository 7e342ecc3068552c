/*
 * Runs a Ludo match in Unity: it spawns player objects, walks pawns along colour-specific board
 * paths, keeps scores, chooses whose turn is next and ends the game. A forward move goes from
 * MoveRemotePlayerPawn to MovePawn and then to MovePawnToLocation. Kills arrive through
 * PathSquare.OnPawnKilledEvent and finishes through PawnFinishedEvent; both are subscribed in
 * Start and removed in OnDestroy. Turns advance with GetNextPlayerTurn over Players and are
 * broadcast through NetCode along with each player's pawn step counts. At the end, players are
 * appended to FinishedPlayers in rank order, and CheckForWinningPlayer sets GameFinished and sends
 * their names.
 */
using App;
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Ludo
{
    public class LudoGameManager : GameUtility
    {
        /// <summary>
        /// Assigned in Awake, so it stays null until this manager has awoken and then points at the
        /// most recently awoken instance.
        /// </summary>
        public static LudoGameManager Instance { get; private set; } = null;
        /// <summary>
        /// When this is null, OnPawnFinishes counts finished pawns on the player itself; MovePawn
        /// and OnPawnKilled call it without checking.
        /// </summary>
        public LudoGameDataManager GameDataManager;
        /// <summary>
        /// GameFinished is the state that the turn methods, MoveRemotePlayerPawn and
        /// OnTimeLimitCompleted test to stop further play.
        /// </summary>
        public GameState CurrentGameState = GameState.WaitingForGameToStart;

        [Header("Prefabs")]
        public Player PlayerPrefab;
        public GameObject Parent;

        [Header("Sprites")]
        public Sprite Pawn_RedSprite;
        public Sprite Pawn_GreenSprite;
        public Sprite Pawn_YellowSprite;
        public Sprite Pawn_BlueSprite;

        [Header("Pawn Movement")]
        public float PawnForwardStepTime;
        public float PawnNextStepDelay;
        /// <summary>
        /// Seconds spent on each square while a killed pawn walks back toward its spawn point.
        /// </summary>
        public float PawnBackwardStepTime;

        [Header("Scores")]
        public int PawnKillingScore;
        /// <summary>
        /// Added to the owner's score each time one of their pawns finishes.
        /// </summary>
        public int PawnFinishedScore;
        /// <summary>
        /// Points per square moved; a move of 5 squares with a value of 2 adds 10, and a kill
        /// subtracts the same rate times the killed pawn's steps.
        /// </summary>
        public int PawnMovedScore;

        [Header("Connected Players")]
        public int PlayersToSpawn;
        /// <summary>
        /// Turn order is the order of this array, and CurrentPlayerTurnIndex indexes into it, not
        /// into ActivePlayers.
        /// </summary>
        public Player[] Players;
        /// <summary>
        /// Players still competing; a player is removed once four of their pawns have finished.
        /// </summary>
        public List<Player> ActivePlayers;
        /// <summary>
        /// Ranking in order: earlier entries finished first, and later additions rank lower.
        /// </summary>
        public List<Player> FinishedPlayers;
        public List<Player> DisconnectedPlayers;
        public Player LocalPlayer;
        public Player RemotePlayer;

        [Header("Game Turns")]
        public int CurrentPlayerTurnIndex;
        public Player CurrentPlayerTurn;
        public int ConsecutiveSixCount;

        /// <summary>
        /// Static, so it is read by the static PlayingOnline without needing an instance.
        /// </summary>
        public static E_GameType SelectedGameMode;
        /// <summary>
        /// Static delegates outlive any manager instance, which is why Start adds and OnDestroy
        /// removes this manager's handlers.
        /// </summary>
        public static OnPawnHasFinished PawnFinishedEvent;
        public static OnGameCompleted GameCompletedEvent;

        public delegate void OnPawnHasFinished(Pawns FinishedPawn);
        public delegate void OnGameCompleted(List<Player> WinningPlayers);

        /// <summary>
        /// Values run from 0 upward in declaration order; GameIntializing shares the value 0, so a
        /// comparison against either name matches the same state.
        /// </summary>
        public enum GameState
        {
            WaitingForGameToStart = 0,
            GameStarted,
            TurnStarted,
            TurnRollingDice,
            TurnSelectingPawn,
            TurnWaitingForPawnToFinishMoving,
            TurnWaitingForOpponent,
            GameFinished,
            WaitingForAction,
            None,
            // The loading delay before the first turn runs in WaitingForGameToStart.
            GameIntializing = WaitingForGameToStart
        }

        /// <summary>
        /// Inserts at the front, so the most recently disconnected player is always
        /// DisconnectedPlayers[0].
        /// </summary>
        public void AddDisconnectedPlayer(Player player)
        {
            DisconnectedPlayers.Insert(0, player);
        }

        /// <summary>
        /// The setter is empty, so assigning this property has no effect; the value always reflects
        /// ActivePlayers.Count.
        /// </summary>
        public int PlayersRemaining { get { return ActivePlayers.Count; } private set { } }

        /// <summary>
        /// Awake runs before any Start, so other objects can reach Instance from their own Start.
        /// </summary>
        protected void Awake()
        {
            Instance = this;
        }

        protected void Start()
        {
            PawnFinishedEvent += OnPawnFinishes;
            PathSquare.OnPawnKilledEvent += OnPawnKilled;
        }

        /// <summary>
        /// Unsubscribing keeps the static events from calling into a destroyed manager, and it
        /// prevents duplicate handlers when the scene is loaded again.
        /// </summary>
        private void OnDestroy()
        {
            PawnFinishedEvent -= OnPawnFinishes;
            PathSquare.OnPawnKilledEvent -= OnPawnKilled;
        }

        /// <param name="PlayerToSpawn">Prefab</param>
        public Player SpawnPlayer(Player PlayerToSpawn, Player.TeamColor PlayerTeamColor, Sprite PawnSprites, GameObject[] PawnSpawningPoints)
        {
            // Returns null instead of spawning, so callers must check the result.
            if (PlayerToSpawn == null || PawnSpawningPoints == null)
            {
                print("No Player to spawn or Spawning points not found");
                return null;
            }

            // The spawned object is a copy of the prefab parented under Parent; SetParent keeps
            // the world transform by default, so scale and position are reset to local defaults
            // afterwards.
            Player newPlayer = Instantiate(PlayerToSpawn);
            newPlayer.transform.SetParent(this.Parent.transform);

            newPlayer.GetComponent<RectTransform>().localScale = Vector3.one;
            newPlayer.GetComponent<RectTransform>().localPosition = Vector3.zero;

            // The colour is set first, followed by sprites, pawn positions and indexes.
            newPlayer.SetColor(PlayerTeamColor);
            newPlayer.SetPawnSprites(PawnSprites);
            newPlayer.SetPawnsLocation(PawnSpawningPoints);
            newPlayer.SetPawnsIndexes();

            return newPlayer;
        }

        /// <summary>
        /// Any colour other than Red, Green or Yellow falls through to the blue sprite.
        /// </summary>
        public Sprite GetPawnSprite(Player.TeamColor color)
        {
            if (color == Player.TeamColor.Red)
            {
                return Pawn_RedSprite;
            }
            else if (color == Player.TeamColor.Green)
            {
                return Pawn_GreenSprite;
            }
            else if (color == Player.TeamColor.Yellow)
            {
                return Pawn_YellowSprite;
            }
            else
            {
                return Pawn_BlueSprite;
            }
        }

        #region GAME MANAGER METHODS

        public void SetGameState(GameState newGameState)
        {
            CurrentGameState = newGameState;
        }

        /// <summary>
        /// A step count of -1 marks a failed dice roll and is rejected. Otherwise the owner's
        /// colour selects the movement path, and a colour outside the four known ones moves
        /// nothing.
        /// </summary>
        public void MoveRemotePlayerPawn(Pawns PawnToMove, int StepsToMove)
        {
            if (CurrentGameState == GameState.GameFinished)
            {
                print("Game has completed.");
                return;
            }

            if (StepsToMove == -1)
            {
                Debug.LogError("Dice Random is invalid.");
                return;
            }

            GameObject[] path;

            if (PawnToMove.OwnerPlayer.GetTeamColor() == Player.TeamColor.Red)
            {
                path = LudoBoard.Instance.GetRedMovementPath();
                MovePawn(PawnToMove, StepsToMove, path);
            }

            if (PawnToMove.OwnerPlayer.GetTeamColor() == Player.TeamColor.Green)
            {
                path = LudoBoard.Instance.GetGreenMovementPath();
                MovePawn(PawnToMove, StepsToMove, path);
            }

            if (PawnToMove.OwnerPlayer.GetTeamColor() == Player.TeamColor.Yellow)
            {
                path = LudoBoard.Instance.GetYellowMovementPath();
                MovePawn(PawnToMove, StepsToMove, path);
            }

            if (PawnToMove.OwnerPlayer.GetTeamColor() == Player.TeamColor.Blue)
            {
                path = LudoBoard.Instance.GetBlueMovementPath();
                MovePawn(PawnToMove, StepsToMove, path);
            }
        }

        /// <summary>
        /// A pawn with 0 steps is first snapped onto Path[0], the entry square, before it advances.
        /// </summary>
        protected void MovePawn(Pawns PawnToMove, int StepsToMove, GameObject[] Path)
        {
            if (PawnToMove.GetStepsMoved() == 0)
                PawnToMove.GetRectTransform().anchoredPosition = Path[0].GetComponent<RectTransform>().anchoredPosition;

            // The move runs only while the pawn's step count is within the path length.
            if (PawnToMove.GetStepsMoved() <= Path.Length)
            {
                MovePawnToLocation(PawnToMove, StepsToMove, Path);
            }

            // The score is added whether or not the move branch above ran; for example, 3 steps at
            // PawnMovedScore 4 adds 12.
            int score = StepsToMove * PawnMovedScore;
            GameDataManager.AddPlayerScore(PawnToMove.OwnerPlayer, score);
        }

        private void MovePawnToLocation(Pawns PawnToMove, int Steps, GameObject[] Path)
        {
            if (Path == null)
                Debug.LogError("Path not found by Pawn.");

            // The pawn is taken off the square at its current step index before moving, so that
            // square no longer lists it as an occupant.
            Path[PawnToMove.GetStepsMoved()].GetComponent<PathSquare>().RemovePawnFromThisSquare(PawnToMove);
            PawnToMove.MovePawnToNextLocation(Steps, Path);
        }

        /// <summary>
        /// Invokes every handler on the static PawnFinishedEvent, including this manager's
        /// OnPawnFinishes.
        /// </summary>
        public void CallPawnFInishedEvent(Pawns Pawn)
        {
            PawnFinishedEvent(Pawn);
        }

        /// <summary>
        /// Uses the finished-pawn count minus one as the home-slot index, so the count must already
        /// include this pawn: with 1 finished the pawn goes to slot 0, and with 2 finished it goes
        /// to slot 1.
        /// </summary>
        protected void SetPawnAtHomePoint(Pawns PawnToMove)
        {
            GameObject[] path;
            int number = PawnToMove.OwnerPlayer.GetNumberOfPawnsFinished();

            if (PawnToMove.OwnerPlayer.GetTeamColor() == Player.TeamColor.Red)
            {
                path = LudoBoard.Instance.GetRedHomePoints();
                PawnToMove.GetRectTransform().anchoredPosition = path[number - 1].GetComponent<RectTransform>().anchoredPosition;
            }

            if (PawnToMove.OwnerPlayer.GetTeamColor() == Player.TeamColor.Green)
            {
                path = LudoBoard.Instance.GetGreenHomePoints();
                PawnToMove.GetRectTransform().anchoredPosition = path[number - 1].GetComponent<RectTransform>().anchoredPosition;
            }

            if (PawnToMove.OwnerPlayer.GetTeamColor() == Player.TeamColor.Yellow)
            {
                path = LudoBoard.Instance.GetYellowHomePoints();
                PawnToMove.GetRectTransform().anchoredPosition = path[number - 1].GetComponent<RectTransform>().anchoredPosition;
            }

            if (PawnToMove.OwnerPlayer.GetTeamColor() == Player.TeamColor.Blue)
            {
                path = LudoBoard.Instance.GetBlueHomePoints();
                PawnToMove.GetRectTransform().anchoredPosition = path[number - 1].GetComponent<RectTransform>().anchoredPosition;
            }
        }

        /// <summary>
        /// Coroutine that walks a killed pawn back one square at a time and then places it on its
        /// spawn point. First it clears the pawn from the square it occupies.
        /// </summary>
        IEnumerator MovePawnBackToSpawnPosition(Pawns PawnToMove, GameObject[] Path, Vector3 SpawnPosition)
        {
            if (Path == null || PawnToMove == null)
            {
                Debug.LogError("Path not found by Pawn.");
                yield return null;
            }

            Path[PawnToMove.GetStepsMoved()].GetComponent<PathSquare>().RemovePawnFromThisSquare(PawnToMove);

            while (PawnToMove.GetStepsMoved() >= 1)
            {
                float time = PawnBackwardStepTime;
                float elapsedTime = 0;

                // The step count is decremented before the animation, so the target is the
                // previous square; a pawn at 3 visits squares 2, 1 and 0 and then jumps to
                // SpawnPosition.
                PawnToMove.AddStepsMoved(-1);
                while (elapsedTime < time)
                {
                    // Lerps from the current position using elapsed seconds as the factor, so the
                    // motion eases in rather than moving at a constant speed.
                    PawnToMove.GetRectTransform().anchoredPosition = Vector3.Lerp(PawnToMove.GetRectTransform().anchoredPosition,
                              Path[PawnToMove.GetStepsMoved()].GetComponent<RectTransform>().anchoredPosition, (elapsedTime));
                    elapsedTime += Time.deltaTime;
                    yield return null;
                }

                // After the timed loop, the pawn is snapped exactly onto the square in case the
                // lerp stopped short.
                PawnToMove.GetRectTransform().anchoredPosition = Path[PawnToMove.GetStepsMoved()].GetComponent<RectTransform>().anchoredPosition;

                yield return null;
            }

            PawnToMove.GetRectTransform().anchoredPosition = SpawnPosition;
        }

        public static bool PlayingOnline
        {
            // Both PlayOnline and PlayFriends count as networked; every other mode is handled as
            // local play.
            get { return ((SelectedGameMode == E_GameType.PlayOnline) || (SelectedGameMode == E_GameType.PlayFriends)); }
        }

        /// <summary>
        /// Only run for offline games. Online games will use PlayerTurnUpdate method below.
        /// Game Turn index is stored here and later updated across network using RPCs from NetCode.
        /// </summary>
        public void LocalGameTurnUpdate(bool ShouldHaveTurnAgain)
        {
            if (CurrentGameState == GameState.GameFinished)
                return;

            if (!ShouldHaveTurnAgain)
            {
                // The index is kept when the player earned another turn; otherwise it moves to the
                // next eligible player.
                CurrentPlayerTurnIndex = GetNextPlayerTurn(CurrentPlayerTurnIndex);
            }

            // NetCode is notified even in offline play.
            NetCode.Instance.NotifyOtherPlayersOfCurrentTurn(CurrentPlayerTurnIndex);
        }

        /// <summary>
        /// Run by the player whose turn has just ended; advances the turn and syncs every player's pawn steps.
        /// </summary>
        public void PlayerTurnUpdate(bool ShouldHaveTurnAgain, string CurrentPlayerTurnID)
        {
            if (CurrentGameState == GameState.GameFinished)
                return;

            if (!PlayingOnline)
            {
                LocalGameTurnUpdate(ShouldHaveTurnAgain);
                return;
            }

            // Only the client whose Photon UserId matches the player whose turn just ended
            // advances and broadcasts, so the turn advances once and not on every client.
            if (PhotonNetwork.LocalPlayer.UserId.Equals(CurrentPlayerTurnID))
            {
                if (!ShouldHaveTurnAgain)
                {
                    CurrentPlayerTurnIndex = GetNextPlayerTurn(CurrentPlayerTurnIndex);
                }

                NetCode.Instance.NotifyOtherPlayersOfCurrentTurn(CurrentPlayerTurnIndex);

                //Syncing after turn completion
                foreach (Player player in Players)
                {
                    // Four pawns are read per player, so each player must have at least four
                    // entries in Pawns.
                    NetCode.Instance.SyncPlayerProperties(player.PlayerId, player.Pawns[0].GetComponent<Pawns>().MovedSteps,
                                                                           player.Pawns[1].GetComponent<Pawns>().MovedSteps,
                                                                           player.Pawns[2].GetComponent<Pawns>().MovedSteps,
                                                                           player.Pawns[3].GetComponent<Pawns>().MovedSteps);
                }
            }
        }

        /// <summary>
        /// Unlike PlayerTurnUpdate, every client advances its local index here, but only the master
        /// client broadcasts the index and syncs the pawn steps.
        /// </summary>
        public void HostUpdateTurn(bool ShouldHaveTurnAgain)
        {
            if (CurrentGameState == GameState.GameFinished)
                return;

            if (!PlayingOnline)
            {
                print("Offline Turn Update");
                LocalGameTurnUpdate(ShouldHaveTurnAgain);
                return;
            }

            if (!ShouldHaveTurnAgain) //If dice doesn't have 6, its simple, Next player's turn
            {
                CurrentPlayerTurnIndex = GetNextPlayerTurn(CurrentPlayerTurnIndex);
            }

            if (PhotonNetwork.IsMasterClient)
            {
                NetCode.Instance.NotifyOtherPlayersOfCurrentTurn(CurrentPlayerTurnIndex);

                //Syncing after turn completion
                foreach (Player player in Players)
                {
                    NetCode.Instance.SyncPlayerProperties(player.PlayerId, player.Pawns[0].GetComponent<Pawns>().MovedSteps,
                                                                           player.Pawns[1].GetComponent<Pawns>().MovedSteps,
                                                                           player.Pawns[2].GetComponent<Pawns>().MovedSteps,
                                                                           player.Pawns[3].GetComponent<Pawns>().MovedSteps);
                }
            }
        }


        /// <summary>
        /// Scans forward from the entry after currentIndex, wrapping at the end. It accepts a
        /// player who is in ActivePlayers, has lives remaining and has not finished four pawns.
        /// With 4 players, current 3 and player 0 finished, it returns 1. At least one eligible
        /// player must exist or the loop never ends, and the current player can be returned if they
        /// are the only one eligible.
        /// </summary>
        private int GetNextPlayerTurn(int currentIndex)
        {
            bool IsPlayerNextTurn = false;
            //find the next player that is active, has lives > 0 and numberofpawnsfinished is not 4
            while (IsPlayerNextTurn == false)
            {
                currentIndex++;

                //if current index is at end of player array 
                if (currentIndex == Players.Length)
                    currentIndex = 0;

                //check if current player has lives remaining and number of pawns finished is not 4
                if (ActivePlayers.Contains(Players[currentIndex]) && (Players[currentIndex].GetLivesRemainging() != 0 &&
                                                                         Players[currentIndex].GetNumberOfPawnsFinished() != 4))
                {
                    IsPlayerNextTurn = true;
                }
            }

            return currentIndex;
        }

        #endregion Turns

        #region SCORE

        /// <summary>
        /// Shows the finish message, then counts the finished pawn and scores it through
        /// GameDataManager when one is set, or counts it on the player directly when none is set.
        /// </summary>
        protected void OnPawnFinishes(Pawns FinishedPawn)
        {
            LudoUtility.Instance.ShowFaderMessage(LudoUtility.PawnFinishedMessage);

            if (GameDataManager != null)
            {
                GameDataManager.AddPlayerNoOfPawnsFinished(FinishedPawn.OwnerPlayer);
                GameDataManager.AddPlayerScore(FinishedPawn.OwnerPlayer, PawnFinishedScore);
            }
            else
            {
                FinishedPawn.OwnerPlayer.AddNumberOfPawnsFinished();
            }

            LudoUIManager.Instance.UpdatePlayerScore(FinishedPawn.OwnerPlayer);

            //if player has finished all four pawns successfully, game is over for this player, eject player from game
            if (FinishedPawn.OwnerPlayer.GetNumberOfPawnsFinished() == 4)
            {
                ActivePlayers.Remove(FinishedPawn.OwnerPlayer);
                FinishedPlayers.Add(FinishedPawn.OwnerPlayer);
                CheckGameCompleted();
            }
        }

        /// <summary>
        /// When exactly one player is still active, that player is appended as the last finisher
        /// while remaining in ActivePlayers, and the game ends. For example, after three of four
        /// players finish, the fourth is ranked fourth.
        /// </summary>
        public void CheckGameCompleted()
        {
            if (ActivePlayers.Count == 1)
            {
                FinishedPlayers.Add(ActivePlayers[0]);
                CheckForWinningPlayer();
            }
        }

        /// <summary>
        /// Ends the game with whatever FinishedPlayers holds at the moment of the call.
        /// </summary>
        public void OnPlayerCompleted()
        {
            CheckForWinningPlayer();
        }

        protected void OnPawnKilled(Pawns PawnKilled)
        {
            // Takes back the movement points the killed pawn earned; a pawn 12 steps out with
            // PawnMovedScore 1 loses 12.
            int score = -1 * PawnKilled.GetStepsMoved() * PawnMovedScore;
            GameDataManager.AddPlayerScore(PawnKilled.OwnerPlayer, score);

            // The master client sends the owner's pawn steps before the walk-back coroutine
            // starts, so the values sent are the steps the pawn had when it was killed.
            if (PhotonNetwork.IsMasterClient)
            {
                Player player = PawnKilled.OwnerPlayer;
                NetCode.Instance.SyncPlayerProperties(player.PlayerId, player.Pawns[0].GetComponent<Pawns>().MovedSteps,
                                                                           player.Pawns[1].GetComponent<Pawns>().MovedSteps,
                                                                           player.Pawns[2].GetComponent<Pawns>().MovedSteps,
                                                                           player.Pawns[3].GetComponent<Pawns>().MovedSteps);
            }

            LudoUIManager.Instance.UpdatePlayerScore(PawnKilled.OwnerPlayer);
            LudoUIManager.Instance.ScoreFloatingText(PawnKilled.OwnerPlayer, PawnKillingScore);

            if (PawnKilled.OwnerPlayer.GetTeamColor() == Player.TeamColor.Red)
            {
                // GetPawnIndex is treated as 1-based: pawn 1 returns to spawn point 0.
                Vector3 SpawnPosition = LudoBoard.Instance.GetRedSpawnPoints()[PawnKilled.GetPawnIndex() - 1].GetComponent<RectTransform>().anchoredPosition;
                GameObject[] path = LudoBoard.Instance.GetRedMovementPath();

                if (path == null || PawnKilled == null)
                    print("Null found.");

                StartCoroutine(MovePawnBackToSpawnPosition(PawnKilled, path, SpawnPosition));
            }

            if (PawnKilled.OwnerPlayer.GetTeamColor() == Player.TeamColor.Green)
            {
                Vector3 SpawnPosition = LudoBoard.Instance.GetGreenSpawnPoints()[PawnKilled.GetPawnIndex() - 1].GetComponent<RectTransform>().anchoredPosition;
                GameObject[] path = LudoBoard.Instance.GetGreenMovementPath();

                if (path == null || PawnKilled == null)
                    print("Null found.");

                StartCoroutine(MovePawnBackToSpawnPosition(PawnKilled, path, SpawnPosition));
            }

            if (PawnKilled.OwnerPlayer.GetTeamColor() == Player.TeamColor.Yellow)
            {
                Vector3 SpawnPosition = LudoBoard.Instance.GetYellowSpawnPoints()[PawnKilled.GetPawnIndex() - 1].GetComponent<RectTransform>().anchoredPosition;
                GameObject[] path = LudoBoard.Instance.GetYellowMovementPath();

                if (path == null || PawnKilled == null)
                    print("Null found.");

                StartCoroutine(MovePawnBackToSpawnPosition(PawnKilled, path, SpawnPosition));
            }

            if (PawnKilled.OwnerPlayer.GetTeamColor() == Player.TeamColor.Blue)
            {
                Vector3 SpawnPosition = LudoBoard.Instance.GetBlueSpawnPoints()[PawnKilled.GetPawnIndex() - 1].GetComponent<RectTransform>().anchoredPosition;
                GameObject[] path = LudoBoard.Instance.GetBlueMovementPath();

                if (path == null || PawnKilled == null)
                    print("Null found.");

                StartCoroutine(MovePawnBackToSpawnPosition(PawnKilled, path, SpawnPosition));
            }
        }

        /// <summary>
        /// Setting GameFinished first makes any later call return early.
        /// </summary>
        public void OnTimeLimitCompleted()
        {
            if (CurrentGameState == GameState.GameFinished)
                return;

            CurrentGameState = GameState.GameFinished;
            // the players still in the game are ranked after those who finished, by score
            FinishedPlayers.AddRange(ActivePlayers.OrderByDescending(player => player.GetCurrentScore()));
            CheckForWinningPlayer();

            LudoUtility.Instance.ShowFaderMessage(LudoUtility.GameCompletedMessage);
        }

        /// <summary>
        /// Sets the finished state, then sends the number of ranked players and their names in rank
        /// order. Only counts of 1 to 4 send anything, but the state is set in every case.
        /// </summary>
        protected void CheckForWinningPlayer()
        {
            print("Game has been completed");

            SetGameState(GameState.GameFinished);
            print("Game State set to completed");

            if (FinishedPlayers.Count == 1)
            {
                NetCode.Instance.NotifyOtherPlayersOfGameCompleted(FinishedPlayers.Count, FinishedPlayers[0].PlayerName);
            }
            else if (this.FinishedPlayers.Count == 2)
            {
                NetCode.Instance.NotifyOtherPlayersOfGameCompleted(FinishedPlayers.Count, FinishedPlayers[0].PlayerName, FinishedPlayers[1].PlayerName);
            }
            else if (this.FinishedPlayers.Count == 3)
            {
                NetCode.Instance.NotifyOtherPlayersOfGameCompleted(FinishedPlayers.Count, FinishedPlayers[0].PlayerName, FinishedPlayers[1].PlayerName, FinishedPlayers[2].PlayerName);
            }
            else if (FinishedPlayers.Count == 4)
            {
                NetCode.Instance.NotifyOtherPlayersOfGameCompleted(FinishedPlayers.Count, FinishedPlayers[0].PlayerName, FinishedPlayers[1].PlayerName, FinishedPlayers[2].PlayerName, FinishedPlayers[3].PlayerName);
            }
        }

        /// <summary>
        /// Appends, in Players order, each player who still has lives and is not already ranked,
        /// then ends the game.
        /// </summary>
        public void OnSinglePlayerRemainging()
        {
            List<Player> TempPlayer = new List<Player>();

            foreach (Player player in Players)
            {
                if (player.GetLivesRemainging() > 0 && !FinishedPlayers.Contains(player))
                {
                    TempPlayer.Add(player);
                }
            }

            FinishedPlayers.AddRange(TempPlayer);
            CheckForWinningPlayer();
        }

        #endregion SCORE

        /// <summary>
        /// Looks up the path for every player but acts only on the one whose PlayerId matches. It
        /// clears that pawn's MovePawn flag and, if the local step count differs from the synced
        /// one, overwrites it and lets the destination square reconcile occupancy with the old
        /// square. For example, local 7 and synced 10 set MovedSteps to 10, and Path[10] syncs
        /// against Path[7].
        /// </summary>
        public void SyncPawnAfterTurn(string PlayerId, int PawnIndex, int Steps)
        {
            foreach (Player player in Players)
            {
                GameObject[] Path = null;
                if (player.GetTeamColor() == Player.TeamColor.Red)
                {
                    Path = LudoBoard.Instance.GetRedMovementPath();
                }
                if (player.GetTeamColor() == Player.TeamColor.Green)
                {
                    Path = LudoBoard.Instance.GetGreenMovementPath();
                }
                if (player.GetTeamColor() == Player.TeamColor.Yellow)
                {
                    Path = LudoBoard.Instance.GetYellowMovementPath();
                }
                if (player.GetTeamColor() == Player.TeamColor.Blue)
                {
                    Path = LudoBoard.Instance.GetBlueMovementPath();
                }


                if (player.PlayerId == PlayerId)
                {
                    player.Pawns[PawnIndex].GetComponent<Pawns>().MovePawn = false;
                    
                    if ( player.Pawns[PawnIndex].GetComponent<Pawns>().GetStepsMoved() != Steps)
                    {
                        int movedsteps = player.Pawns[PawnIndex].GetComponent<Pawns>().MovedSteps;
                        player.Pawns[PawnIndex].GetComponent<Pawns>().MovedSteps = Steps;
                        Path[Steps].GetComponent<PathSquare>().SyncPawnSquaresAfterTurn(player.Pawns[PawnIndex].GetComponent<Pawns>(), Path[movedsteps].GetComponent<PathSquare>());
                    }
                }
            }
        }

        #region GAME CLEANUP

        /// <summary>
        /// Coroutine for leaving the match: in online modes it leaves the Photon room, passing
        /// true, and then unloads the Ludo scene asynchronously.
        /// </summary>
        public IEnumerator UnloadScene()
        {
            if (PlayingOnline)
            {
                PhotonNetwork.LeaveRoom(true);
            }

            string sceneName = SCENE_LUDO;

            AsyncOperation _unloadScene = SceneManager.UnloadSceneAsync(sceneName);

            // The background sound restarts as soon as the unload begins, not after it completes.
            SoundsManager.Instance.StartBackgroundSound();

            // Yields once per frame until the unload finishes, so a caller running this as a
            // coroutine resumes only after the scene is gone.
            while (!_unloadScene.isDone)
            {
                yield return null;
            }
        }

        #endregion GAME CLEANUP
    }
}
