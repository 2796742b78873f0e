/*
 * Times how long an alert widget has been shown. LifeTime starts at minus the length of the
 * animator's current state at Awake, so it reaches zero when that animation ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlertNotificationWidget : MonoBehaviour
{
    public AlertNotification.AlertType Type;

    public float LifeTime { get; private set; }
    public float AnimTime { get; private set; }

    public void Awake()
    {
        AnimTime = GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length;
        ResetLifeTime();
    }

    public void UpdateTime()
    {
        LifeTime += Time.deltaTime;
    }

    public void ResetLifeTime()
    {
        LifeTime = -AnimTime; 
    }

}
