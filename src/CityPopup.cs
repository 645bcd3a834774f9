/*
 * Popup set at a city's position; its launch button destroys the popup, then makes the given
 * player select a target.
 */
using UnityEngine;
using UnityEngine.UI;

public class CityPopup : MonoBehaviour {

    public Button launchButton;

    public void Init(Player player, City city) {
        transform.position = city.transform.position;
        launchButton.onClick.AddListener(() => {
            Hide();
            player.SelectTarget();
        });
    }

    public void Hide() {
        Destroy(gameObject);
    }
}
