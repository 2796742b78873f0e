/*
 * Turns the request queue's events into messages for the player. On Start it resolves the queue
 * from the container and subscribes, then sends each server error code to one abstract hook that a
 * subclass fills in with its own UI. A lost connection and its return arrive as a pair of calls. A
 * missing answer or a server error arrives only after the queue has stopped sending for good.
 */
using System;
using UnityDI;
using UnityEngine;

namespace DraviBex.ServerClientUtils
{
    /// <summary>
    /// Base of the component that tells the player what the request queue meets: a lost connection,
    /// a missing answer or the server's error codes.
    /// </summary>
    public abstract class RequestQueueEventProcessor : MonoBehaviour
    {
        protected abstract string MarketUri { get; }

        /// <summary>
        /// Subscribes in Start rather than Awake, since the subclass fills its dependencies in Awake.
        /// </summary>
        protected void Start()
        {
            // The queue must already be registered in the container when Start runs.
            var requestQueue = ContainerHolder.Container.Resolve<RequestQueue>();
            requestQueue.OnConnectionProblem += ShowConnectionProblem;
            requestQueue.OnConnectionRestored += CloseConnectionProblemMessage;
            requestQueue.OnNoResponse += ShowNoResponse;
            requestQueue.OnServerError += OnServerError;
        }

        /// <summary>
        /// Only gets codes other than Ok, since the queue raises OnServerError only for those.
        /// </summary>
        private void OnServerError(S.Response response)
        {
            switch (response.ResponseCode)
            {
                case S.ResponseCode.HashMismatch:
                    HashCheckMismatch(response.Message);
                    break;
                case S.ResponseCode.OldVersion:
                    // An iPhone player gets the iOS prompt; every other platform, the editor
                    // included, gets the Android one.
                    if (Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        ShowOldVersionIos();
                    }
                    else
                    {
                        ShowOldVersionAndroid();
                    }
                    break;
                case S.ResponseCode.Maintenance:
                    ShowMaintenanceMessagebox();
                    break;
                case S.ResponseCode.DefinitionsUpdated:
                    ShowDefenitionsUpdatedMessage();
                    break;
                // Any code not listed above goes to the generic critical error, together with the
                // server's message.
                default:
                    ShowDefaultCriticalServerError(response.Message);
                    break;
            }
        }

        protected abstract void ShowConnectionProblem();
        protected abstract void CloseConnectionProblemMessage();
        protected abstract void ShowNoResponse(Exception exception);
        protected abstract void HashCheckMismatch(string debugInfo);
        protected abstract void ShowOldVersionAndroid();
        protected abstract void ShowOldVersionIos();
        protected abstract void ShowMaintenanceMessagebox();
        protected abstract void ShowDefenitionsUpdatedMessage();
        protected abstract void ShowDefaultCriticalServerError(string message);
        protected abstract void TryShowStatusMessage();
        protected abstract void UpdateStatusMessageText(string message);
        protected abstract void HideStatusMessage();
    }
}
