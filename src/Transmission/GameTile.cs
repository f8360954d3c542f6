/*
 * Holds a tile's owner and each player's selection flag, which players and renderers read and
 * write directly.
 */
using UnityEngine;

namespace Transmission
{
    public class GameTile : MonoBehaviour
    {
        public Owner ownedBy;
        public bool isRedSelected;
        public bool isBlueSelected;
    }
}
