/*
 * The menu scene, loaded at start: the loading panel, the main menu, the game-search canvas with its
 * waiting panel, the popups, the sounds, the settings, the network indicator and the locale.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

public static class MenuScene
{
    public const string Name = "SCENE_MENU";

    public static void Build()
    {
        // The menu root stays inactive until everything is wired.
        Transform root = Root("Menu Canvas");

        LoadingManager loading = Add<LoadingManager>("LoadingManager", root);
        GameObject loadingPanel = Object("LoadingPanel", root);
        Text("LoadingText", loadingPanel.transform, "Connecting...");
        Set(loading, "LoadingPanel", loadingPanel);

        UIManager ui = Add<UIManager>("UIManager", root);
        // Only the loading panel starts active; the main menu and the search canvas start hidden.
        GameObject mainMenu = Object("MainMenu", root, false);
        TextMeshProUGUI title = Text("MainMenuTitle", mainMenu.transform, "Ludo");
        UpdateFontAsset titleFont = title.gameObject.AddComponent<UpdateFontAsset>();
        // The same UpdateFontAsset is the only entry in the locale selector's FontsToUpdate list
        // below.
        titleFont.SetStringInputs(new[] { "Ludo", "लूडो" });
        GameObject search = Object("GameSearchCanvas", root, false);
        Text("SearchingText", search.transform, "Searching for players...");
        Set(ui, "MainMenu", mainMenu);
        Set(ui, "GameSearchCanvas", search);

        PhotonLobbyManager lobby = Add<PhotonLobbyManager>("PhotonLobbyManager", root);
        Button leave = Add<Button>("LeaveGameSearchButton", search.transform);
        Text("LeaveText", leave.transform, "Leave");
        // The leave button is wrapped in a one-element array, and the lobby's other unset
        // references get placeholders under the search canvas.
        Set(lobby, "BTN_LeaveGameSearch", new[] { leave });
        Fill(lobby, search.transform);

        WaitingPanelManager waiting = Add<WaitingPanelManager>("WaitingPanelManager", root);
        GameObject[] slots = new GameObject[4];
        // Four seat texts, "Seat 1" to "Seat 4", under the search canvas.
        for (int i = 0; i < 4; i++) slots[i] = Text("PlayerSlot" + (i + 1), search.transform, "Seat " + (i + 1)).gameObject;
        Set(waiting, "PlayerSlots", slots);
        Fill(waiting, search.transform);

        PopupsHandler popups = Add<PopupsHandler>("PopupsHandler", root);
        GameObject popup = Object("Popup", root, false);
        Set(popups, "Popup", popup);
        Fill(popups, popup.transform);

        SoundsManager sounds = Add<SoundsManager>("SoundsManager", root);
        // One blank clip per enum name, in enum order, each named after its entry.
        sounds.AppClips = Assets<AudioClip>(typeof(SoundsManager.AppSounds));
        sounds.LudoClips = Assets<AudioClip>(typeof(SoundsManager.LudoSound));
        Fill(sounds, sounds.transform);
        Add<SettingsHandler>("SettingsHandler", root);

        NetworkConnection network = Add<NetworkConnection>("NetworkConnection", root);
        Set(network, "UnreachableIndicator", Text("UnreachableIndicator", root, "No internet connection").gameObject);

        LocaleSelctor locale = Add<LocaleSelctor>("LocaleSelctor", root);
        Set(locale, "FontsToUpdate", new List<UpdateFontAsset> { titleFont });
        Fill(locale, root);

        // Activating the root runs every Awake with all fields already wired.
        root.gameObject.SetActive(true);
    }
}
