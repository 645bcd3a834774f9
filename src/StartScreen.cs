/*
 * Waits for any key, hides both texts, then dissolves the material by raising _SliceAmount 0.01
 * per frame. Once the value passes 1.0, after roughly a hundred frames, the screen object is
 * destroyed.
 */
using UnityEngine;

public class StartScreen : MonoBehaviour {

    public Material mat;
    float progress;

    public GameObject text1;
    public GameObject text2;
    bool disolving;

	// Use this for initialization
	void Awake () {
        mat.SetFloat("_SliceAmount", 0.0f);
	}
	
	// Update is called once per frame
	void Update () {

        if (!disolving && Input.anyKey) {
            disolving = true;
            text1.SetActive(false);
            text2.SetActive(false);
        }
        if (progress > 1.0f) {
            Destroy(gameObject);
        }
        if (disolving) {
            progress += 0.01f;
            mat.SetFloat("_SliceAmount", progress);
        }
	}
}
