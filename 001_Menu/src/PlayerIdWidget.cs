/*
 * Shows the backend player ID in this object's Text whenever it is enabled, once the backend is
 * initialized.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerIdWidget : MonoBehaviour
{
	private void OnEnable()
	{
		if (Backend.Initialized)
		{
			var textView = GetComponent<Text>();
			textView.text = Backend.PlayerID.ToString();
		}
	}
}
