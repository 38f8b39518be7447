using UnityEngine;

/// <summary>
/// The kinds of help bubble an object shows when the player comes near.
/// </summary>
public enum BubbleImageType { NoBubble, Press, Jump, Talk }

/// <summary>
/// Shows the help bubble: the image of the kind asked for, fading in and out.
/// </summary>
public class HelpBubbleManager : MonoBehaviour
{
    static HelpBubbleManager s_helpBubbleManager = null;
    public static HelpBubbleManager Instance
    {
        get { return s_helpBubbleManager; }
    }

    public SpriteRenderer bubbleImage;
    [Tooltip("One sprite for each BubbleImageType, in its order")]
    public Sprite[] bubbleSprites;

    Animator _anim;

    void Awake()
    {
        s_helpBubbleManager = this;
        _anim = GetComponent<Animator>();
    }

    void OnDestroy()
    {
        s_helpBubbleManager = null;
    }

    public void fadeInBubble(BubbleImageType bubbleImageType)
    {
        bubbleImage.sprite = bubbleSprites[(int)bubbleImageType];
        _anim.Play("FadeIn", -1, 0);
    }

    public void fadeOutBubble()
    {
        _anim.Play("FadeOut", -1, 0);
    }
}
