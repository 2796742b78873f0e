/*
 * Fills a RawImage with the menu's blur snapshot render texture when one exists, and with a
 * placeholder texture otherwise. The choice is made again each time the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlurBackgroundView : MonoBehaviour
{
  private const string BlurPlaceholderPath = "Textures/UI/BlurBackground/BlurPlaceholder";

  private static Texture _BlurPlaceholder;

  private RawImage _RawImage;

  public static Texture BlurPlaceholder
  {
    get
    {
      // Loaded from Resources on first access and then cached in a static field shared by all
      // instances.
      if (_BlurPlaceholder == null)
      {
        _BlurPlaceholder = Resources.Load<Texture>(BlurPlaceholderPath);
      }
      return _BlurPlaceholder;
    }
  }

  private void Awake()
  {
    _RawImage = GetComponent<RawImage>();
  }

  private void OnEnable()
  {
    if (_RawImage != null &&
        MenuPostProcessController.Instance != null &&
        MenuPostProcessController.Instance.BlurSnapshotBuffer != null &&
        MenuPostProcessController.Instance.BlurSnapshotBuffer.RenderTexture != null)
    {
      _RawImage.texture = MenuPostProcessController.Instance.BlurSnapshotBuffer.RenderTexture;
    }
    else
    {
      _RawImage.texture = BlurPlaceholder;
    }
  }
}
