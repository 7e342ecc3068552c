/*
 * Holds shared string constants, room property keys and user-facing messages, and drives two
 * on-screen message channels through a static Instance set in Awake: a fading message and a
 * persistent message box that stays until it is cleared.
 */
namespace Ludo
{
    using TMPro;
    using UnityEngine;

    public class LudoUtility : MonoBehaviour
    {
        public static LudoUtility Instance;
        /// <summary>
        /// Used as a Photon room custom property key; LudoUnfocusHandler compares its value with
        /// "true".
        /// </summary>
        public static readonly string GAME_COMPLETED = "GAME_COMPLETED";
        public static readonly string RED_SCORE = "RED_SCORE";
        public static readonly string BOUNTY_ACTIVE = "BOUNTY_ACTIVE";

        public static readonly string PawnFinishedMessage = "Pawn has finished!";
        public static readonly string GameCompletedMessage = "Game has been completed!";
        public static readonly string BountyAlreadyActiveMessage = "There is already an active bounty!";
        public static readonly string SelectBetAmountMessage = "Select a bet amount first!";
        public static readonly string NotEnoughBalanceMessage = "Not enought wallet balance to place bounty!";
        public static readonly string BountyEndingMessage = "Bounty Ending this turn.";
        public static readonly string BountySurvivedMessage = "Target has survived the bounty.";
        public static readonly string BountyClaimedMessage = "Bounty has successfully been claimed.";
        public static readonly string BountyClearedMessage = "Bounty has been cleared.";
        public static readonly string BountyStartedMessage = "Bounty has been started.";
        public static readonly string BountyCancelledMessage = "Bounty Cancelled!";
        public static readonly string SkippedTurnMessage = "Skipped Turn";
        public static readonly string WaitingForPlayersMessage = "Waiting for other players.";
        
        [Header("___PERSISTENT MESSAGE___")]

        public LudoFaderMessage FadeMessage;
        public TextMeshProUGUI FaderMessageText;

        public GameObject PersistentMessageBox;
        public TextMeshProUGUI PersistentMessageText;

        private void Awake()
        {
            Instance = this;
        }

        string GetMessage(int LocaleID, string en)
        {
            return null;

        }

        /// <summary>
        /// Sets the text first, then has LudoFaderMessage run its fade-out, so the new text is what
        /// fades.
        /// </summary>
        public void ShowFaderMessage(string Message)
        {
            FaderMessageText.text = Message;
            FadeMessage.FadeOut();
        }

        /// <summary>
        /// Stays visible until DisablePersistentMessage is called.
        /// </summary>
        public void ShowPersistentMessage(string Message)
        {
            PersistentMessageText.text = Message;
            PersistentMessageBox.SetActive(true);
        }

        /// <summary>
        /// Each reference is checked with Unity's object-to-bool test, so unassigned or destroyed
        /// UI objects are skipped instead of used.
        /// </summary>
        public void DisablePersistentMessage()
        {
            if (PersistentMessageText)
                PersistentMessageText.text = "";

            if (PersistentMessageBox)
                PersistentMessageBox.SetActive(false);
        }
    }
}
