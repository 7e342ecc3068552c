/*
 * Drives the on-screen state of a Ludo match of up to four seats (Red, Green, Yellow, Blue):
 * profile panels, names, avatars, dice images, turn-timer rings, scores, floating score text and
 * the end-of-game screen. Game code reaches it through the static Instance and first calls one of
 * the InitializeUI overloads, which store each seat's player ID. Later calls such as
 * ManagePlayerDice, ManagePlayerTimer, UpdatePlayerScore and RemotePlayerDiceRolled find the
 * matching seat by comparing a player's ID with those stored IDs. The active seat's timer image is
 * shared by three methods: ManagePlayerTimer sets it, Update refills it every frame from Timer,
 * and a coroutine shifts its color.
 */
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;
using TMPro;
using System.Collections.Generic;
using System.Collections;
using Ludo;
using Photon.Realtime;

/// <summary>
/// Declared in the global namespace, outside Ludo, so other code can name these enums without a
/// Ludo using directive.
/// </summary>
public enum E_SelectionType
{
    None,
    Single,
    Multiple
}

public enum E_GameType
{
    None,
    PlayOnline,
    PlayFriends,
    PlayBots,
    PlayLocal
}

namespace Ludo
{

    /// <summary>
    /// Inside namespace Ludo, the bare name Player resolves to Ludo.Player before the imported
    /// Photon.Realtime.Player, so every unqualified Player parameter here is the game's own player
    /// type; OnPlayerDisconnected spells out the Photon type.
    /// </summary>
    public class LudoUIManager : MonoBehaviourPunCallbacks
    {

        #region Public Properties
        [Header("STATIC REFRENCES")]
        [Space(5)]
        [Header("WINNING SCREEN REFRENCES")]
        [Space(10)]

        [Header("FIRST PLAYER DATA")]
        [Space(5)]
        public GameObject FirstRemotePlayerAvatar;
        public TextMeshProUGUI FirstRemotePlayerName;

        [Header("SECOND PLAYER DATA")]
        [Space(10)]
        public GameObject SecondPlayerPanel;
        public GameObject SecondRemotePlayerAvatar;
        public TextMeshProUGUI SecondRemotePlayerName;        
        
        [Header("THIRD PLAYER DATA")]
        [Space(5)]
        public GameObject ThirdPlayerPanel;
        public GameObject ThirdRemotePlayerAvatar;
        public TextMeshProUGUI ThirdtRemotePlayerName;

        [Header("FOURTH PLAYER DATA")]
        [Space(10)]
        public GameObject FourthPlayerPanel;
        public GameObject FourthRemotePlayerAvatar;
        public TextMeshProUGUI FourthRemotePlayerName;

        [Header("GAME END REFRENCES")]
        [Space(15)]
        [Space(15)]
        [SerializeField] Sprite LossSprite;
        [SerializeField] Sprite LossHeaderSprite;
        [SerializeField] Sprite[] LossTrumpetsSprite;
        [SerializeField] GameObject Crown;
        [SerializeField] Image MainPanel;
        [SerializeField] Image HeaderPanel;
        [SerializeField] Image[] Trumpets;


        [Space(20)]
        public float BetAmount = -1;
        public int MaxPlayersCount = -1;

        [Header("DYNAMIC REFRENCES")]
        [Space(5)]

        [Header("RED PLAYER PROPERTIES")]
        [Space(10)]
        public string RedPlayerID;
        public TextMeshProUGUI RedPlayerNameText;
        public RectTransform RedFloatingText;
        public Image RedPlayerProfileImage;
        public Image RedPlayerTurnTimer;
        public Image RedPlayerDice;
        /// <summary>
        /// Separate from RedPlayerDice: this object is what EnableDice, ResetDice and
        /// RemotePlayerDiceRolled toggle, while the Image is what receives the rolled face sprite.
        /// </summary>
        public GameObject RedPDice;
        public GameObject RedPlayerDicePanel;
        public TextMeshProUGUI RedPlayerScore;
        public GameObject RedPlayerProfilePanel;

        [Header("GREEN PLAYER PROPERTIES")]
        [Space(10)]
        [Space(5)]
        public string GreenPlayerID;
        public TextMeshProUGUI GreenPlayerNameText;
        public RectTransform GreenFloatingText;
        public Image GreenPlayerProfileImage;
        public Image GreenPlayerTurnTimer;
        public Image GreenPlayerDice;
        public GameObject GreenPDice;
        public GameObject GreenPlayerDicePanel;
        public TextMeshProUGUI GreenPlayerScore;
        public GameObject GreenPlayerProfilePanel;

        [Header("YELLOW PLAYER PROPERTIES")]
        [Space(10)]
        [Space(10)]
        [Space(5)]
        public string YellowPlayerID;
        public TextMeshProUGUI YellowPlayerNameText;
        public RectTransform YellowFloatingText;
        public Image YellowPlayerProfileImage;
        public Image YellowPlayerTurnTimer;
        public Image YellowPlayerDice;
        public GameObject YellowPDice;
        public GameObject YellowPlayerDicePanel;
        public TextMeshProUGUI YellowPlayerScore;
        public GameObject YellowPlayerProfilePanel;

        [Header("BLUE PLAYER PROPERTIES")]
        [Space(10)]
        [Space(5)]
        public string BluePlayerID;
        public TextMeshProUGUI BluePlayerNameText;
        public RectTransform BlueFloatingText;
        public Image BluePlayerProfileImage;
        public Image BluePlayerTurnTimer;
        public Image BluePlayerDice;
        public GameObject BluePDice;
        public GameObject BluePlayerDicePanel;
        public TextMeshProUGUI BluePlayerScore;
        public GameObject BluePlayerProfilePanel;

        #endregion

        #region Private Properties
        [SerializeField] GameObject[] PanelsToDisable;
        [SerializeField] GameObject DelayCanvas;
        [SerializeField] GameObject PauseCanvas;
        /// <summary>
        /// Set in Awake with no duplicate check, so if two managers exist the one that ran Awake
        /// last is the one callers reach.
        /// </summary>
        public static LudoUIManager Instance;
        #endregion

        #region Public Properties
        /// <summary>
        /// Shared by ManagePlayerTimer (which chooses it), Update (which sets its fill) and
        /// LerpColor (which sets its color); it stays null until the first turn, and
        /// UpdateTurnTimer skips work while it is null.
        /// </summary>
        public Image CurrentActivePlayerTimer;
        public Color TurnStartedColor;
        public Color TurnEndingColor;
        public GameObject GameCompletedScreen;
        /// <summary>
        /// Indexed as RolledNumber - 1, so element 0 is the sprite for a roll of 1;
        /// SetDefaultDiceSprite reads element 6, so the list needs at least seven entries.
        /// </summary>
        public List<Sprite> DiceSprites;
        public Color WinningTextColor;
        public Color LostTextColor;
        #endregion

        #region Unity Methods
        /// <summary>
        /// Hides every seat and score label so that only the seats later passed to InitializeUI
        /// appear; score text is preset to "0" so a revealed label never shows stale text.
        /// </summary>
        private void Awake()
        {
            Instance = this;
            RedPlayerProfilePanel.SetActive(false);
            GreenPlayerProfilePanel.SetActive(false);
            YellowPlayerProfilePanel.SetActive(false);
            BluePlayerProfilePanel.SetActive(false);
            RedPlayerScore.text = "0";
            RedPlayerScore.gameObject.SetActive(false);
            GreenPlayerScore.text = "0";
            GreenPlayerScore.gameObject.SetActive(false);
            YellowPlayerScore.text = "0";
            YellowPlayerScore.gameObject.SetActive(false);
            BluePlayerScore.text = "0";
            BluePlayerScore.gameObject.SetActive(false);
            GameCompletedScreen.SetActive(false);

            BetAmount = 0;
            MaxPlayersCount = 4;
        }

        /// <summary>
        /// Runs every frame, so the active timer ring follows Timer.Instance.TurnTimeRemaining
        /// without any push from the timer itself.
        /// </summary>
        private void Update()
        {
            UpdateTurnTimer();
        }

        #endregion

        // Start is called before the first frame update
        void Start()
        {
            Init();
        }

        /// <summary>
        /// Hides each object listed in PanelsToDisable and shows DelayCanvas; nothing shown in this
        /// file hides DelayCanvas again.
        /// </summary>
        void Init()
        {
            foreach (GameObject go in PanelsToDisable)
            {
                go.SetActive(false);
            }
            DelayCanvas.SetActive(true);
        }

        /// <summary>
        /// Single-player layout: only Red is revealed. The pattern for each seat is to show the
        /// panel, store the ID used by later lookups, write the name, show the dice image, empty
        /// the timer ring and show the score label.
        /// </summary>
        public void InitializeUI(Player RedPlayer)
        {
            RedPlayerProfilePanel.SetActive(true);
            RedPlayerID = RedPlayer.PlayerId;
            RedPlayerNameText.text = RedPlayer.PlayerName;
            RedPlayerDice.gameObject.SetActive(true);
            RedPlayerTurnTimer.fillAmount = 0;
            RedPlayerScore.gameObject.SetActive(true);
        }

        /// <summary>
        /// Two-player layout fills Red and Yellow and leaves Green and Blue hidden.
        /// </summary>
        public void InitializeUI(Player RedPlayer, Player YellowPlayer)
        {
            RedPlayerProfilePanel.SetActive(true);
            RedPlayerID = RedPlayer.PlayerId;
            RedPlayerNameText.text = RedPlayer.PlayerName;
            RedPlayerDice.gameObject.SetActive(true);
            RedPlayerTurnTimer.fillAmount = 0;
            RedPlayerScore.gameObject.SetActive(true);

            YellowPlayerProfilePanel.SetActive(true);
            YellowPlayerID = YellowPlayer.PlayerId;
            YellowPlayerNameText.text = YellowPlayer.PlayerName;
            YellowPlayerDice.gameObject.SetActive(true);
            YellowPlayerTurnTimer.fillAmount = 0;
            YellowPlayerScore.gameObject.SetActive(true);
        }

        /// <summary>
        /// Three-player layout whose seats depend on SpawnPattern: 1 gives Player1 to Red, Player2
        /// to Green and Player3 to Yellow; 2 gives them to Blue, Red and Green; 3 gives them to
        /// Yellow, Blue and Red. Any other value changes nothing. For example, with pattern 2, a
        /// later turn for Player1 matches BluePlayerID and lights the Blue dice.
        /// </summary>
        public void InitializeUI(int SpawnPattern, Player Player1, Player Player2, Player Player3)
        {
            if (SpawnPattern == 1)
            {
                RedPlayerProfilePanel.SetActive(true);
                RedPlayerID = Player1.PlayerId;
                RedPlayerNameText.text = Player1.PlayerName;
                RedPlayerDice.gameObject.SetActive(true);
                RedPlayerTurnTimer.fillAmount = 0;

                GreenPlayerProfilePanel.SetActive(true);
                GreenPlayerID = Player2.PlayerId;
                GreenPlayerNameText.text = Player2.PlayerName;
                GreenPlayerDice.gameObject.SetActive(true);
                GreenPlayerTurnTimer.fillAmount = 0;

                YellowPlayerProfilePanel.SetActive(true);
                YellowPlayerID = Player3.PlayerId;
                YellowPlayerNameText.text = Player3.PlayerName;
                YellowPlayerDice.gameObject.SetActive(true);
                YellowPlayerTurnTimer.fillAmount = 0;

                RedPlayerScore.gameObject.SetActive(true);
                GreenPlayerScore.gameObject.SetActive(true);
                YellowPlayerScore.gameObject.SetActive(true);
            }
            if (SpawnPattern == 2)
            {
                BluePlayerProfilePanel.SetActive(true);
                BluePlayerID = Player1.PlayerId;
                BluePlayerNameText.text = Player1.PlayerName;
                BluePlayerDice.gameObject.SetActive(true);
                BluePlayerTurnTimer.fillAmount = 0;

                RedPlayerProfilePanel.SetActive(true);
                RedPlayerID = Player2.PlayerId;
                RedPlayerNameText.text = Player2.PlayerName;
                RedPlayerDice.gameObject.SetActive(true);
                RedPlayerTurnTimer.fillAmount = 0;

                GreenPlayerProfilePanel.SetActive(true);
                GreenPlayerID = Player3.PlayerId;
                GreenPlayerNameText.text = Player3.PlayerName;
                GreenPlayerDice.gameObject.SetActive(true);
                GreenPlayerTurnTimer.fillAmount = 0;

                RedPlayerScore.gameObject.SetActive(true);
                GreenPlayerScore.gameObject.SetActive(true);
                BluePlayerScore.gameObject.SetActive(true);
            }
            if (SpawnPattern == 3)
            {
                YellowPlayerProfilePanel.SetActive(true);
                YellowPlayerID = Player1.PlayerId;
                YellowPlayerNameText.text = Player1.PlayerName;
                YellowPlayerDice.gameObject.SetActive(true);
                YellowPlayerTurnTimer.fillAmount = 0;

                BluePlayerProfilePanel.SetActive(true);
                BluePlayerID = Player2.PlayerId;
                BluePlayerNameText.text = Player2.PlayerName;
                BluePlayerDice.gameObject.SetActive(true);
                BluePlayerTurnTimer.fillAmount = 0;

                RedPlayerProfilePanel.SetActive(true);
                RedPlayerID = Player3.PlayerId;
                RedPlayerNameText.text = Player3.PlayerName;
                RedPlayerDice.gameObject.SetActive(true);
                RedPlayerTurnTimer.fillAmount = 0;

                RedPlayerScore.gameObject.SetActive(true);
                BluePlayerScore.gameObject.SetActive(true);
                YellowPlayerScore.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Four-player layout with a fixed mapping of one argument per color.
        /// </summary>
        public void InitializeUI(Player RedPlayer, Player GreenPlayer, Player YellowPlayer, Player BluePlayer)
        {
            RedPlayerProfilePanel.SetActive(true);
            RedPlayerID = RedPlayer.PlayerId;
            RedPlayerNameText.text = RedPlayer.PlayerName;
            RedPlayerDice.gameObject.SetActive(true);
            RedPlayerTurnTimer.fillAmount = 0;

            GreenPlayerProfilePanel.SetActive(true);
            GreenPlayerID = GreenPlayer.PlayerId;
            GreenPlayerNameText.text = GreenPlayer.PlayerName;
            GreenPlayerDice.gameObject.SetActive(true);
            GreenPlayerTurnTimer.fillAmount = 0;

            YellowPlayerProfilePanel.SetActive(true);
            YellowPlayerID = YellowPlayer.PlayerId;
            YellowPlayerNameText.text = YellowPlayer.PlayerName;
            YellowPlayerDice.gameObject.SetActive(true);
            YellowPlayerTurnTimer.fillAmount = 0;

            BluePlayerProfilePanel.SetActive(true);
            BluePlayerID = BluePlayer.PlayerId;
            BluePlayerNameText.text = BluePlayer.PlayerName;
            BluePlayerDice.gameObject.SetActive(true);
            BluePlayerTurnTimer.fillAmount = 0;

            RedPlayerScore.gameObject.SetActive(true);
            GreenPlayerScore.gameObject.SetActive(true);
            YellowPlayerScore.gameObject.SetActive(true);
            BluePlayerScore.gameObject.SetActive(true);
        }

        /// <summary>
        /// Sets the avatar by team color, not by stored ID, so it works even before the seat's ID
        /// is recorded; a color outside the four cases is ignored.
        /// </summary>
        public void SetRemotePlayerAvatar(Sprite Sprite, Player.TeamColor Color)
        {
            switch (Color)
            {
                case Player.TeamColor.Red:
                    RedPlayerProfileImage.sprite = Sprite;
                    break;
                    
                case Player.TeamColor.Green:
                    GreenPlayerProfileImage.sprite = Sprite;
                    break;
                    
                case Player.TeamColor.Yellow:
                    YellowPlayerProfileImage.sprite = Sprite;
                    break;
                    
                case Player.TeamColor.Blue:
                    BluePlayerProfileImage.sprite = Sprite;
                    break;
            }
        }

        #region Utility Methods

        /// <summary>
        /// Photon's UserId is compared with the stored Green, Yellow and Blue IDs; a match hides
        /// that seat's panel and blanks its name. The fader message names the player whether or not
        /// any seat matched.
        /// </summary>
        public void OnPlayerDisconnected(Photon.Realtime.Player otherPlayer)
        {
            string PlayerId = otherPlayer.UserId;
            LudoUtility.Instance.ShowFaderMessage(otherPlayer.NickName + " has disconnected.");
            if (PlayerId == GreenPlayerID)
            {
                GreenPlayerProfilePanel.SetActive(false);
                SetPlayerNameDisconnected(GreenPlayerNameText);
            }
            if (PlayerId == YellowPlayerID)
            {
                YellowPlayerProfilePanel.SetActive(false);
                SetPlayerNameDisconnected(YellowPlayerNameText);
            }
            if (PlayerId == BluePlayerID)
            {
                BluePlayerProfilePanel.SetActive(false);
                SetPlayerNameDisconnected(BluePlayerNameText);
            }
        }

        void SetPlayerNameDisconnected(TextMeshProUGUI Text)
        {
            Text.text = string.Empty;
        }

        /// <summary>
        /// Human-turn variant: the same as OnBotTurn plus ResetDice, which hides all four PDice
        /// objects so no die from the previous turn stays on screen.
        /// </summary>
        public void UpdateUIOnTurn(Player CurrentTurnPlayer)
        {
            ManagePlayerDice(CurrentTurnPlayer);
            ManagePlayerTimer(CurrentTurnPlayer);
            ResetDice();
        }

        public void OnBotTurn(Player CurrentTurnPlayer)
        {
            ManagePlayerDice(CurrentTurnPlayer);
            ManagePlayerTimer(CurrentTurnPlayer);
        }

        /// <summary>
        /// Each branch turns on the current player's dice image and dice panel and turns off the
        /// other three. The tests are separate ifs, so a player whose ID matches no seat leaves the
        /// previous state unchanged.
        /// </summary>
        public void ManagePlayerDice(Player CurrentTurnPlayer)
        {
            if (CurrentTurnPlayer.PlayerId == RedPlayerID)
            {
                RedPlayerDice.gameObject.SetActive(true);
                GreenPlayerDice.gameObject.SetActive(false);
                YellowPlayerDice.gameObject.SetActive(false);
                BluePlayerDice.gameObject.SetActive(false);

                RedPlayerDicePanel.SetActive(true);
                GreenPlayerDicePanel.SetActive(false);
                YellowPlayerDicePanel.SetActive(false);
                BluePlayerDicePanel.SetActive(false);
            }
            if (CurrentTurnPlayer.PlayerId == GreenPlayerID)
            {
                RedPlayerDice.gameObject.SetActive(false);
                GreenPlayerDice.gameObject.SetActive(true);
                YellowPlayerDice.gameObject.SetActive(false);
                BluePlayerDice.gameObject.SetActive(false);

                RedPlayerDicePanel.SetActive(false);
                GreenPlayerDicePanel.SetActive(true);
                YellowPlayerDicePanel.SetActive(false);
                BluePlayerDicePanel.SetActive(false);
            }
            if (CurrentTurnPlayer.PlayerId == YellowPlayerID)
            {
                RedPlayerDice.gameObject.SetActive(false);
                GreenPlayerDice.gameObject.SetActive(false);
                YellowPlayerDice.gameObject.SetActive(true);
                BluePlayerDice.gameObject.SetActive(false);

                RedPlayerDicePanel.SetActive(false);
                GreenPlayerDicePanel.SetActive(false);
                YellowPlayerDicePanel.SetActive(true);
                BluePlayerDicePanel.SetActive(false);
            }
            if (CurrentTurnPlayer.PlayerId == BluePlayerID)
            {
                RedPlayerDice.gameObject.SetActive(false);
                GreenPlayerDice.gameObject.SetActive(false);
                YellowPlayerDice.gameObject.SetActive(false);
                BluePlayerDice.gameObject.SetActive(true);

                RedPlayerDicePanel.SetActive(false);
                GreenPlayerDicePanel.SetActive(false);
                YellowPlayerDicePanel.SetActive(false);
                BluePlayerDicePanel.SetActive(true);
            }
        }

        /// <summary>
        /// StopAllCoroutines ends the previous turn's LerpColor, and also any other coroutine on
        /// this component, before the new one starts. Without it, two lerps would fight over the
        /// timer color. If no seat matches, CurrentActivePlayerTimer keeps the previous seat's
        /// image and the new lerp recolors that one.
        /// </summary>
        public void ManagePlayerTimer(Player CurrentTurnPlayer)
        {
            StopAllCoroutines();

            if (CurrentTurnPlayer.PlayerId == RedPlayerID)
            {
                RedPlayerTurnTimer.color = TurnStartedColor;
                RedPlayerTurnTimer.gameObject.SetActive(true);
                RedPlayerTurnTimer.fillAmount = 1;
                CurrentActivePlayerTimer = RedPlayerTurnTimer;

                GreenPlayerTurnTimer.gameObject.SetActive(false);
                YellowPlayerTurnTimer.gameObject.SetActive(false);
                BluePlayerTurnTimer.gameObject.SetActive(false);
            }
            if (CurrentTurnPlayer.PlayerId == GreenPlayerID)
            {
                RedPlayerTurnTimer.gameObject.SetActive(false);
                GreenPlayerTurnTimer.color = TurnStartedColor;
                GreenPlayerTurnTimer.gameObject.SetActive(true);
                GreenPlayerTurnTimer.fillAmount = 1;
                CurrentActivePlayerTimer = GreenPlayerTurnTimer;

                YellowPlayerTurnTimer.gameObject.SetActive(false);
                BluePlayerTurnTimer.gameObject.SetActive(false);
            }
            if (CurrentTurnPlayer.PlayerId == YellowPlayerID)
            {
                RedPlayerTurnTimer.gameObject.SetActive(false);
                GreenPlayerTurnTimer.gameObject.SetActive(false);
                YellowPlayerTurnTimer.color = TurnStartedColor;
                YellowPlayerTurnTimer.gameObject.SetActive(true);
                YellowPlayerTurnTimer.fillAmount = 1;
                CurrentActivePlayerTimer = YellowPlayerTurnTimer;

                BluePlayerTurnTimer.gameObject.SetActive(false);
            }
            if (CurrentTurnPlayer.PlayerId == BluePlayerID)
            {
                RedPlayerTurnTimer.gameObject.SetActive(false);
                GreenPlayerTurnTimer.gameObject.SetActive(false);
                YellowPlayerTurnTimer.gameObject.SetActive(false);
                BluePlayerTurnTimer.color = TurnStartedColor;
                BluePlayerTurnTimer.gameObject.SetActive(true);
                BluePlayerTurnTimer.fillAmount = 1;
                CurrentActivePlayerTimer = BluePlayerTurnTimer;
            }
            // The lerp duration is read once here, so a later change to the max turn time does not
            // affect the color run already started.
            StartCoroutine(LerpColor(Timer.Instance.GetMaxTurnTime()));
        }

        /// <summary>
        /// Fades the active ring from TurnStartedColor toward TurnEndingColor. While
        /// Timer.Instance.ShouldPauseTimer is true it yields without advancing ElapsedTime, so a
        /// pause freezes the color. The loop ends once ElapsedTime exceeds LerpDuration - 1. For
        /// example, with 10 seconds it stops just past 9, when the blend factor is about 0.9, so
        /// the final color is close to TurnEndingColor but not equal to it.
        /// </summary>
        IEnumerator LerpColor(float LerpDuration)
        {
            Color color = TurnStartedColor;
            float ElapsedTime = 0;
            while (ElapsedTime <= LerpDuration - 1)
            {
                if (Timer.Instance.ShouldPauseTimer)
                {
                    yield return null;
                    continue;
                }
                // The blend factor is the fraction of the turn that has elapsed, measured in real
                // frame time through Time.deltaTime.
                color = Color.Lerp(TurnStartedColor, TurnEndingColor, ElapsedTime / LerpDuration);
                CurrentActivePlayerTimer.color = color;
                ElapsedTime += Time.deltaTime;
                yield return null;
            }
        }

        /// <summary>
        /// Stops every coroutine on this component, which includes the running color lerp.
        /// </summary>
        void StopLerp()
        {
            StopAllCoroutines();
        }

        /// <summary>
        /// Roll value 7 maps to element 6 of DiceSprites, the entry used as the neutral face for
        /// all four seats.
        /// </summary>
        public void SetDefaultDiceSprite()
        {
            Sprite Sprite = GetDiceSprite(7);
            RedPlayerDice.sprite = Sprite;
            GreenPlayerDice.sprite = Sprite;
            YellowPlayerDice.sprite = Sprite;
            BluePlayerDice.sprite = Sprite;
        }

        /// <summary>
        /// Also invoked by name through Invoke("ResetDice") in RemotePlayerDiceRolled, so renaming
        /// this method would stop those delayed calls without a compile error.
        /// </summary>
        void ResetDice()
        {
            RedPDice.SetActive(false);
            GreenPDice.SetActive(false);
            YellowPDice.SetActive(false);
            BluePDice.SetActive(false);
        }

        /// <summary>
        /// Shows only the given player's PDice by team color and does not hide the others; callers
        /// pair it with ResetDice to keep just one visible.
        /// </summary>
        public void EnableDice(Player player)
        {
            switch (player.GetTeamColor())
            {
                case Player.TeamColor.Red:
                    RedPDice.SetActive(true);
                    break;
                    
                case Player.TeamColor.Green:
                    GreenPDice.SetActive(true);
                    break;
                    
                case Player.TeamColor.Yellow:
                    YellowPDice.SetActive(true);
                    break;
                    
                case Player.TeamColor.Blue:
                    BluePDice.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// For Yellow, Green and Blue, the die is shown with the rolled face and ResetDice is
        /// scheduled 0.5 seconds later. Because ResetDice hides all four, any other die shown
        /// inside that window is hidden too. Red only gets its sprite updated here, and its PDice
        /// is not shown or hidden.
        /// </summary>
        public void RemotePlayerDiceRolled(Player Player, int RolledNumber)
        {
            if (YellowPlayerID == Player.PlayerId)
            {
                YellowPDice.SetActive(true);
                YellowPlayerDice.sprite = GetDiceSprite(RolledNumber);
                Invoke("ResetDice", 0.5f);
            }
            if (GreenPlayerID == Player.PlayerId)
            {
                GreenPDice.SetActive(true);
                GreenPlayerDice.sprite = GetDiceSprite(RolledNumber);
                Invoke("ResetDice", 0.5f);

            }
            if (BluePlayerID == Player.PlayerId)
            {
                BluePDice.SetActive(true);
                BluePlayerDice.sprite = GetDiceSprite(RolledNumber);
                Invoke("ResetDice", 0.5f);
            }
            if (RedPlayerID.Equals(Player.PlayerId))
            {
                RedPlayerDice.sprite = GetDiceSprite(RolledNumber);
            }
        }

        /// <summary>
        /// Maps a roll to DiceSprites[RolledNumber - 1]; for example, a 6 reads element 5. A value
        /// below 1 or beyond the list's Count throws ArgumentOutOfRangeException from the List
        /// indexer. An empty slot yields null, which leaves the Image with no sprite.
        /// </summary>
        public Sprite GetDiceSprite(int RolledNumber)
        {
            if (DiceSprites[RolledNumber-1] == null)
                return null;
            else    
                return DiceSprites[RolledNumber-1];
        }

        /// <summary>
        /// A CurrentScore of -1 is shown as 0. The separate ifs write to every seat whose stored ID
        /// equals the player's ID.
        /// </summary>
        public void UpdatePlayerScore(Player _Player)
        {
            int s = _Player.CurrentScore == -1 ? 0 : _Player.CurrentScore;
            if (RedPlayerID == _Player.PlayerId)
            {               
                RedPlayerScore.text = s.ToString();
            }
            if (GreenPlayerID == _Player.PlayerId)
            {
                GreenPlayerScore.text = s.ToString();
            }
            if (YellowPlayerID == _Player.PlayerId)
            {               
                YellowPlayerScore.text = s.ToString();
            }
            if (BluePlayerID == _Player.PlayerId)
            {
                BluePlayerScore.text=s.ToString();
            }
        }

        /// <summary>
        /// Finds the player's seat by stored ID and hands that seat's floating label to FloatScore;
        /// a player matching no seat shows nothing.
        /// </summary>
        public void ScoreFloatingText(Player _Player,int Score)
        {
            if (RedPlayerID == _Player.PlayerId)
            {
                FloatScore(RedFloatingText, Score);
            }
            if (GreenPlayerID == _Player.PlayerId)
            {
                FloatScore(GreenFloatingText, Score);
            }
            if (YellowPlayerID == _Player.PlayerId)
            {
                FloatScore(YellowFloatingText, Score);
            }
            if (BluePlayerID == _Player.PlayerId)
            {
                FloatScore(BlueFloatingText, Score);
            }
        }

        /// <summary>
        /// Writes the score into the TextMeshProUGUI on the same object, then asks
        /// Lerp.LerpPosition to move the RectTransform from Vector2.zero to (0, 50) with a duration
        /// argument of 1. Each call restarts from zero, so repeated scores replay the rise.
        /// </summary>
        void FloatScore(RectTransform FloatingText, int Score)
        {
            FloatingText.GetComponent<TextMeshProUGUI>().text = Score.ToString();
            Lerp.LerpPosition(FloatingText, Vector2.zero, new Vector2(0, 50), 1f);
        }

        /// <summary>
        /// Fill is remaining time divided by max time. For example, 15 remaining of 30 gives a fill
        /// of 0.5, a half-empty ring. ManagePlayerTimer's fill of 1 is replaced here on the next
        /// frame.
        /// </summary>
        void UpdateTurnTimer()
        {
            float MaxTurnTime = Timer.Instance.GetMaxTurnTime();
            float RemainingTurnTime = Timer.Instance.TurnTimeRemaining;
            if (CurrentActivePlayerTimer != null)
            {
                CurrentActivePlayerTimer.fillAmount = RemainingTurnTime / MaxTurnTime;
            }
        }

        public void UpdatePlayerLives(string id, int LivesRemainging)
        {

        }

        /// <summary>
        /// Only whether each later-place argument is null or empty matters: a non-empty one shows
        /// that place's panel. Every name label shown receives the literal "User", and the argument
        /// strings are never displayed. The first-place panel is not toggled here, only its text.
        /// </summary>
        public void OnGameCompleted(string First = null, string Second = null, string Third = null, string Fourth = null)
        {
            FirstRemotePlayerName.text = "User";
            if (!string.IsNullOrEmpty(Second))
            {
                SecondRemotePlayerName.text = "User";
                SecondPlayerPanel.SetActive(true);
            }
            else
            {
                SecondPlayerPanel.SetActive(false);
            }
            if (!string.IsNullOrEmpty(Third))
            {
                ThirdtRemotePlayerName.text = "User";
                ThirdPlayerPanel.SetActive(true);
            }
            else
            {
                ThirdPlayerPanel.SetActive(false);
            }
            if (!string.IsNullOrEmpty(Fourth))
            {
                FourthRemotePlayerName.text = "User";
                FourthPlayerPanel.SetActive(true);
            }
            else
            {
                FourthPlayerPanel.SetActive(false);
            }

            GameCompletedScreen.SetActive(true);
        }

        /// <summary>
        /// Swaps the result screen to its loss art and hides the crown. Trumpets and
        /// LossTrumpetsSprite are paired by index, so LossTrumpetsSprite must be at least as long
        /// as Trumpets or the loop throws IndexOutOfRangeException.
        /// </summary>
        public void SetLossUI()
        {
            MainPanel.sprite = LossSprite;
            HeaderPanel.sprite = LossHeaderSprite;
            for (int i = 0; i < Trumpets.Length; i++)
            {
                Trumpets[i].sprite = LossTrumpetsSprite[i];
            }
            Crown.SetActive(false);

        }

        /// <summary>
        /// Despite the name, this shows PauseCanvas, not DelayCanvas; DisableLoadingCanvas hides
        /// the same object.
        /// </summary>
        public void EnableLoadingCanvas()
        {
            PauseCanvas.SetActive(true);
        }

        public void DisableLoadingCanvas()
        {
            PauseCanvas.SetActive(false);
        }

        #endregion

    }

}
