/*
 * Code console: while its panel is visible, each frame's typed characters build codeText, and a
 * newline checks the text against code. A match plays the unlock sound, hides the panel and calls
 * EnterKeyQTE on the local player; a miss clears the text, as Show also does.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnterCodeUI : MonoBehaviour {

    public GameObject panel;
    public Text codeText;
    public string code;

    public void Show() {
        panel.SetActive(true);
        codeText.text = "";
        SoundEffectManager.GetInstance().PlaySoundEffect(SoundName.ConsoleShow);
    }

    public void Hide() {
        panel.SetActive(false);
    }

    void Update() {
        if (!panel.activeSelf) {
            return;
        }
        foreach (char c in Input.inputString) {
            if (c != '\n') {
                codeText.text += c;
            } else if (codeText.text == code) {
                SoundEffectManager.GetInstance().PlaySoundEffect(SoundName.UnLockConsole);
                Hide();
                Player.LocalPlayer.EnterKeyQTE();
                return;
            } else {
                codeText.text = "";
            }
        }
    }
}
