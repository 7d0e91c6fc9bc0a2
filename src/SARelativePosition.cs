/*
 * Hidden above, visible, or hidden below, plus temp, numbered zero to three.
 */
using UnityEngine;

public enum SARelativePosition
{
    upperHidden,
    visible,
    lowerHidden,

    temp
}
