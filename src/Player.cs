/*
 * Moves the local player between its own side's cities and drives a missile launch through the
 * InteractState steps. Entering a city that holds a missile opens a popup. SelectTarget marks
 * enemy cities with tips. Clicking an enemy city or the enemy player locks the target and opens
 * code entry. Confirm and then StartLaunch clear the source city's missile and have the server
 * spawn the missile and a target marker. Damage puts the player into Die and closes the launch
 * UIs, and Update returns it to Normal after recoveryTime.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class Player : BaseObject {

    /// <summary>
    /// World units per second; Update passes it to MoveTowards, scaled by the smoothed frame time.
    /// </summary>
    public float speed = 5f;

    public InteractState state;
    public Missile missilePrefab;
    bool moving;
    /// <summary>
    /// Walk destination set by OnCityClick; MoveTowards never overshoots, so the player simply
    /// stops on arrival.
    /// </summary>
    Vector3 moveTarget;
    public City currentCity;
    public CityPopup currentCityPopup;
    /// <summary>
    /// Set by OnCityClick or by clicking the enemy Player, and sent as the missile's target by
    /// StartLaunch.
    /// </summary>
    public Vector3 targetCityPos;
    /// <summary>
    /// Recorded by EnterCity in Normal state and used as the missile's spawn point.
    /// </summary>
    public Vector3 srcCityPos;
    public GameObject targetTipPrefab;
    /// <summary>
    /// Tips spawned by SelectTarget; EnterCode gives each one a countdown and then empties the
    /// list.
    /// </summary>
    public List<GameObject> targetTips = new List<GameObject>();
    public GameObject targetingTipPrefab;

    public GameObject model1;
    public GameObject model2;

    /// <summary>
    /// Time.time at the last hit. Update revives the player once the elapsed time exceeds
    /// recoveryTime: with dieMark 12 and recoveryTime 3, the player is back to Normal after 15.
    /// </summary>
    public float dieMark;
    public float recoveryTime;

    public EnterCodeUI entercodeUI;
    public InsertKey insertkeyUI;
    public ConfirmUI confirmUI;

    /// <summary>
    /// Looked up through Game on every access rather than cached.
    /// </summary>
    public static Player LocalPlayer {
        get {
            return Game.GetInstance().GetGameForceLocal().player;
        }
    }

    void Start()
    {
        // Damage and EnterCode call these directly, so each UI must exist in the scene, or those
        // calls throw.
        entercodeUI = FindObjectOfType<EnterCodeUI>();
        insertkeyUI = FindObjectOfType<InsertKey>();
        confirmUI = FindObjectOfType<ConfirmUI>();

    }

    /// <summary>
    /// ClientCallback stops this running on a server-only instance; the NetworkClient check also
    /// skips frames while no client is active.
    /// </summary>
    [ClientCallback]
    void Update () {
        if (!NetworkClient.active)
        {
            return;
        }
        // Side 0 shows model1 and any other side shows model2, reapplied every frame so a side
        // change takes effect at once.
        if (side == 0) {
            model1.SetActive(true);
            model2.SetActive(false);
        } else {
            model1.SetActive(false);
            model2.SetActive(true);
        }
        // While timeRemaing is 90 or more, movement, side bookkeeping and recovery are all
        // skipped; at 95, for example, only the model swap runs.
        if (Game.GetInstance().timeRemaing >= 90) {
            return;
        }
        if (isLocalPlayer) {
            Game.GetInstance().localPlayerSide = side;
            // Assumes sides are 0 and 1: side 1 gives a remote side of 1 - 1 = 0.
            Game.GetInstance().remotePlayerSide = 1 - side;
            if (state == InteractState.Normal && moving) {
                transform.position = Vector3.MoveTowards(transform.position, moveTarget, Time.smoothDeltaTime * speed);
            }
        }

        // Recovery runs for every Player instance, not only the local one, so both clients see the
        // enemy revive.
        if (state == InteractState.Die && Time.time - dieMark > recoveryTime) {
            state = InteractState.Normal;
            if (model1.GetComponent<Animator>() != null) {
                model1.GetComponent<Animator>().Play("KimJongEn");
                // Ticking the animator forces the new state to be applied this frame instead of on
                // the next animator update.
                model1.GetComponent<Animator>().Update(0.01f);
            }
            if (model2.GetComponent<Animator>() != null) {
                model2.GetComponent<Animator>().Play("Trump");
                model2.GetComponent<Animator>().Update(0.01f);
            }
        }
    }

    public override void OnStartLocalPlayer() {
        Debug.Log("Fucking OnStartLocalPlayer" + isClient + " pcid=" + side);
        Game.GetInstance().localPlayerSide = side;
        Game.GetInstance().remotePlayerSide = 1 - side;
    }
    public override void OnStartClient() {
        Debug.Log("OnStartClient" + isClient);
    }
    /// <summary>
    /// Any hit while alive puts the player in Die and stamps dieMark. It also hides the code, key
    /// and confirm UIs and any city popup, which abandons a launch already in progress.
    /// </summary>
    public void Damage(BaseObject damageSrc, Vector3 damageSourcePt, float damageAmount) {

        if (!alive)
            return;
        state = InteractState.Die;
        dieMark = Time.time;
        entercodeUI.Hide();
        insertkeyUI.Hide();
        confirmUI.Hide();
        model1.GetComponent<Animator>().Play("KimBlack");
        model2.GetComponent<Animator>().Play("TrumpBlack");
        if (currentCityPopup != null) {
            currentCityPopup.Hide();
        }
    }

    public override void Die() {
        base.Die();
    }

    /// <summary>
    /// Touching a City collider makes that city current.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other) {
        if (other.GetComponent<City>() != null) {
            SetCurrentCity(other.GetComponent<City>());
        }
    }

    void OnTriggerExit2D(Collider2D other) {
        // Only leaving the current city clears it; exiting another overlapping city is ignored.
        if (currentCity != null && other.gameObject == currentCity.gameObject)
            SetCurrentCity(null);
    }

    /// <summary>
    /// In Normal, clicking an own-side city starts walking to it and enemy cities are ignored. In
    /// SelectingTarget, an enemy city locks the target and moves on to code entry. All other states
    /// ignore clicks.
    /// </summary>
    public void OnCityClick(City c) {
        if (state == InteractState.Normal) {
            if (c.side == side) {
                moveTarget = c.transform.position;
                moving = true;
            }
            return;
        }
        else if (state == InteractState.SelectingTarget) {
            if (c.side != side) {
                targetCityPos = c.transform.position;
                SoundEffectManager.GetInstance().PlaySoundEffect(SoundName.LockTarget);
                EnterCode();
                return;
            }
        }

    }

    /// <summary>
    /// Runs on the Player that was clicked, possibly the remote one. When the local player is
    /// targeting and this player is on the other side, this player's position becomes the local
    /// player's target.
    /// </summary>
    void OnMouseUpAsButton()
    {
        if (LocalPlayer.state == InteractState.SelectingTarget)
        {
            if (side != LocalPlayer.side)
            {
                LocalPlayer.targetCityPos = transform.position;
                SoundEffectManager.GetInstance().PlaySoundEffect(SoundName.LockTarget);
                LocalPlayer.EnterCode();
            }
        }
    }

    /// <summary>
    /// Acts only on a real change. It leaves the old city before entering the new one, so the old
    /// popup is hidden before a new one can be created.
    /// </summary>
    public void SetCurrentCity(City c) {
        if (currentCity != c) {
            if (currentCity != null)
                LeaveCity();
            currentCity = c;
            if (currentCity != null)
                EnterCity();
        }
    }

    public void EnterCity() {
        // Popups and the source position are only taken in Normal, so walking through cities
        // mid-launch doesn't change the launch origin.
        if (state == InteractState.Normal) {
            if (currentCity.hasMissile) {
                CityPopup();
            }
            srcCityPos = currentCity.transform.position;
        }
    }

    public void LeaveCity() {
        if (currentCityPopup != null)
            currentCityPopup.Hide();
    }

    /// <summary>
    /// Only when isLocal is set, so the remote copy of a player never creates UI; the popup is kept
    /// so LeaveCity and Damage can hide it.
    /// </summary>
    public void CityPopup() {
        if (isLocal)
        {
            GameObject cpop = Instantiate(currentCity.popupPrefab1.gameObject);
            CityPopup cp = cpop.GetComponent<CityPopup>();
            cp.Init(this, currentCity);
            currentCityPopup = cp;
        }
    }

    public void SelectTarget() {
        Debug.Log("player " + side + " select target");
        state = InteractState.SelectingTarget;
        City[] cities = FindObjectsOfType<City>();
        foreach (City c in cities) {
            // Marks every non-null city on the other side; enemy players get no tip.
            if (c != null && c.side != side) {
                GameObject targetTip = Instantiate(targetTipPrefab);
                targetTip.transform.position = c.transform.position;
                targetTip.GetComponent<CityTargetTip>().city = c;
                targetTips.Add(targetTip);
            }
        }
    }

    public void EnterCode() {
        Debug.Log("player " + side + " enter code");
        state = InteractState.EnteringCode;
        foreach (GameObject tip in targetTips) {
            if (tip != null) {
                // The locked tip keeps a 10-second countdown, and the rest get 0. A tip at (3,2,0)
                // with the target at (3.2,2,0) is 0.2 apart, so it gets 10.
                if (Vector3.Distance(tip.transform.position, targetCityPos) <= 0.5f) {
                    tip.GetComponent<CityTargetTip>().destroyCountdown = 10.0f;
                } else {
                    tip.GetComponent<CityTargetTip>().destroyCountdown = 0;
                }
            }
        }
        targetTips.Clear();
        entercodeUI.Show();
    }

    /// <summary>
    /// Shows the key UI without changing state.
    /// </summary>
    public void EnterKeyQTE() {
        Debug.Log("player " + side + " enter key QTE");
        insertkeyUI.Show();
    }

    public void Confirm() {
        state = InteractState.Confirm;
        confirmUI.Show();
    }

    public void StartLaunch() {
        Debug.Log("player " + side + " start launch");
        state = InteractState.Normal;
        SoundEffectManager.GetInstance().PlaySoundEffect(SoundName.Lift);
        // Removing the missile also stops EnterCity from opening another popup for this city.
        currentCity.missileStand.SetActive(false);
        currentCity.hasMissile = false;
        CmdGenerateMissile(srcCityPos, targetCityPos);
    }
    
    /// <summary>
    /// Runs on the server. The missile is positioned and given its target before Spawn, so clients
    /// receive it already set up, along with a marker at the target.
    /// </summary>
    [Command]
    void CmdGenerateMissile(Vector3 startPos, Vector3 targetPos) {
        GameObject missileObj = Instantiate(missilePrefab.gameObject);
        missileObj.transform.position = startPos;
        Missile missile = missileObj.GetComponent<Missile>();
        missile.Init(targetPos);
        GameObject tt = Instantiate(targetingTipPrefab);
        tt.transform.position = targetPos;
        NetworkServer.Spawn(missileObj);
        NetworkServer.Spawn(tt);
    }

    public void CancelLaunch() {
        state = InteractState.Normal;
    }

}

/// <summary>
/// SelectingTarget, EnteringCode and Confirm are set in launch order; Die is entered only through
/// Damage.
/// </summary>
public enum InteractState {
    Normal,
    SelectingTarget,
    EnteringCode,
    EnteringKeyQTE,
    Confirm,
    Die
}
