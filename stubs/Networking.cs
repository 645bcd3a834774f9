// Stand-in for UNet: one process is server and local client at once; a [Command] runs in place.
using System;
using System.Linq;

namespace UnityEngine.Networking;

public class NetworkBehaviour : MonoBehaviour {
    public bool isServer, isClient, isLocalPlayer;
    public virtual void OnStartClient() { }
    public virtual void OnStartLocalPlayer() { }
}

public static class NetworkClient {
    public static bool active;
}

public static class NetworkServer {
    public static void Spawn(GameObject g) {
        foreach (NetworkBehaviour b in g.components.OfType<NetworkBehaviour>()) {
            b.isServer = b.isClient = true;
            b.OnStartClient();
            if (b.isLocalPlayer)
                b.OnStartLocalPlayer();
        }
    }
}

public class CommandAttribute : Attribute { }

public class ClientCallbackAttribute : Attribute { }
