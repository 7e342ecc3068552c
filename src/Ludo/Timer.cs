/*
 * Runs the loading delay before a match and the per-turn countdown. Start resets the turn time and
 * starts a coroutine that waits MaxGameDelay seconds, hides the delay canvas and starts the game;
 * meanwhile Update fills the loading bar during initialisation. The turn countdown only advances
 * when UpdateTurnTimer is called, and OnTurnUpdated resets and resumes it for each new turn.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Ludo
{
    public class Timer : MonoBehaviour
    {
        public static Timer Instance;

        [SerializeField]
        private Canvas DelayCanvas;

        [SerializeField]
        private TextMeshProUGUI DelayTimeRemining;

        [SerializeField]
        private Image LoadingFillBar;

        public float GameStartDelayRemaining = 0;

        public float MaxGameDelay = 0f;

        public bool ShouldPauseTimer = false;

        [Header("Player Timer")]
        private readonly int MaxTurnTime = 25;

        public float TurnTimeRemaining = -1;

        private Timer() { }

        public int GetMaxTurnTime() { return MaxTurnTime; }

        private void Awake()
        {
            Instance = this;
        }

        void Start()
        {
            SetTimerVariables();
            StartCoroutine(GameDelay());
        }

        private void Update()
        {
            if (LudoGameManager.Instance.CurrentGameState == LudoGameManager.GameState.GameFinished)
            {
                CancelInvoke();
                return;
            }

            if (LudoGameManager.Instance.CurrentGameState == LudoGameManager.GameState.GameIntializing)
            {
                GameStartDelayRemaining = GameStartDelayRemaining - Time.deltaTime;
                // The fill is the used share of the delay; e.g. MaxGameDelay 4 with 3 seconds left
                // gives 0.25.
                LoadingFillBar.fillAmount = (MaxGameDelay - GameStartDelayRemaining) / MaxGameDelay;
            }

            if (LudoGameManager.Instance.CurrentGameState == LudoGameManager.GameState.GameFinished)
            {
                CancelInvoke();
            }
        }

        IEnumerator GameDelay()
        {
            GameStartDelayRemaining = MaxGameDelay;
            yield return new WaitForSeconds(GameStartDelayRemaining);
            DelayCanvas.enabled = false;

            LudoMultiplayer.Instance.StartGame();
        }

        /// <summary>
        /// Each call subtracts one frame's deltaTime, so it must be called once per frame to count
        /// in seconds. It does nothing while paused or after the game ends.
        /// </summary>
        public void UpdateTurnTimer()
        {
            if (ShouldPauseTimer)
            {
                return;
            }

            if (LudoGameManager.Instance.CurrentGameState == LudoGameManager.GameState.GameFinished)
            {
                return;
            }

            // At zero the timer pauses itself, skips the turn through LudoMultiplayer, shows the
            // waiting message and refills to 25 seconds. It stays paused until OnTurnUpdated.
            if (TurnTimeRemaining <= 0)
            {
                PauseTimer(true);
                LudoMultiplayer.Instance.OnTurnSkipped();
                LudoUtility.Instance.ShowPersistentMessage(LudoUtility.WaitingForPlayersMessage);
                TurnTimeRemaining = MaxTurnTime;
            }
            else
            {
                // The lower clamp keeps the value from going negative; the upper bound is 525.
                TurnTimeRemaining = Mathf.Clamp(TurnTimeRemaining - Time.deltaTime, 0, (MaxTurnTime + 500));
            }
        }

        private void SetTimerVariables()
        {
            TurnTimeRemaining = MaxTurnTime;
        }

        public void OnTurnUpdated()
        {
            LudoUtility.Instance.DisablePersistentMessage();
            TurnTimeRemaining = MaxTurnTime;
            PauseTimer(false);
        }

        public void PauseTimer(bool ShouldPause)
        {
            ShouldPauseTimer = ShouldPause;
        }

        private void OnDisable()
        {
            StopAllCoroutines();
        }

        public void SyncTimer(int _Min_Remaining, int _Sec_Remaining)
        {
        }
    }
}
