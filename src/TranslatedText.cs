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

    public void refresh()
    {
        UnityEngine.UI.Text label = GetComponent<UnityEngine.UI.Text>();
        if (label)
        {
            label.text = Text;
        }
    }
}
