/*
 * Plain record of a player's team and base combat and survival stats.
 */
using UnityEngine;

public class BasePlayerAttributesData
{
    public PunTeams.Team team;
    public int damage;
    public int defense;
    public int hp;
    public int hunger;
    public int speed;
    public float distance;
}
