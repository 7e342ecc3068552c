/*
 * Caches the TextMeshPro component's original font, text, size and style in Awake. OnFontUpdated
 * then switches between two locales. Locale 0 restores the cached font, size and style with the
 * first string. Locale 1 applies a supplied font, clears bold and uppercase, scales the size and
 * shows the second string. SetStringInputs can replace both strings at runtime.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(TextMeshProUGUI))]
[DisallowMultipleComponent]
public class UpdateFontAsset : MonoBehaviour
{
    private TextMeshProUGUI _TMP;
    [SerializeField] private TMP_FontAsset DefaultFontAsset;
    [SerializeField] private List<string> StringInputs;
    [SerializeField] private string DefaultText = "";
    /// <summary>
    /// Stays -1 until Awake copies the component's size.
    /// </summary>
    private float _FontSize = -1;
    private FontStyles _FontStyle;

    private void Awake()
    {
        _TMP = GetComponent<TextMeshProUGUI>();
        // Awake overwrites the inspector values of DefaultFontAsset and DefaultText with the
        // component's current font and text.
        DefaultFontAsset = _TMP.font;
        DefaultText = _TMP.text;
        _FontSize = _TMP.fontSize;
        _FontStyle = _TMP.fontStyle;
    }

    void Start()
    {
        int Index = 0;
        if (Index != 0)
        {
            if (Index == 1)
            {
                OnFontUpdated(Index, LocaleSelctor.Instance.GetHindiFont());
            }
        }
    }

    /// <summary>
    /// Copies the array into a new list: index 0 holds the locale 0 text and index 1 the locale 1
    /// text. A null array throws.
    /// </summary>
    public void SetStringInputs(string[] Inputs)
    {
        StringInputs = new List<string>();
        foreach (var StringInput in Inputs)
        {
            StringInputs.Add(StringInput);
        }
    }

    /// <summary>
    /// Any other LocaleId changes nothing. A list too short for the index, or a call before Awake,
    /// throws; the exception is caught and logged, and any changes already made stay applied.
    /// </summary>
    public void OnFontUpdated(int LocaleId, TMP_FontAsset FontAsset)
    {
        try
        {
            switch (LocaleId)
            {
                case 0:
                    _TMP.font = DefaultFontAsset;
                    _TMP.text = StringInputs[0];
                    _TMP.fontSize = _FontSize;
                    _TMP.fontStyle = _FontStyle;

                    break;
                case 1:
                    // An empty second string returns before anything changes, so the current font
                    // and text stay.
                    if (string.IsNullOrEmpty(StringInputs[1]))
                    {
                        print("Null for " + gameObject.name);
                        return;
                    }

                    _TMP.font = FontAsset;

                    // XOR runs only after checking that the flag is set, so it can only clear a
                    // style, never add one. Locale 0 later restores the cached style.
                    if ((_TMP.fontStyle & FontStyles.Bold) != 0)
                    {
                        _TMP.fontStyle ^= FontStyles.Bold;
                    }

                    if ((_TMP.fontStyle & FontStyles.UpperCase) != 0)
                    {
                        _TMP.fontStyle ^= FontStyles.UpperCase;
                    }

                    _TMP.text = StringInputs[1];

                    // Scales from the size cached in Awake, not the current one, so repeated calls
                    // don't compound; for example, 36 becomes 45.
                    _TMP.fontSize = 1.25f * _FontSize;
                    break;
            }
        }
        catch (System.Exception)
        {
            print("Exception occured for " + gameObject.name);
        }
    }
}
