/*
 * A player; Move compares its id with the turn holder's PlayerId.
 */
using UnityEngine;

public class PlayerModel
{
    public string id;
    public string name;
    public Texture2D icon;
}
