using UnityEngine;

/// <summary>
/// A text in the current language, looked up by its key; it fills the Text on its object, if any.
/// </summary>
public class TranslatedText : MonoBehaviour
{
    public string key;

    public string Text
    {
        get { return TranslationManager.Instance.Translate(key); }
    }

    void Start()
    {
        refresh();
    }

    // A text hidden while the language changed shows the new one when it is shown again.
    void OnEnable()
    {
        if (TranslationManager.Instance)
        {
            refresh();
        }
    }

    public void refresh()
    {
        UnityEngine.UI.Text label = GetComponent<UnityEngine.UI.Text>();
        if (label)
        {
            label.text = Text;
        }
    }
}
