/*
 * Exposes the most recently awakened instance through a static field, so UpdateFontAsset
 * components can fetch the Hindi font asset assigned in the inspector.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class LocaleSelctor : MonoBehaviour
{
    public static LocaleSelctor Instance;

    [SerializeField] private System.Collections.Generic.List<UpdateFontAsset> FontsToUpdate;
    [SerializeField] private TMP_FontAsset F_Hindi;

    void Awake()
    {
        Instance = this;
    }

    public TMP_FontAsset GetHindiFont()
    {
        return F_Hindi;
    }
}
