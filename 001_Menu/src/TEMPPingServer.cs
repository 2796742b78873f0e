/*
 * A button click starts a coroutine that sends a GET request to a local server. It logs the
 * response body, the network error or the HTTP status, then logs the elapsed time in milliseconds.
 */
using System.Collections;
using UnityDI;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class TEMPPingServer : MonoBehaviour
{
    private void Start()
    {
        GetComponent<Button>().onClick.AddListener(() => { StartCoroutine(ServerTask()); });
    }

    private IEnumerator ServerTask()
    {
        System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();
        // Timing starts before the form is built and stops after the request is disposed, so it
        // covers every frame spent waiting.
        stopwatch.Start();

        WWWForm form = new WWWForm();
        form.AddField("1myField", "myData1");
        form.AddField("2myField", "myData2");
        form.AddField("3myField", "myData3");

        using (UnityWebRequest request = UnityWebRequest.Get("http://localhost/GetData?id=23"))
        {
            request.downloadHandler = new DownloadHandlerBuffer();

            yield return request.Send();

            // Network failures and non-200 statuses are logged as errors on separate branches;
            // only a 200 response logs the body.
            if (request.isNetworkError)
            {
                Debug.LogError(request.error);
            }
            else
            {
                if (request.responseCode != 200)
                {
                    Debug.LogError(request.responseCode);
                }
                else
                {
                    Debug.Log(request.downloadHandler.text);
                }
            }
        }
        stopwatch.Stop();
        Debug.Log(stopwatch.Elapsed.TotalMilliseconds);
    }
}
