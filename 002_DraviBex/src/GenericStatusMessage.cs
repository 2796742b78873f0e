/*
 * Wraps a serialized UI Text so callers set and read its string through Message.
 */
using UnityEngine;
using UnityEngine.UI;

public class GenericStatusMessage : MonoBehaviour
{
    [SerializeField]
    private Text _text;

    public string Message {
        set {
            _text.text = value;
        }
        get {
            return _text.text;
        }
    }
}
