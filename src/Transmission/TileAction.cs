/*
 * Four named actions concerning a tile, with no behaviour of their own.
 */
using System;
using UnityEngine;

namespace Transmission
{
    public enum TileAction
    {
        Convert,
        ConvertAndApply,
        MakeNeutral,
        ApplyAsExisting
    }
}
