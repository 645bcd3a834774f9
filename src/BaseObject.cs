/*
 * Networked base holding a side and an alive flag; Die clears alive, then destroys the GameObject.
 */
using UnityEngine.Networking;

public class BaseObject : NetworkBehaviour {

    public int side;
    public bool alive = true;

    public bool isLocal {
        get {
            return isLocalPlayer;
        }
    }

    public virtual void Die() {
        alive = false;
        Destroy(gameObject);
    }
}
