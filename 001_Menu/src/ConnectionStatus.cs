/*
 * Each frame shows the Photon ping or "disconnected" and hides the icon wrapper while offline. It
 * tints the icon red when offline, yellow above BigPing and white otherwise.
 */
using UnityEngine;
using UnityEngine.UI;


public sealed class ConnectionStatus : MonoBehaviour
{
    public int BigPing;

    public Image Image;

    public Text PingText;

    public GameObject IconWrapper; // we don't show the wrapper when offline

    private void Update()
    {
        bool connected = PhotonNetwork.connectedAndReady;
        int ping = PhotonNetwork.GetPing();

        this.PingText.text = connected ? ping.ToString() : "disconnected";

        // text color
        this.PingText.color = connected ? Color.white : Color.red;


        this.IconWrapper.SetActive(connected);

        // For example, with BigPing 150 a ping of 200 gives yellow, while a ping of exactly 150
        // stays white.
        this.Image.color = !connected ? Color.red : ping > this.BigPing ? Color.yellow : Color.white;
    }
}
