/*
 * Base class of ball powers, holding the Id consumed on unequip.
 */
using UnityEngine;

public class BallPower
{
    public int Id;
}
