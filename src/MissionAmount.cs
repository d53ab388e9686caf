/*
 * Serializable holder of two integers, amount and progressAmount, with no behavior of its own.
 */
using System;

[Serializable]
public class MissionAmount
{
    public int amount;
    public int progressAmount;
}
