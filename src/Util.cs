/*
 * Each query scans every loaded object of its type and returns those within radius of center, the
 * edge included. If none are close enough, the result is an empty list.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Util {
    public static List<Player> GetPlayersInRange(Vector3 center, float radius) {
        List<Player> ret = new List<Player>();
        Player[] players = GameObject.FindObjectsOfType<Player>();
        for (int i = 0; i < players.Length; i++) {
            if (Vector3.Distance(players[i].transform.position, center) <= radius) {
                ret.Add(players[i]);
            }
        }
        return ret;
    }

    public static List<City> GetCitiesInRange(Vector3 center, float radius) {
        List<City> ret = new List<City>();
        City[] cities = GameObject.FindObjectsOfType<City>();
        for (int i = 0; i < cities.Length; i++) {
            if (Vector3.Distance(cities[i].transform.position, center) <= radius) {
                ret.Add(cities[i]);
            }
        }
        return ret;
    }
}
