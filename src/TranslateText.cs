using System;
using System.Collections.Generic;
using Common.Managers;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Writes the translation of translationKey (defaultText where there is none) into the Text on
/// its object, passed through the visitors in order and then the transformation. The text is
/// written when the component is enabled, when a visitor is added and on ForceRefresh.
/// </summary>
public class TranslateText : MonoBehaviour
{
    public enum TransformationMode
    {
        UNTOUCHED, FIRST_LETTER_UPPER
    }

    public string translationKey;
    public string defaultText;
    public TransformationMode transformation = TransformationMode.UNTOUCHED;

    private readonly List<Func<string, string>> visitors = new List<Func<string, string>>();

    void OnEnable()
    {
        Refresh();
    }

    public void AddVisitor(Func<string, string> visitor)
    {
        visitors.Add(visitor);
        Refresh();
    }

    public void ClearVisitors()
    {
        visitors.Clear();
    }

    public void ForceRefresh()
    {
        Refresh();
    }

    private void Refresh()
    {
        if (!isActiveAndEnabled)
            return;

        string text = Manager.Get<TranslationsManager>().GetText(translationKey, defaultText) ?? string.Empty;
        foreach (Func<string, string> visitor in visitors)
        {
            text = visitor(text);
        }
        if (transformation == TransformationMode.FIRST_LETTER_UPPER)
            text = text.FirstLetterUpper();

        GetComponent<Text>().text = text;
    }
}
