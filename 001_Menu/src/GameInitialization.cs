/*
 * Starts loading the menu scene once the initialization UI and windows manager exist.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameInitialization : MonoBehaviour
{
    IEnumerator Start()
    {
        yield return new WaitUntil(
            () => GameInitializationUIManager.Initialized && SingletonBehaviour<WindowsManager>.Instance != null);

        var op = SceneManager.LoadSceneAsync(ApplicationManager.SceneIndexes.Menu);
        // Holding activation stalls progress near 0.9, so the 0.85 check below means loaded and
        // waiting until the backend is initialized.
        op.allowSceneActivation = false;

        yield return new WaitUntil(() => Backend.Initialized);
        yield return new WaitUntil(() => op.progress >= 0.85f);

        op.allowSceneActivation = true;
    }
}
