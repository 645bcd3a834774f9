/*
 * Clickable city marker that forwards clicks to the local player and destroys itself once
 * destroyCountdown, infinite unless set, reaches zero.
 */
using UnityEngine;

public class CityTargetTip : MonoBehaviour {

    public City city;
    public float destroyCountdown = float.PositiveInfinity;

    void Update() {
        destroyCountdown -= Time.deltaTime;
        if (destroyCountdown <= 0) {
            Destroy(gameObject);
        }
    }

    void OnMouseUpAsButton() {
        Player.LocalPlayer.OnCityClick(city);
    }
}
