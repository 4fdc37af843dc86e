/*
 * Payloads for the centipede's cooldown, fire-ready and fire-finished events.
 */
using UnityEngine;

public class CoolDownEventArg
{
    public int Amnt;
}

public class ReadyToFireEventArg
{
    public int Amnt;
}

public class FinishedFiringEventArg
{
    public int Amnt;
}
