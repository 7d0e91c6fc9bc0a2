/*
 * AAMode choices are numbered implicitly from zero to six in declaration order, so reordering them
 * changes their integer values.
 */
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public enum AAMode
    {
        FXAA2,
        FXAA3Console,
        FXAA1PresetA,
        FXAA1PresetB,
        NFAA,
        SSAA,
        DLAA,
    }
} //namespace
