/*
 * Who holds a tile or has won; Neutral means neither side.
 */
using UnityEngine;

namespace Transmission
{
    public enum Owner
    {
        Neutral,
        Red,
        Blue
    }
}
