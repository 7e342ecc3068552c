// Stand-in for TextMesh Pro (namespace TMPro): TextMeshProUGUI, TMP_FontAsset and FontStyles.
using System;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// Values match TextMesh Pro's for the styles defined.
    /// </summary>
    [Flags]
    public enum FontStyles
    {
        Normal = 0,
        Bold = 1,
        UpperCase = 16
    }

    public class TMP_FontAsset : UnityEngine.Object { }

    public class TextMeshProUGUI : Graphic
    {
        public string text { get; set; } = "";

        public TMP_FontAsset font { get; set; }

        public float fontSize { get; set; } = 36;

        public FontStyles fontStyle { get; set; }
    }
}
