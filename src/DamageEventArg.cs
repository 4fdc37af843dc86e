/*
 * Payload of a "DamageEvent": damage amount, the source's tag, name and object, and hit location.
 */
using UnityEngine;

public class DamageEventArg
{
    public int damageValue;
    public string damageSourceTag = string.Empty;
    public string damageSourceName = string.Empty;
    public GameObject damageSourceObj;
    public Vector3 damageLocation;
}
