/*
 * App-wide caches of assets loaded from Resources folders, each one built in the static
 * constructor with its path. ResourceCache loads every asset of a type under its path once into a
 * dictionary. The subclass sets the key: an enum value parsed from the asset name, the asset name
 * itself, or the load index for sprite sheets. LoadAll and LoadGameCaches load subsets ahead of
 * time, and any cache not loaded yet loads itself on its first Get.
 */
using System;
using Audio;
using UnityEngine;

public static class Caches {
    static Caches() {
        ShipPreviews = new SpriteSheetCache("Textures/UI/Ships/ShipPreviews");
        ShipPartPreviews = new SpriteSheetCache("Textures/UI/Ships/ShipUpgradePreviews");
        
        HardShopPreviews = new SpriteSheetCache("Textures/UI/HardShop/HardShopPreview");
        SoftShopPreviews = new SpriteSheetCache("Textures/UI/SoftShop/SoftShopPreview");
        OfferShopPreviews = new SpriteSheetCache("Textures/UI/OfferShop/OfferShopPreview");
        OfferPromoPreviews = new SpriteSheetCache("Textures/UI/OfferShop/OfferPromoPreview");
        PremiumAccountShopPreviews = new SpriteSheetCache("Textures/UI/PremiumAccountShop/PremiumAccountShopPreview");

        CaptainSkillPreviews = new SpriteSheetCache("Textures/UI/CaptainSkills/SkillsPreview");

        ShipIcons = new SpriteSheetCache("Textures/UI/Ships/Icons/ShipIcons");

        ChestScenes = new NameCache<GameObject>("Prefabs/Chests");
        BlueprintIconsBig = new EnumCache<DraviBex.SharedLogic.Modules.BlueprintType, Sprite>("Textures/UI/BlueprintIcons/Big");
        BlueprintIconsSmall = new EnumCache<DraviBex.SharedLogic.Modules.BlueprintType, Sprite>("Textures/UI/BlueprintIcons/Small");
        ControlPointLetters = new EnumCache<ControlPoint.CPName, Sprite>("Textures/UI/Letters");
        ControlPointMiniMapLetters = new EnumCache<ControlPoint.CPName, Sprite>("Textures/UI/MiniMap/Letters");
        Achievements = new EnumCache<AchievementType, GameObject>("Prefabs/Markers/Achivement/VicroryPanel");
        AchievementsBattle = new EnumCache<AchievementType, GameObject>("Prefabs/Markers/Achivement/Battle");
        Audio = new NameCache<AudioTrack>("Prefabs/Audio");
    }

    public static SpriteSheetCache ShipPreviews { get; private set; }
    public static SpriteSheetCache ShipPartPreviews { get; private set; }
    public static SpriteSheetCache HardShopPreviews { get; private set; }
    public static SpriteSheetCache SoftShopPreviews { get; private set; }
    public static SpriteSheetCache PremiumAccountShopPreviews { get; private set; }
    public static SpriteSheetCache OfferShopPreviews { get; private set; }
    public static SpriteSheetCache OfferPromoPreviews { get; private set; }
    public static SpriteSheetCache CaptainSkillPreviews { get; private set; }
    public static SpriteSheetCache ShipIcons { get; private set; }

    public static NameCache<GameObject> ChestScenes { get; private set; }
    public static EnumCache<DraviBex.SharedLogic.Modules.BlueprintType, Sprite> BlueprintIconsBig { get; private set; }
    public static EnumCache<DraviBex.SharedLogic.Modules.BlueprintType, Sprite> BlueprintIconsSmall { get; private set; }
    public static EnumCache<ControlPoint.CPName, Sprite> ControlPointLetters { get; private set; }
    public static EnumCache<ControlPoint.CPName, Sprite> ControlPointMiniMapLetters { get; private set; }
    public static NameCache<AudioTrack> Audio { get; private set; }
    public static EnumCache<AchievementType, GameObject> Achievements { get; private set; }
    public static EnumCache<AchievementType, GameObject> AchievementsBattle { get; private set; }

    /// <summary>
    /// The shop, offer and premium previews and AchievementsBattle are not loaded here; they load
    /// on first Get.
    /// </summary>
    public static void LoadAll() {
        ShipPreviews.Load();
        ShipPartPreviews.Load();

        CaptainSkillPreviews.Load();

        ChestScenes.Load();
        ShipIcons.Load();
        BlueprintIconsBig.Load();
        BlueprintIconsSmall.Load();
        ControlPointLetters.Load();
        ControlPointMiniMapLetters.Load();
        Achievements.Load();
        Audio.Load();
    }

    /// <summary>
    /// Loads only audio, ship icons and both control point letter sets.
    /// </summary>
    public static void LoadGameCaches() {
        Audio.Load();
        ShipIcons.Load();
        ControlPointLetters.Load();
        ControlPointMiniMapLetters.Load();
    }
}

public class EnumCache<K, V> : ResourceCache<K, V> where V : UnityEngine.Object {
    public EnumCache(string path) : base(path) { }

    protected override K RestoreKey(V value, int index) {
        // The index is unused. An asset name that matches no enum member makes Enum.Parse throw
        // during Load.
        return (K)Enum.Parse(typeof(K), value.name);
    }
}

public class NameCache<V> : ResourceCache<string, V> where V : UnityEngine.Object {
    public NameCache(string path) : base(path) { }

    protected override string RestoreKey(V value, int index) {
        // Two assets with the same name make Dictionary.Add throw during Load.
        return value.name;
    }
}

public abstract class ResourceCache<K, V> where V : UnityEngine.Object {
    protected string Path;
    private readonly System.Collections.Generic.Dictionary<K, V> _Dict = new System.Collections.Generic.Dictionary<K, V>();

    protected ResourceCache(string path) {
        Path = path;
    }

    public bool Loaded { get; private set; }

    public void Load() {
        // Repeat calls do nothing, so the warm-up lists may overlap.
        if (Loaded)
            return;
        var objArr = UnityEngine.Resources.LoadAll<V>(Path);
        for (var i = 0; i < objArr.Length; i++) {
            // If an Add throws, Loaded stays false and the entries added so far remain in the
            // dictionary.
            _Dict.Add(RestoreKey(objArr[i], i), objArr[i]);
        }
        Loaded = true;
    }

    public void Unload() {
        // After this, the next Get loads from Resources again.
        _Dict.Clear();
        Loaded = false;
    }

    public V Get(K key) {
        if (!Loaded)
            Load();
        // A key that is not present throws KeyNotFoundException.
        return _Dict[key];
    }

    protected abstract K RestoreKey(V value, int index);
}

public class SpriteSheetCache : ResourceCache<int, UnityEngine.Sprite> {
    public SpriteSheetCache(string path) : base(path) { }

    public UnityEngine.Sprite Get(Enum key) {
        // The enum's integer value must equal the sprite's position in the loaded array. Example:
        // a value of 2 gives the third sprite.
        return Get(Convert.ToInt32(key));
    }

    protected override int RestoreKey(UnityEngine.Sprite value, int index) {
        // The key is the position in the array that Resources.LoadAll returns.
        return index;
    }
}
