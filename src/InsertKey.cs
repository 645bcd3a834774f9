/*
 * Key panel whose one button hides it, then calls Confirm on the local player; the listener is
 * added in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class InsertKey : MonoBehaviour {

    public GameObject panel;
    public Button key;

    void Start() {
        key.onClick.AddListener(() => {
            Hide();
            Player.LocalPlayer.Confirm();
        });
    }

    public void Show() {
        panel.SetActive(true);
    }

    public void Hide() {
        panel.SetActive(false);
    }
}
