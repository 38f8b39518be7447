using UnityEngine;

/// <summary>
/// Opens the zoom of the collectible on the same object.
/// </summary>
public class CollectibleButton : ButtonParent
{
    public override void ButtonPressed()
    {
        MenuUIManager.Instance.openCollectibleZoom(GetComponent<CollectibleContainer>());
    }
}
