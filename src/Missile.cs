/*
 * Moves a missile only on the server: after Init it climbs straight up for risingDuration seconds,
 * then faces and flies toward targetPos, exploding within one unit of it. Explode asks Game for a
 * blast shaped by whether a city sits at the target and has a missile, then Die detaches the
 * particle effect.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class Missile : BaseObject
{
    private bool isRising;
    private float fireMark;
    public Vector3 targetPos;

    public ParticleSystem ps;

    public float speed = 4.5f;
    public float explodeRadius = 6.0f;
    public float explodeDamage = 999.0f;

    private float risingDuration = 4.0f;
    private float risingSpeed = 1.0f;

    public void Init(Vector3 targetPos){
        side = -1;
        this.isRising = true;
        this.targetPos = targetPos;
        this.alive = true;
        // Launch time for the rising phase; at risingSpeed 1 the missile climbs roughly 4 units
        // before turning.
        this.fireMark = Time.time;
    }

    // Start is called before the first frame update
    void Start()
    {
        Debug.Log("missile start()");
    }

    // Update is called once per frame
    void Update()
    {
        if(!isServer){
            return;
        }

        if(!alive){
            return;
        }
        if(isRising){
            this.transform.position += Vector3.up * risingSpeed * Time.smoothDeltaTime;
            if(Time.time - fireMark > risingDuration){
                isRising = false;
            }
        }else{
            transform.LookAt(targetPos);
            transform.position = Vector3.MoveTowards(transform.position, targetPos, speed *Time.smoothDeltaTime);
        }
        // Checked in both phases, so a target within one unit explodes even while rising.
        if(Vector3.Distance(transform.position, targetPos) < 1 ){
            Explode();
        }
    }

    public void Explode(){
        // Guard keeps a second call from creating another blast.
        if(!alive){
            return;
        }
        // Only the first city found within 0.5 of the target counts.
        List<City> cities = Util.GetCitiesInRange(targetPos, 0.5f);
        var city = cities.Count > 0 ? cities[0] : null;
        if(city != null ){//if hit a city
            if(city.hasMissile){
                Game.GetInstance().CreateBlast(city.gameObject, targetPos + new Vector3(0, -1, 0), explodeDamage, explodeDamage, false);
            }else{
                Game.GetInstance().CreateBlast(city.gameObject, targetPos + new Vector3(0, -1, 0), 0f, explodeDamage, true);
            }
        }else{//ground
            Game.GetInstance().CreateBlast(null, targetPos, 0f, 0f, true);
        }
        Die();
    }

    public override void Die(){
        ps.Stop();
        // Unparented so the particles persist apart from the missile until destroyed 1.5 seconds
        // later.
        ps.gameObject.transform.SetParent(null);
        Destroy(ps.gameObject, 1.5f);
        base.Die();
    }

}
