/// <summary>
/// Preview sizes for items: None, Small or Big.
/// </summary>
public enum ItemPreviewSize
{
    None,
    Small,
    Big,
}
