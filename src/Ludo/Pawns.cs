/*
 * Drives one pawn on the board. A click is checked against the owner's turn and the rolled value,
 * and the move is announced to other players through NetCode; MovePawnToNextLocation then loads a
 * step count and path that Update walks one square at a time. After the walk the pawn is placed on
 * its final square, which may kill a rival through PathSquare, and the turn goes back to
 * LudoGameManager with a flag that is true after a six or a kill. The static finished and killed
 * events reach every pawn, and each instance reacts only when the argument is itself. MovedSteps
 * is mirrored into the owning Player's per-pawn fields.
 */
using Photon.Pun;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Ludo
{
    /// <summary>
    /// RequireComponent guarantees the RectTransform that Start fetches into PawnRectTransform,
    /// which all board positions are written to.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class Pawns : MonoBehaviour, IPointerClickHandler
    {
        [Header("Main Components")]
        public Player OwnerPlayer;

        public LudoGameManager _LudoGameManager;

        /// <summary>
        /// Die whose value is read on click. Online it is always the Red die; offline it is the die
        /// of the owner's colour (see Start).
        /// </summary>
        public Dice DiceDrawn;

        public RectTransform PawnRectTransform;

        public Animator animator;

        /// <summary>
        /// 1-based index (1 to 4) set by Player.SetPawnsIndexes. AddStepsMoved and the home-point
        /// lookups depend on this range.
        /// </summary>
        public int PawnIndex;

        public bool HasPawnFinished;

        /// <summary>
        /// Squares travelled along Path, kept in 0 to 57 by AddStepsMoved. Update treats any value
        /// above 55 as finished.
        /// </summary>
        [Range(0, 57)] public int MovedSteps;

        /// <summary>
        /// Set by MovePawnToNextLocation and cleared by Update once the walk and the turn hand-off
        /// are done. While it is true, Update does its work every frame.
        /// </summary>
        internal bool MovePawn;

        /// <summary>
        /// Squares still to walk in the current move; Update decrements it after each completed
        /// step.
        /// </summary>
        private int Steps;

        private GameObject[] Path;

        /// <summary>
        /// Result of the landing square's kill check. Update uses it with DiceRolled to choose the
        /// turn flag.
        /// </summary>
        private bool WasPawnKilledThisTurn;

        /// <summary>
        /// Seconds since the current step began; reset to 0 after each completed step.
        /// </summary>
        public float ElapsedTime;

        public Vector3 CurrentPos;

        public Vector3 EndPos;

        public float StartTime;

        /// <summary>
        /// Value of the roll for the current move. It is kept after Steps runs down so the six
        /// check at landing can still see it.
        /// </summary>
        public int DiceRolled;

        /// <summary>
        /// False until a six places the pawn on the first path square; OnPawnKilled sets it back to
        /// false.
        /// </summary>
        private bool initialized;

        public bool SetMovePawn(bool move) => MovePawn = move;

        public bool IsInitialized { get { return initialized; } }

        public bool GetHasPawnFinished() { return HasPawnFinished; }

        public int GetStepsMoved() { return MovedSteps; }

        public RectTransform GetRectTransform() { return PawnRectTransform; }

        public int GetPawnIndex() { return PawnIndex; }

        public void SetIndex(int Index) { PawnIndex = Index; }

        public void SetPawnHasFinished(bool HasFinished) { HasPawnFinished = HasFinished; }

        /// <summary>
        /// Adds new steps to the existing steps.
        /// </summary>
        /// <param name="StepsToAdd"></param>
        public void AddStepsMoved(int StepsToAdd)
        {
            MovedSteps += StepsToAdd;
            // Example: 55 plus 4 gives 59, which is clamped to 57; a negative total becomes 0.
            MovedSteps = Mathf.Clamp(MovedSteps, 0, 57);

            // Mirrors the count into the owner's field for this index. An index outside 1 to 4
            // leaves the owner's fields unchanged.
            switch (PawnIndex)
            {
                case 1:
                    OwnerPlayer.Pawn1MovedSteps = MovedSteps;
                    break;

                case 2:
                    OwnerPlayer.Pawn2MovedSteps = MovedSteps;
                    break;

                case 3:
                    OwnerPlayer.Pawn3MovedSteps = MovedSteps;
                    break;

                case 4:
                    OwnerPlayer.Pawn4MovedSteps = MovedSteps;
                    break;
            }
        }

        private void Start()
        {
            // If there is no owner the method stops here, so the die, the transforms and the event
            // subscriptions below are never set.
            OwnerPlayer = GetComponentInParent<Player>();

            if (OwnerPlayer == null)
            {
                Debug.LogError(gameObject.name + " has no Player component in parent.");
                return;
            }

            _LudoGameManager = FindObjectOfType<LudoGameManager>();

            if (_LudoGameManager == null)
            {
                Debug.LogError(gameObject.name + " did not find Ludo Game Manager Component.");
            }

            // Online every pawn uses the Red die whatever its owner's colour; offline each pawn
            // takes the die that matches its owner.
            if (LudoGameManager.PlayingOnline)
            {
                Dice[] dices = FindObjectsOfType<Dice>();

                foreach (var item in dices)
                {
                    if (item.DiceColor == Player.TeamColor.Red)
                    {
                        DiceDrawn = item;
                        break;
                    }
                }
            }
            else
            {
                Dice[] dices = FindObjectsOfType<Dice>();

                foreach (var item in dices)
                {
                    if (item.DiceColor == this.OwnerPlayer.GetTeamColor())
                    {
                        DiceDrawn = item;
                        break;
                    }
                }
            }

            PawnRectTransform = GetComponent<RectTransform>();

            if (PawnRectTransform == null)
            {
                Debug.LogError(gameObject.name + " does not have a rect transform.");
            }

            animator = GetComponentInChildren<Animator>();

            if (animator == null)
            {
                Debug.LogError(gameObject.name + " does not have animator in child.");
            }

            // These static events reach every pawn instance, so each handler compares its argument
            // with this.
            LudoGameManager.PawnFinishedEvent += OnPawnFinished;

            PathSquare.OnPawnKilledEvent += OnPawnKilled;
        }

        private void OnDestroy()
        {
            LudoGameManager.PawnFinishedEvent -= OnPawnFinished;
            PathSquare.OnPawnKilledEvent -= OnPawnKilled;
        }

        /// <summary>
        /// Gets called by the UI directly.
        /// </summary>
        /// <param name="StepsToMove"></param>
        /// <param name="path"></param>
        public void MovePawnToNextLocation(int StepsToMove, GameObject[] path)
        {
            Steps = StepsToMove;
            Path = path;
            DiceRolled = StepsToMove;
            MovePawn = true;

            // A pawn not yet on the board can only enter on a six. It jumps straight to path[0],
            // and Steps is zeroed so Update skips the walk. Update then places it, checks the
            // square and passes true, because DiceRolled is 6.
            if (initialized == false && StepsToMove == 6)
            {
                // Cache these 2 for performance
                var rect = GetComponent<RectTransform>();
                var pathRect = path[0].GetComponent<RectTransform>();
                EndPos = pathRect.anchoredPosition;
                rect.anchoredPosition = EndPos;
                initialized = true;
                Steps = 0;
                return;
            }

            // Otherwise the first step runs from the current square to the next one; e.g.
            // MovedSteps 10 takes CurrentPos from path[10] and EndPos from path[11].
            CurrentPos = path[GetStepsMoved()].GetComponent<RectTransform>().anchoredPosition;
            EndPos = path[GetStepsMoved() + 1].GetComponent<RectTransform>().anchoredPosition;
        }

        private void Update()
        {
            if (MovePawn)
            {
                ElapsedTime += Time.deltaTime;

                if (Steps > 0)
                {
                    //Play the Move Animation
                    if (ElapsedTime <= 0.05f)
                    {
                        SetMoveTrigger();
                    }

                    // Within the forward step time, and until the pawn sits on EndPos, it is moved
                    // from CurrentPos towards EndPos by the part of the step time that has passed.
                    if (ElapsedTime <= LudoGameManager.Instance.PawnForwardStepTime && PawnRectTransform.anchoredPosition != new Vector2(EndPos.x, EndPos.y))
                    {
                        PawnRectTransform.anchoredPosition = Vector3.Lerp(CurrentPos, EndPos, ElapsedTime / LudoGameManager.Instance.PawnForwardStepTime);
                    }
                    else
                    {
                        try
                        {
                            // Once step time plus the step delay has passed, the step completes.
                            // The pawn is set on Path at the current count, the count rises by
                            // one, Steps drops and the next segment is loaded. Until then the
                            // frame ends here.
                            if (ElapsedTime > LudoGameManager.Instance.PawnForwardStepTime + LudoGameManager.Instance.PawnNextStepDelay)
                            {
                                SoundsManager.Instance.PlayLudoSound(SoundsManager.LudoSound.PawnMove);
                                PawnRectTransform.anchoredPosition = Path[GetStepsMoved()].GetComponent<RectTransform>().anchoredPosition;
                                ElapsedTime = 0;
                                AddStepsMoved(1);
                                Steps--;
                                CurrentPos = Path[GetStepsMoved()].GetComponent<RectTransform>().anchoredPosition;
                                EndPos = Path[GetStepsMoved() + 1].GetComponent<RectTransform>().anchoredPosition;
                            }
                            else
                            {
                                return;
                            }
                        }
                        catch (Exception)
                        {
                            // Any exception from the step block is printed with the current count,
                            // and the finish check below still runs.
                            string message = "Error occurred at steps moved: " + GetStepsMoved();

                            print(message);
                        }

                        //Pawn has finished the race.
                        if (GetStepsMoved() > 55)
                        {
                            LudoGameManager.Instance.CallPawnFInishedEvent(this);
                            SoundsManager.Instance.PlayLudoSound(SoundsManager.LudoSound.PawnFinished);

                            if (LudoGameManager.PlayingOnline)
                            {
                                foreach (Player player in LudoGameManager.Instance.Players)
                                {
                                    NetCode.Instance.SyncPlayerProperties(player.PlayerId, player.Pawns[0].GetComponent<Pawns>().MovedSteps, player.Pawns[1].GetComponent<Pawns>().MovedSteps, player.Pawns[2].GetComponent<Pawns>().MovedSteps, player.Pawns[3].GetComponent<Pawns>().MovedSteps);
                                }
                            }
                            LudoGameManager.Instance.PlayerTurnUpdate(true, OwnerPlayer.PlayerId);
                            MovePawn = false;
                            return;
                        }
                    }

                    // If steps remain, the walk continues next frame; otherwise the landing logic
                    // below runs.
                    if (Steps > 0)
                    {
                        return;
                    }
                }

                // Landing is reached once Steps is 0, either after a walk or straight after
                // entering on a six.
                LudoUIManager.Instance.UpdatePlayerScore(OwnerPlayer);

                // Only squares up to 55 are placed and checked. AddPawnOnThisSquare is given the
                // kill score and returns whether a rival was killed.
                if (GetStepsMoved() <= 55)
                {
                    if (Path[GetStepsMoved()] == null)
                    {
                        print("Path array refrence not found._2");
                    }

                    GetRectTransform().anchoredPosition = Path[GetStepsMoved()].GetComponent<RectTransform>().anchoredPosition;
                    WasPawnKilledThisTurn = Path[GetStepsMoved()].GetComponent<PathSquare>().AddPawnOnThisSquare(this, LudoGameManager.Instance.PawnKillingScore);

                    if (WasPawnKilledThisTurn)
                    {
                        SoundsManager.Instance.PlayLudoSound(SoundsManager.LudoSound.PawnKilled);
                    }

                    if (Path[GetStepsMoved()].GetComponent<PathSquare>().IsASafeSquare)
                    {
                        SoundsManager.Instance.PlayLudoSound(SoundsManager.LudoSound.SafeSquare);
                    }
                }

                // A six or a kill passes true to PlayerTurnUpdate; anything else passes false.
                // Example: a roll of 3 from square 10 walks to 13 and, with no kill there, passes
                // false.
                if (DiceRolled == 6 || WasPawnKilledThisTurn)
                {
                    LudoGameManager.Instance.PlayerTurnUpdate(true, OwnerPlayer.PlayerId);
                }
                else
                {
                    LudoGameManager.Instance.PlayerTurnUpdate(false, OwnerPlayer.PlayerId);
                }
                MovePawn = false;
            }
        }

        /// <summary>
        /// Moves this pawn onto its home point, shrinks it to 0.75 scale and reparents it there.
        /// SetParent keeps the world position by default, so the spot set just before is kept.
        /// </summary>
        private void OnPawnFinished(Pawns FinishedPawn)
        {
            if (FinishedPawn == this)
            {
                HasPawnFinished = true;
                PawnRectTransform.anchoredPosition = GetHomePoint(OwnerPlayer.PlayerTeamColor, PawnIndex);
                PawnRectTransform.localScale = new Vector3(0.75f, 0.75f, 0.75f);

                FinishedPawn.transform.SetParent(GetHomeParent(OwnerPlayer.PlayerTeamColor, PawnIndex));
            }
        }

        /// <summary>
        /// Looks up the home point of the given colour at index minus 1, so PawnIndex 1 to 4 maps
        /// to elements 0 to 3. An unmatched colour falls back to Red.
        /// </summary>
        private Vector2 GetHomePoint(Player.TeamColor teamColor, int index)
        {
            switch (teamColor)
            {
                case Player.TeamColor.Red:
                    {
                        return LudoBoard.Instance.GetRedHomePoints()[index - 1].GetComponent<RectTransform>().anchoredPosition;
                    }

                case Player.TeamColor.Green:
                    {
                        return LudoBoard.Instance.GetGreenHomePoints()[index - 1].GetComponent<RectTransform>().anchoredPosition;
                    }

                case Player.TeamColor.Yellow:
                    {
                        return LudoBoard.Instance.GetYellowHomePoints()[index - 1].GetComponent<RectTransform>().anchoredPosition;
                    }

                case Player.TeamColor.Blue:
                    {
                        return LudoBoard.Instance.GetBlueHomePoints()[index - 1].GetComponent<RectTransform>().anchoredPosition;
                    }
            }
            return LudoBoard.Instance.GetRedHomePoints()[index - 1].GetComponent<RectTransform>().anchoredPosition;
        }

        /// <summary>
        /// Same lookup as GetHomePoint, but returns the home point's RectTransform so the pawn can
        /// be reparented to it.
        /// </summary>
        private RectTransform GetHomeParent(Player.TeamColor teamColor, int index)
        {
            switch (teamColor)
            {
                case Player.TeamColor.Red:
                    {
                        return LudoBoard.Instance.GetRedHomePoints()[index - 1].GetComponent<RectTransform>();
                    }

                case Player.TeamColor.Green:
                    {
                        return LudoBoard.Instance.GetGreenHomePoints()[index - 1].GetComponent<RectTransform>();
                    }

                case Player.TeamColor.Yellow:
                    {
                        return LudoBoard.Instance.GetYellowHomePoints()[index - 1].GetComponent<RectTransform>();
                    }

                case Player.TeamColor.Blue:
                    {
                        return LudoBoard.Instance.GetBlueHomePoints()[index - 1].GetComponent<RectTransform>();
                    }
            }
            return LudoBoard.Instance.GetRedHomePoints()[index - 1].GetComponent<RectTransform>();
        }

        /// <summary>
        /// Sends a killed pawn back to zero steps and marks it uninitialized, so it needs another
        /// six to enter again.
        /// </summary>
        private void OnPawnKilled(Pawns KilledPawn)
        {
            if (KilledPawn == this)
            {
                AddStepsMoved(-MovedSteps);
                initialized = false;
            }
        }

        public void SetMoveTrigger()
        {
            animator.SetTrigger("Move");
        }

        /// <summary>
        /// Clicks are ignored once the game is over or the pawn is home. Online only the local
        /// user's own pawns respond; offline only the pawns of CurrentPlayerTurn respond. Both
        /// cases need the TurnSelectingPawn state.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            //Return if game is finished.
            if (LudoGameManager.Instance.CurrentGameState == LudoGameManager.GameState.GameFinished || HasPawnFinished)
            {
                return;
            }

            if (LudoGameManager.PlayingOnline)
            {
                if (OwnerPlayer.PlayerId.Equals(PhotonNetwork.LocalPlayer.UserId) == false)
                {
                    return;
                }

                if (_LudoGameManager.CurrentGameState == LudoGameManager.GameState.TurnSelectingPawn)
                {
                    // CanMoveThisPawn checks the pawn against the rolled value. An illegal choice
                    // shows a message and leaves the state unchanged, so another pawn can be
                    // picked.
                    if (LudoAI.CanMoveThisPawn(this, DiceDrawn.GetDiceRandom()) == false)
                    {
                        LudoUtility.Instance.ShowFaderMessage("Cannot move this pawn.");
                        return;
                    }
                    // After the move is announced, the state switches to waiting, so later clicks
                    // fail the state check until the move ends.
                    NetCode.Instance.NotifyOtherPlayersOfPawnMoved(this, DiceDrawn.GetDiceRandom());
                    LudoGameManager.Instance.SetGameState(LudoGameManager.GameState.TurnWaitingForPawnToFinishMoving);
                    OwnerPlayer.ToggleTurnIndicators(false);
                }
            }
            else
            {
                if (LudoGameManager.Instance.CurrentGameState != LudoGameManager.GameState.TurnSelectingPawn)
                {
                    return;
                }

                if (LudoGameManager.Instance.CurrentPlayerTurn.Equals(OwnerPlayer))
                {
                    if (LudoAI.CanMoveThisPawn(this, DiceDrawn.GetDiceRandom()) == false)
                    {
                        LudoUtility.Instance.ShowFaderMessage("Cannot move this pawn.");
                        return;
                    }
                    // Local games also announce the move through NetCode, with the same state
                    // change as online games.
                    NetCode.Instance.NotifyOtherPlayersOfPawnMoved(this, DiceDrawn.GetDiceRandom());
                    LudoGameManager.Instance.SetGameState(LudoGameManager.GameState.TurnWaitingForPawnToFinishMoving);
                    OwnerPlayer.ToggleTurnIndicators(false);
                }
            }
        }

        /// <summary>
        /// Applies the state and indicator changes of a pawn choice without the click checks; the
        /// waiting state is set only when playing online.
        /// </summary>
        public void OnMoveOwnerPawn()
        {
            if (LudoGameManager.PlayingOnline == true)
            {
                LudoGameManager.Instance.SetGameState(LudoGameManager.GameState.TurnWaitingForPawnToFinishMoving);
            }
            OwnerPlayer.ToggleTurnIndicators(false);
        }
    }
}
