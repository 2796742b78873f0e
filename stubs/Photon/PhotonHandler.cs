// Stand-in for Photon PUN classic's PhotonHandler: the hidden object whose Update stands for the network. What the
// server would answer is posted here and runs on a later frame; the room's plugin ticks here too.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

internal sealed class PhotonHandler : MonoBehaviour
{
    private struct Message
    {
        public int Frame;
        public Action Action;
    }

    private static readonly Queue<Message> _Messages = new Queue<Message>();
    private static PhotonHandler _Instance;
    private static int _Frame;

    /// <summary>
    /// Runs the action on a later frame (the next one or the one after), as an answer over the network would arrive.
    /// </summary>
    public static void Post(Action action)
    {
        if (_Instance == null)
        {
            var handlerObject = new GameObject("PhotonMono", typeof(PhotonHandler));
            DontDestroyOnLoad(handlerObject);
            _Instance = handlerObject.GetComponent<PhotonHandler>();
        }

        _Messages.Enqueue(new Message { Frame = _Frame, Action = action });
    }

    private void Update()
    {
        _Frame++;

        // A message posted in the frame before may have come after this Update, so only older ones are due. Each is
        // taken off before it runs, so one that throws leaves the rest for the next frame.
        while (_Messages.Count > 0 && _Messages.Peek().Frame < _Frame - 1)
            _Messages.Dequeue().Action();

        DWGamePlugin plugin = PhotonNetwork.ActivePlugin;

        if (plugin != null)
            plugin.Update();
    }

    /// <summary>
    /// Calls the named PUN callback on every behaviour of the scene that has a method of that name.
    /// </summary>
    public static void SendMonoMessage(string methodName, params object[] parameters)
    {
        foreach (MonoBehaviour behaviour in FindObjectsOfType<MonoBehaviour>())
        {
            MethodInfo method = FindMethod(behaviour.GetType(), methodName, null);

            if (method != null)
                method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : parameters);
        }
    }

    /// <summary>
    /// The most derived method of that name, private ones of base classes included; with a parameter count given,
    /// only a [PunRPC] method taking that many.
    /// </summary>
    public static MethodInfo FindMethod(Type type, string methodName, int? rpcParameterCount)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        for (; type != null; type = type.BaseType)
        {
            foreach (MethodInfo method in type.GetMethods(flags))
            {
                if (method.Name != methodName)
                    continue;

                if (rpcParameterCount == null
                    || (method.IsDefined(typeof(PunRPC), true) && method.GetParameters().Length == rpcParameterCount))
                    return method;
            }
        }

        return null;
    }
}
