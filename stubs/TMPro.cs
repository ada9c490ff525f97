// Stand-in for TextMeshPro: text is formatted, never drawn.
namespace TMPro;

using UnityEngine;
using UnityEngine.UI;

public class TMP_FontAsset : Object { }
public static class TMP_Settings { public static TMP_FontAsset defaultFontAsset; }
public enum TextAlignmentOptions { Center }
public class TMP_Text : MaskableGraphic
{
    public TMP_FontAsset font; public float fontSize; public TextAlignmentOptions alignment; public bool enableWordWrapping; public string text;
    /// <summary>
    /// Uses string.Format here; TextMeshPro's SetText parses its own placeholder codes.
    /// </summary>
    public void SetText(string format, float arg) => text = string.Format(format, arg);
}
public class TextMeshProUGUI : TMP_Text { }
