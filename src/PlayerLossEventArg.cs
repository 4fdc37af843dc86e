/*
 * Payload of a "PlayerLossEvent", holding a single integer.
 */
using UnityEngine;

public class PlayerLossEventArg
{
    public int info;
}
