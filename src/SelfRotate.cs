using UnityEngine;

public class SelfRotate : MonoBehaviour {

    public Vector3 rot;
    float destroyDelay = 5.0f;

	// Use this for initialization
	void Start () {
        // The object removes itself 5 seconds after start.
        Destroy(gameObject, destroyDelay);
	}
	
	// Update is called once per frame
	void Update () {
        // rot is not scaled by time, so rotation speed follows frame rate.
        transform.rotation *= Quaternion.Euler(rot.x, rot.y, rot.z);
	}
}
