/*
 * Shows the Photon user id every frame while connected; when disconnected, the text keeps its last
 * value.
 */
using UnityEngine;
using UnityEngine.UI;

public class TEMPPhotonPlayerData : MonoBehaviour
{
    private Text _Text;

    private void Start()
    {
        _Text = GetComponent<Text>();
    }

    private void Update()
    {
        if (PhotonNetwork.connected)
        {
            _Text.text = "Name: " + PhotonNetwork.AuthValues.UserId;
        }
    }
}
