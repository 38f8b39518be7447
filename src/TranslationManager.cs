using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The game's texts in each language, read from Translations.tsv: a line of language codes after
/// "key", then a key and its texts on each line, split by tabs.
/// </summary>
public class TranslationManager : MonoBehaviour
{
    static TranslationManager s_translationManager = null;
    public static TranslationManager Instance
    {
        get { return s_translationManager; }
    }

    Dictionary<string, Dictionary<string, string>> _texts = new Dictionary<string, Dictionary<string, string>>();
    string _language;

    void Awake()
    {
        s_translationManager = this;
        string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Translations.tsv"));
        string[] languages = lines[0].Split('\t');
        for (int column = 1; column < languages.Length; column++)
        {
            _texts[languages[column]] = new Dictionary<string, string>();
        }
        for (int row = 1; row < lines.Length; row++)
        {
            string[] cells = lines[row].Split('\t');
            for (int column = 1; column < cells.Length; column++)
            {
                _texts[languages[column]][cells[0]] = cells[column];
            }
        }
        _language = DataManager.Idioma;
    }

    void OnDestroy()
    {
        s_translationManager = null;
    }

    public void CambiarIdioma(string lang)
    {
        _language = lang;
        foreach (TranslatedText text in FindObjectsOfType<TranslatedText>())
        {
            text.refresh();
        }
    }

    /// <summary>
    /// The key itself when it has no text in the current language.
    /// </summary>
    public string Translate(string key)
    {
        string text;
        return _texts[_language].TryGetValue(key, out text) ? text : key;
    }
}
