/*
 * Serializable per-level settings edited inside PlayerConfig's list. chargeTime is the hold
 * threshold that selects the level, strength becomes the flood-fill range in grid steps, and
 * travelSpeed is the projectile's speed in world units per second.
 */
using System;
using UnityEngine;

namespace Transmission
{
    [Serializable]
    public class ActionInfo 
    {
        [SerializeField] private TileAction _opponentTileAction;
        [SerializeField] private TileAction _neutralTileAction;
        [SerializeField] private float _chargeTime;
        [SerializeField] private int _strength = 1;
        [SerializeField] private float _travelSpeed = 1f;

        public int strength => _strength;
        public TileAction opponentTileAction => _opponentTileAction;
        public TileAction neutralTileAction => _neutralTileAction;

        public float chargeTime => _chargeTime;
        public float travelSpeed => _travelSpeed;

        public void Check()
        {

        }
    }
}
