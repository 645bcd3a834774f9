/*
 * Launch confirmation panel: each button hides it, then tells the local player to start or cancel
 * the launch; listeners are added in Start, so the buttons must be set by then.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfirmUI : MonoBehaviour {

    public GameObject panel;
    public Button launchButton;
    public Button cancelButton;

    void Start() {
        launchButton.onClick.AddListener(() => {
            Hide();
            Player.LocalPlayer.StartLaunch();
        });
        cancelButton.onClick.AddListener(() => {
            Hide();
            Player.LocalPlayer.CancelLaunch();
        });
    }

    public void Show() {
        panel.SetActive(true);
    }

    public void Hide() {
        panel.SetActive(false);
    }
}
