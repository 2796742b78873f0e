/*
 * Shows a blueprint as an icon card. It looks up the blueprint definition by id and tints the
 * background by blueprint level. An "xN" badge appears only for counts above one, PreviewSize
 * picks the small or big icon, background and star sprites, and as many star children are shown as
 * the level. The definitions object is fetched on the first Refresh and cached for later calls.
 */
using DraviBex.SharedLogic.Modules;
using UnityEngine;
using UnityEngine.UI;

public class BlueprintPreview : MonoBehaviour
{
    public Image Background;
    public Image ItemView;
    public Text ItemCount;
    public RectTransform StarsHost;

    public Sprite BackgroundSmall;
    public Sprite BackgroundBig;

    public Sprite StarSmall;
    public Sprite StarBig;

    public ItemPreviewSize PreviewSize { get; set; }

    private DraviBex.SharedLogic.Definitions _Defs;

    public void Refresh(string blueprintId, int itemCount = 1)
    {
        if (_Defs == null)
        {
            _Defs = DefinitionsContainer.Instance.Defs;
        }

        BlueprintDef bpDef = _Defs.BlueprintDefDict[blueprintId];
        int level = bpDef.BlueprintLevel;

        // Levels are 1-based here: level 1 reads BlueprintBackgrounds[0], so a level of 0, or one
        // above the array length, throws.
        Color bgColor = ColorConfig.Instance.BlueprintBackgrounds[level - 1];
        Background.color = bgColor;

        ItemCount.transform.parent.gameObject.SetActive(itemCount > 1);
        ItemCount.text = itemCount > 1 ? "x" + itemCount.ToSpacedString() : string.Empty;

        switch (PreviewSize)
        {
            case ItemPreviewSize.Big:
                SetSprites(Caches.BlueprintIconsBig.Get(bpDef.BlueprintType), BackgroundBig, StarBig);
                break;
            case ItemPreviewSize.None:
            case ItemPreviewSize.Small:
            default:
                SetSprites(Caches.BlueprintIconsSmall.Get(bpDef.BlueprintType), BackgroundSmall, StarSmall);
                break;
        }

        // With level 3 and five star children, the first three are shown and the other two are
        // hidden.
        for (int i = 0; i < StarsHost.childCount; i++)
        {
            StarsHost.GetChild(i).gameObject.SetActive(i < level);
        }
    }

    private void SetSprites(Sprite blueprintSprite, Sprite background, Sprite star)
    {
        Background.sprite = background;
        ItemView.sprite = blueprintSprite;
        foreach (var image in StarsHost.GetComponentsInChildren<Image>())
        {
            image.sprite = star;
        }
        
    }


}
