/*
 * Helpers for Unity UI whose setters skip a null target, so callers can pass unassigned
 * references. Number text goes through CalculateNumberString, which shortens large values with K,
 * M or B suffixes. Localized text comes from TSLocalization, with an optional right-to-left switch
 * driven by HasArabicGlyphs. The count and fill animations are coroutines started on the target
 * component itself and tracked in static dictionaries keyed by that component, so a new animation
 * on the same target first stops the one already running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class GUIUtil {

    /// <summary>
    /// B and M are used from one billion and one million and divide by their own threshold. K
    /// starts only at 10,000 but divides by 1,000, so 1,000 to 9,999 are still printed in full.
    /// </summary>
    private const double showBTreshold = 1000000000d;
    private const double showMTreshold = 1000000d;
    private const double showKTreshold = 10d * 1000d;

    #region GameObject
    public static void SetActive(GameObject gameObject, bool state) {
        if (gameObject != null) {
            gameObject.SetActive(state);
        }
    }
    public static void SetActive(GameObject[] gameObjects, bool state) {
        if (gameObjects == null) {
            return;
        }

        for (int i = 0; i < gameObjects.Length; i++) {
            SetActive(gameObjects[i], state);
        }
    }
    /// <summary>
    /// Activates or deactivates the whole GameObject, not just the component's enabled flag.
    /// </summary>
    public static void SetActive(this MonoBehaviour monoBehaviour, bool state) {
        if (monoBehaviour != null) {
            monoBehaviour.gameObject.SetActive(state);
        }
    }
    #endregion

    #region Image
    /// <summary>
    /// Resources.Load returns null for a path it cannot find, which clears the sprite.
    /// </summary>
    public static void LoadImageSprite(Image image, string resourcePath) {
        if (image != null) {
            image.sprite = Resources.Load<Sprite>(resourcePath);
        }
    }
    public static void SetImageSprite(this Image image, Sprite sprite) {
        if (image != null) {
            image.sprite = sprite;
        }
    }
    public static void SetImageFillAmount(Image image, float fillAmount) {
        if (image != null) {
            image.fillAmount = fillAmount;
        }
    }

    public static void SetImageColor(Image image, Color color) {
        if (image != null) {
            image.color = color;
        }
    }
    public static void SetImageColor(RawImage image, Color color) {
        if (image != null) {
            image.color = color;
        }
    }
    public static void SetImageTexture(this RawImage image, Texture2D texture) {
        if (image != null) {
            image.texture = texture;
        }
    }
    #endregion

    #region Text
    public static string CalculateNumberString(long number) {
        bool isPositive = number >= 0;
        // Only the magnitude is compared and formatted, and a minus sign is prepended at the end.
        // For example, -2,500,000 scales to 2.5 with M, formats with N2 and gives -2.50M.
        double numberAbs = isPositive ? number : number * -1;
        string fixText = string.Empty;
        if (numberAbs >= showBTreshold) {
            numberAbs = numberAbs / showBTreshold;
            fixText = "B";
        }
        else if (numberAbs >= showMTreshold) {
            numberAbs = numberAbs / showMTreshold;
            fixText = "M";
        }
        else if (numberAbs >= showKTreshold) {
            numberAbs = numberAbs / 1000;
            fixText = "K";
        }

        // The number of decimals depends on the scaled value: none without a suffix or above 100,
        // one above 10, two otherwise. For example, 1,234,567 scales to 1.234567 with M, rounds to
        // 1.23 and prints as 1.23M.
        string stringFormat;
        if (string.IsNullOrEmpty(fixText) || numberAbs > 100) {
            stringFormat = "N0";
        }
        else if (numberAbs > 10) {
            stringFormat = "N1";
            numberAbs = System.Math.Round(numberAbs, 1);
        }
        else {
            stringFormat = "N2";
            numberAbs = System.Math.Round(numberAbs, 2);
        }

        // A value that rounds to a whole number drops its decimals. For example, 15,000 scales to
        // 15 with K, rounds to 15.0 under N1 and then prints as 15K rather than 15.0K.
        bool isInt = numberAbs % 1 == 0;
        if (isInt) {
            stringFormat = "N0";
        }

        string plusSign = string.Empty;
        if (!isPositive) {
            plusSign = "-";
        }

        // Digit grouping and the decimal separator follow TSLocalization.CurrentCultureInfo, so an
        // unsuffixed 9,999 is grouped the way that culture groups it.
        string number_abs_str = numberAbs.ToString(stringFormat, TSLocalization.CurrentCultureInfo);

        string add_str = $"{plusSign}{number_abs_str}{fixText}";

        return add_str;
    }
    /// <summary>
    /// Mathf.RoundToInt sends halves to the even integer, so 2.5 shows as 2 and 3.5 as 4.
    /// </summary>
    public static string ToNumberString(float val) {
        int roundedVal = Mathf.RoundToInt(val);
        return CalculateNumberString(roundedVal);
    }
    /// <summary>
    /// The postfix goes after any K, M or B suffix.
    /// </summary>
    public static void SetTextNumber(this Text textMesh, long number, string postFixText = null) {
        string text = CalculateNumberString(number);

        if (postFixText != null) {
            text += postFixText;
        }

        SetText(textMesh, text);
    }
    public static void SetTextNumber(Text[] textMeshes, long number, string postFixText = null) {
        string text = CalculateNumberString(number);

        if (postFixText != null) {
            text += postFixText;
        }

        SetText(textMeshes, text);
    }
    public static void SetText(this Text textMesh, string text) {
        if (textMesh != null) {
            textMesh.text = text;
        }
    }
    public static void SetText(this Text[] textMeshes, string text) {
        if (textMeshes != null && textMeshes.Length > 0) {
            for (int i = 0; i < textMeshes.Length; i++) {
                SetText(textMeshes[i], text);
            }
        }
    }
    public static void SetTextLocalization(this Text textMesh, string localizationKey) {
        string text = TSLocalization.GetTranslation(localizationKey, false, true);

        SetText(textMesh, text);
    }
    public static void SetTextLocalization(Text[] textMeshes, string localizationKey) {
        if (textMeshes != null && textMeshes.Length > 0) {
            string text = TSLocalization.GetTranslation(localizationKey, false, true);
            for (int i = 0; i < textMeshes.Length; i++) {
                SetText(textMeshes[i], text);
            }
        }
    }
    public static void SetTextLocalizationWithRTLCheck(Text textMesh, string localizationKey) {
        if (textMesh != null) {
            string text = TSLocalization.GetTranslation(localizationKey, false, true);

			// Right-to-left handling is switched on only when the current language is marked
			// right-to-left and the translated text contains characters in the Arabic ranges. A
			// text in such a language without those characters stays left-to-right.
			bool useRtl = false;
			if (TSLocalization.Instance.CurrentLanguage.isRightToLeft) {
				useRtl = HasArabicGlyphs(text);
			} else {
				useRtl = false;
			}

            // A Text without a TSRTLFormatter still gets its text, just without the formatter
            // switch. When a formatter is present, it is enabled or disabled and its alignment
            // checked before the text is assigned.
            TSRTLFormatter rtlFormatter = textMesh.GetComponent<TSRTLFormatter>();
            if (rtlFormatter != null) {
                rtlFormatter.enabled = useRtl;
                rtlFormatter.CheckAlignment(useRtl);
            }

			textMesh.text = text;
		}
    }
    public static void SetTextFontMaterial(Text textMesh, Material fontMaterial) {
        if (textMesh != null) {
            textMesh.material = fontMaterial;
        }
    }
    public static void SetTextColor(this Text textMesh, Color color) {
        if (textMesh != null) {
            textMesh.color = color;
        }
    }
    public static void SetTextColor(Text[] textMesh, Color color) {
        if (textMesh != null && textMesh.Length > 0) {
            for (int i = 0; i < textMesh.Length; i++) {
                SetTextColor(textMesh[i], color);
            }
        }
    }
    /// <summary>
    /// Xbox One is checked before PS4, and any other platform gets the default key.
    /// </summary>
    public static string GetPlatformLocalizationKey(string defualtKey, string xboxKey, string psKey) {
        if (PlatformUtil.IsXboxOne) {
            return xboxKey;
        }
        else if (PlatformUtil.IsPS4) {
            return psKey;
        }
        else {
            return defualtKey;
        }
    }

    /// <summary>
    /// Source: https://stackoverflow.com/a/228060
    /// </summary>
    public static string ReverseString(string s) {
        // Reverses UTF-16 code units one by one, so a character stored as a surrogate pair comes
        // out with its two halves swapped. A null string throws.
        char[] charArray = s.ToCharArray();
        Array.Reverse(charArray);
        return new string(charArray);
    }

    /// <summary>
    /// According to
    /// https://unicode-table.com/en/#arabic
    /// https://unicode-table.com/en/#arabic-supplement
    /// https://unicode-table.com/en/#arabic-presentation-forms-b
    /// </summary>
    public static bool HasArabicGlyphs(string text) {
        char[] charArray = text.ToCharArray();
        foreach (char c in charArray) {
			if (c == 1643) {
				// special checkmark in Egypt Rule&Task
				continue;
			}
            // Returns at the first character that falls in any of the four ranges. An empty string
            // returns false.
            if (c >= 0x0600 && c <= 0x06FF) {
                return true;
            }
            else if (c >= 0x0750 && c <= 0x077F) {
                return true;
            }

            else if (c >= 0xFB50 && c <= 0xFC3F) {
                return true;
            }

            else if (c >= 0xFE70 && c <= 0xFEFC) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns null without starting anything if the Text is null or inactive, since Unity cannot
    /// start a coroutine on an inactive object.
    /// </summary>
    public static Coroutine PlayTextCountAnimation(Text textComponent, float fromValue, float toValue, float duration, Func<float, string> toStringFunc = null) {
        if (textComponent == null || !textComponent.IsActive()) {
            return null;
        }

        // Only one count animation runs per Text. A running one is stopped and its entry removed
        // before the new one is added, which also keeps Dictionary.Add from throwing on a
        // duplicate key.
        if (activeTextCountAnimationCache.ContainsKey(textComponent)) {
            Coroutine global = activeTextCountAnimationCache[textComponent];
            if (global != null) {
                textComponent.StopCoroutine(global);
            }

            activeTextCountAnimationCache.Remove(textComponent);
        }

        // The coroutine runs on the Text component itself, so it stops if that object is disabled
        // or destroyed.
        Coroutine newRoutine = textComponent.StartCoroutine(PlayTextCountAnimationRoutine(textComponent, fromValue, toValue, duration, toStringFunc));
        activeTextCountAnimationCache.Add(textComponent, newRoutine);

        return newRoutine;
    }

    static IEnumerator PlayTextCountAnimationRoutine(Text textComponent, float fromValue, float toValue, float duration, Func<float, string> toStringFunc) {
        // Unscaled time keeps the count running while Time.timeScale is 0.
        float startTime = Time.unscaledTime;
        float endTime = startTime + duration;
        // A duration of 0 or less skips the loop entirely, so the division below never sees zero.
        // The null check uses Unity's destroyed-object comparison, which ends the loop once the
        // Text is destroyed.
        while (Time.unscaledTime < endTime && textComponent != null) {
            float progress = (Time.unscaledTime - startTime) / duration;
            float curValue = Mathf.Lerp(fromValue, toValue, progress);
            if (toStringFunc != null) {
                textComponent.text = toStringFunc(curValue);
            }
            else {
                textComponent.text = curValue.ToString();
            }
            yield return null;
        }

        // The last frame usually stops short of the end, so the exact toValue is written once more
        // after the loop. For example, going from 0 to 100 over 2 seconds shows 25 after 0.5
        // seconds and finishes on exactly 100.
        if (textComponent != null) {
            if (toStringFunc != null) {
                textComponent.text = toStringFunc(toValue);
            }
            else {
                textComponent.text = toValue.ToString();
            }
        }

        // Removes the finished entry so the next call on this Text does not try to stop it.
        activeTextCountAnimationCache.Remove(textComponent);
    }
    /// <summary>
    /// Shared by all calls and keyed by component, holding the coroutine started for each Text.
    /// </summary>
    private static Dictionary<Text, Coroutine> activeTextCountAnimationCache = new Dictionary<Text, Coroutine>();
    #endregion

    #region Animations
    /// <summary>
    /// Follows the same stop-then-replace pattern as the count animation, driving Image.fillAmount
    /// instead. Here only a null Image is rejected before starting.
    /// </summary>
    public static Coroutine PlayFillerAnimation(Image imageComponent, float fromValue, float toValue, float duration) {
        if (imageComponent == null) {
            return null;
        }

        if (activeFillerAnimationCache.ContainsKey(imageComponent)) {
            Coroutine global = activeFillerAnimationCache[imageComponent];
            if (global != null) {
                imageComponent.StopCoroutine(global);
            }

            activeFillerAnimationCache.Remove(imageComponent);
        }

        Coroutine newRoutine = imageComponent.StartCoroutine(PlayFillerAnimationRoutine(imageComponent, fromValue, toValue, duration));
        activeFillerAnimationCache.Add(imageComponent, newRoutine);

        return newRoutine;
    }
    static IEnumerator PlayFillerAnimationRoutine(Image imageComponent, float fromValue, float toValue, float duration) {
        float startTime = Time.unscaledTime;
        float endTime = startTime + duration;
        while (Time.unscaledTime < endTime && imageComponent != null) {
            float progress = (Time.unscaledTime - startTime) / duration;
            float curValue = Mathf.Lerp(fromValue, toValue, progress);

            imageComponent.fillAmount = curValue;
            yield return null;
        }

        if (imageComponent != null) {
            // Writes the exact end value, since the loop ends at the last frame's progress.
            imageComponent.fillAmount = toValue;
        }

        activeFillerAnimationCache.Remove(imageComponent);
    }
    private static Dictionary<Image, Coroutine> activeFillerAnimationCache = new Dictionary<Image, Coroutine>();
    #endregion
}
