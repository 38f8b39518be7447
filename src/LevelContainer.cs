using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An island on the map. Pressed while blocked it does nothing; while open and not bought it is bought
/// with spyglasses, when enough are held; once bought it takes the player to its level.
/// </summary>
public class LevelContainer : ButtonParent
{
    public LevelSO level;
    public Text levelName;
    public LevelContainer[] islandsToUnlock;

    [Header("Price")]
    public int price = 5;
    public GameObject priceGO;
    public Animator precioAnimator;

    [Header("Island")]
    public Animator chestAnimator;
    public Animator nieblaAnimator;

    [Header("Routes")]
    public MapRoute mapRouteScript;
    public MapRoute mapRouteScriptAlternate;
    public LevelContainer previousIslandNormal;
    public LevelContainer previousIslandAlternate;

    void Start()
    {
        updateLevelUI();
    }

    public override void ButtonPressed()
    {
        if (GameManager.Instance.IsLevelBlocked(level))
        {
            return;
        }

        if (GameManager.Instance.IsLevelPlayable(level))
        {
            MenuUIManager.Instance.zoomCameraToIsland(this);
        }
        else if (DataManager.Spyglass >= price)
        {
            DataManager.Spyglass -= price;
            DataManager.SetLevelPlayableStatus(level.name, true);
            MenuUIManager.Instance.updateSpyglassText();
            MenuUIManager.Instance.showIslandBoughtAnimation(this);
        }
    }

    /// <summary>
    /// Fog over a blocked island, the price over an open one not yet bought, the name over a bought one.
    /// </summary>
    public void updateLevelUI()
    {
        bool blocked = GameManager.Instance.IsLevelBlocked(level);
        bool playable = GameManager.Instance.IsLevelPlayable(level);
        nieblaAnimator.gameObject.SetActive(blocked);
        priceGO.SetActive(!blocked && !playable);
        levelName.gameObject.SetActive(playable);
    }
}
