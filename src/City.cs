/*
 * Side-owned city with an optional missile stand; clicks go to the local player.
 */
using UnityEngine;

public class City : BaseObject {

    public bool hasMissile;
    public GameObject missileStand;
    public CityPopup popupPrefab1;

    void OnMouseUpAsButton() {
        Player.LocalPlayer.OnCityClick(this);
    }
}
