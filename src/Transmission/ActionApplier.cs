/*
 * Claims tiles for the launching player when a projectile lands. Apply reads the target tile's
 * current owner and picks a branch, and every branch ends in RawApplyAction. That method is a
 * breadth-first flood fill that sets ownership on each tile within the action's strength, counted
 * in grid steps. The owner comes from the launching player's colour and the range from
 * ActionInfo.strength. Tiles are read and written through the shared TileGrid, so renderers and
 * players see the result on their next Update.
 */
using System;
using System.Collections.Generic;

namespace Transmission
{
    public class ActionApplier
    {
        private Player _launchPlayer;
        private GridPos _targetPos;
        private TileGrid _tileGrid;
        private ActionInfo _actionInfo;

        public ActionApplier(Player launchPlayer, GridPos targetPos, TileGrid tileGrid, ActionInfo actionInfo)
        {
            _launchPlayer = launchPlayer;
            _targetPos = targetPos;
            _tileGrid = tileGrid;
            _actionInfo = actionInfo;
        }

        public void Apply()
        {
            // Ownership is read when Apply is called, which is at impact. A tile that changed
            // hands while the projectile flew takes the branch for its new owner.
            if (isTileFriendly)
            {
                ApplyFriendly();
            }
            else if (isTileNeutral)
            {
                ApplyNeutral();
            }
            else
            {
                ApplyEnemy();
            }
        }

        private void ApplyFriendly()
        {
            RawApplyAction(_targetPos, playerOwner, actionRange);
        }

        private void ApplyNeutral()
        {
            // Claims with the same flood fill as a friendly target.
            ApplyFriendly();
        }

        private void ApplyEnemy()
        {
            ApplyFriendly();
        }

        private void RawApplyAction(GridPos startPos, Owner changeToOwner, int range)
        {
            // Tracks tiles already claimed. A position can be queued several times from different
            // neighbours, and only its first dequeue is processed.
            ICollection<GridPos> changedSet = new HashSet<GridPos>();

            // Breadth-first search out from the tile, applying the ownership change
            Queue<ApplyQueueElem> applyQueue = new Queue<ApplyQueueElem>();
            applyQueue.Enqueue(new ApplyQueueElem(startPos, range));
            while (applyQueue.Count > 0)
            {
                ApplyQueueElem queueElem = applyQueue.Dequeue();
                GridPos currPos = queueElem.gridPos;

                // Ranges only shrink outward, so the first dequeue of a position carries its
                // largest remaining range and skipping later copies loses nothing. Example:
                // strength 1 at (3,3) claims (3,3) and up to four in-grid neighbours; strength 2
                // claims up to 13 tiles in a diamond; strength 0 claims only the target.
                if (!changedSet.Contains(currPos))
                {
                    int currRange = queueElem.range;

                    // Change ownership on curr tile
                    _tileGrid.GetTileAt(currPos).ownedBy = changeToOwner;
                    changedSet.Add(currPos);

                    // Push neighbours onto queue
                    if (currRange > 0)
                    {
                        int nextRange = currRange - 1;
                        // AdjacentTilesForPos yields only in-grid positions, so the fill never
                        // indexes outside the grid.
                        foreach (GridPos neighbourPos in _tileGrid.AdjacentTilesForPos(currPos))
                        {
                            applyQueue.Enqueue(new ApplyQueueElem(neighbourPos, nextRange));
                        }
                    }
                }
            }
        }

        private bool isTileNeutral
        {
            get { return targetTile.ownedBy == Owner.Neutral; }
        }

        private bool isTileFriendly
        {
            get { return tileOwner == playerOwner; }
        }

        private bool isTileEnemy
        {
            get { return tileOwner != Owner.Neutral && tileOwner != playerOwner; }
        }

        private Owner tileOwner
        {
            get { return targetTile.ownedBy; }
        }

        private Owner playerOwner
        {
            // Only Blue and Red are mapped. Any other colour throws NotImplementedException, which
            // aborts Apply.
            get
            {
                switch (_launchPlayer.color)
                {
                    case PlayerColor.Blue: return Owner.Blue;
                    case PlayerColor.Red: return Owner.Red;
                }
                throw new NotImplementedException();
            }
        }

        private GameTile targetTile
        {
            get { return _tileGrid.GetTileAt(_targetPos); }
        }

        private int actionRange
        {
            get { return _actionInfo.strength; }
        }

        /// <summary>
        /// Pairs a queued position with the range still left to spread from it.
        /// </summary>
        private struct ApplyQueueElem
        {
            public ApplyQueueElem(GridPos gridPos, int range)
            {
                this.gridPos = gridPos;
                this.range = range;
            }

            public GridPos gridPos { get; }
            public int range { get; }
        }
    }
}
