/*
 * Runs the in-game pause panel. Its buttons open and close the panel, ask for confirmation before
 * leaving and unload the scene; its sliders and vibration button pass settings to SettingsHandler.
 * Start wires all listeners before calling Init, which hides the panels and loads the saved
 * settings into the controls.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Ludo
{
    public class LudoPause : MonoBehaviour
    {
        public static LudoPause Instance;

        public Button PauseButton;
        public Button ResumeButton;

        public Slider Sounds;
        public Slider SFX;

        public Button Vibrations;

        public Button LeaveButton;
        public Button ConfirmLeave;
        public Button DenyLeave;

        [SerializeField]
        private Button ClosePanel;

        [SerializeField]
        private TextMeshProUGUI VibraionsStatus;

        public GameObject PausePanel;
        public GameObject LeaveWarning;

        private void Awake()
        {
            Instance = this;
        }

        private void Start()
        {
            PauseButton.onClick.AddListener(OpenPauseMenu);
            ResumeButton.onClick.AddListener(ResumeGame);
            LeaveButton.onClick.AddListener(LeaveGameClicked);

            Sounds.onValueChanged.AddListener((c) => SoundsChanged());
            SFX.onValueChanged.AddListener((c) => SFXChanged());

            Vibrations.onClick.AddListener(VibrationsToggled);

            ConfirmLeave.onClick.AddListener(LeaveConfirm);
            DenyLeave.onClick.AddListener(LeaveDeny);

            ClosePanel.onClick.AddListener(ResumeGame);

            // Init runs after the listeners are attached, so any slider value it sets that differs
            // from the current one fires onValueChanged and reaches SettingsHandler.
            Init();
        }

        public void Init()
        {
            if (PausePanel)
            {
                PausePanel.SetActive(false);
            }

            if (LeaveWarning)
            {
                LeaveWarning.SetActive(false);
            }

            //Set sounds here.
            int gameSounds = PlayerPrefs.GetInt("gamesound", 100);
            // Missing keys default to 100 for both volumes and 1 (On) for vibration.
            int sfx = PlayerPrefs.GetInt("sfx", 100);
            int vibrations = PlayerPrefs.GetInt("vibrate", 1);

            // If both volumes are saved as 0, the controls show 50 each; nothing is written back to
            // PlayerPrefs here.
            if (gameSounds == 0 && sfx == 0)
            {
                gameSounds = 50;
                sfx = 50;
            }

            Sounds.value = gameSounds;
            SFX.value = sfx;
            VibraionsStatus.text = vibrations == 0 ? "Off" : "On";
        }

        void OpenPauseMenu()
        {
            SoundsManager.Instance.PlaySound(SoundsManager.AppSounds.ButtonClick);
            PausePanel.SetActive(true);
            PausePanel.GetComponent<AnimationsHandler>().OnMainPanelOpened();
        }

        void ResumeGame()
        {
            SoundsManager.Instance.PlaySound(SoundsManager.AppSounds.ButtonClick);
            PausePanel.SetActive(false);
        }

        void LeaveGameClicked()
        {
            SoundsManager.Instance.PlaySound(SoundsManager.AppSounds.ButtonClick);
            LeaveWarning.SetActive(true);
        }

        void LeaveConfirm()
        {
            SoundsManager.Instance.PlaySound(SoundsManager.AppSounds.ButtonClick);
            StartCoroutine(LudoGameManager.Instance.UnloadScene());
        }

        /// <summary>
        /// Closing the warning plays no click sound, unlike the other buttons.
        /// </summary>
        void LeaveDeny()
        {
            LeaveWarning.SetActive(false);
        }

        void SoundsChanged()
        {
            SettingsHandler.Instance.UpdateMusicSettings(Sounds.value);
        }

        void SFXChanged()
        {
            SettingsHandler.Instance.UpdateSFXSettings(SFX.value);
        }

        void VibrationsToggled()
        {
            if (SettingsHandler.Instance)
            {
                SettingsHandler.Instance.ToggleVibrations();
            }

            // Reads the stored flag after the toggle. If no key is saved, GetInt returns 0, which
            // shows as Off.
            int v = PlayerPrefs.GetInt("vibrate");
            VibraionsStatus.text = v == 0 ? "Off" : "On";
        }
    }
}
