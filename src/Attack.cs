/*
 * Declares an empty State subclass that adds no fields or behavior.
 */
using UnityEngine;

public class Attack : State
{

}
