using UnityEngine;

/// <summary>
/// A collectible on a page of the album.
/// </summary>
public class CollectibleContainer : MonoBehaviour
{
    public TranslatedText collectibleName;
    [Tooltip("Left empty when the name stands alone, on two lines")]
    public TranslatedText collectibleType;
    public SpriteRenderer collectibleSpriteRenderer;
    public SpriteRenderer placardSprite;
}
