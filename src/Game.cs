/*
 * Runs the match clock and blasts through a static instance set in Awake. Each frame timeRemaing
 * drops by the frame time, with no floor, and each active Player is stored under its side.
 * CreateBlast places a small or big blast at pos, disarms the target city and damages the players
 * Util.GetPlayersInRange returns for blastRadius.
 */
using UnityEngine;

public class Game : MonoBehaviour {

    public float timeRemaing;
    public int localPlayerSide;
    public int remotePlayerSide;
    public float blastRadius;
    public GameObject blastPrefab;
    public GameObject bigBlastPrefab;
    /// <summary>
    /// Indexed by side, so sides must be 0 or 1.
    /// </summary>
    GameForce[] forces = { new GameForce(), new GameForce() };
    static Game instance;

    public static Game GetInstance() {
        return instance;
    }

    void Awake() {
        instance = this;
    }

    void Update() {
        timeRemaing -= Time.deltaTime;
        foreach (Player p in FindObjectsOfType<Player>()) {
            forces[p.side].player = p;
        }
    }

    public GameForce GetGameForceLocal() {
        return forces[localPlayerSide];
    }

    public void CreateBlast(GameObject target, Vector3 pos, float cityDamage, float playerDamage, bool small) {
        SoundEffectManager.GetInstance().PlaySoundEffect(SoundName.Explosion);
        Instantiate(small ? blastPrefab : bigBlastPrefab).transform.position = pos;
        if (cityDamage > 0) {
            // target must carry a City when cityDamage is positive.
            City city = target.GetComponent<City>();
            city.hasMissile = false;
            city.missileStand.SetActive(false);
        }
        if (playerDamage > 0) {
            foreach (Player p in Util.GetPlayersInRange(pos, blastRadius)) {
                p.Damage(null, pos, playerDamage);
            }
        }
    }
}

public class GameForce {
    public Player player;
}
