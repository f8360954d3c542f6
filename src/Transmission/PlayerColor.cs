/*
 * The two player sides, without a neutral value.
 */
using UnityEngine;

namespace Transmission
{
    public enum PlayerColor
    {
        Red,
        Blue
    }
}
