/*
 * Creates the grid of tiles, indexed [col, row] and placed one local unit apart, and seeds
 * starting ownership for red and blue. Other classes reach tiles through GetTileAt with a GridPos.
 * AdjacentTilesForPos and IsPosValid keep neighbour walks inside the grid. The tiles exist only
 * after Awake, so GetTileAt depends on Awake having run.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Transmission
{
    public class TileGrid : MonoBehaviour
    {
        [SerializeField] private GameTile _tilePrefab;

        [SerializeField] private int _numCols = 10;
        [SerializeField] private int _numRows = 10;

        [SerializeField] private GridPos[] _initialRedTiles;
        [SerializeField] private GridPos[] _initialBlueTiles;

        private GameTile[,] _tiles;

        public int numCols => _numCols;
        public int numRows => _numRows;

        public GameTile GetTileAt(GridPos pos)
        {
            // There is no bounds check here. Positions outside [0, numCols) × [0, numRows) throw
            // IndexOutOfRangeException, so callers clamp or validate first.
            return tiles[pos.col, pos.row];
        }

        public IEnumerable<GridPos> AdjacentTilesForPos(GridPos gridPos)
        {
            // Adjacent tiles very intentionally only return valid
            // positions; that is, they will not include (e.g.)
            // negative indices, or indices higher than our max
            if (IsPosValid(gridPos))
            {
                GridPos leftPos = gridPos + GridPos.left;
                if (IsPosValid(leftPos))
                {
                    yield return leftPos;
                }

                GridPos upPos = gridPos + GridPos.up;
                if (IsPosValid(upPos))
                {
                    yield return upPos;
                }

                GridPos rightPos = gridPos + GridPos.right;
                if (IsPosValid(rightPos))
                {
                    yield return rightPos;
                }

                GridPos downPos = gridPos + GridPos.down;
                if (IsPosValid(downPos))
                {
                    yield return downPos;
                }
            }
        }

        public bool IsPosValid(GridPos gridPos)
        {
            return 0 <= gridPos.col && gridPos.col < numCols && 0 <= gridPos.row && gridPos.row < numRows;
        }

        public IEnumerable<GameTile> allTiles
        {
            get
            {
                int currRowIndex = 0;
                // Row-major order: every column of row 0, then row 1, and so on. The iterator is
                // lazy and rereads the tiles each time it is enumerated.
                while (currRowIndex < numRows)
                {
                    int currColIndex = 0;
                    while (currColIndex < numCols)
                    {
                        GridPos gridPos = new GridPos(currColIndex, currRowIndex);
                        yield return GetTileAt(gridPos);

                        currColIndex++;
                    }
                    currRowIndex++;
                }
            }
        }

        private void Awake()
        {
            // Sized [numCols, numRows] to match the [col, row] indexing in GetTileAt.
            _tiles = new GameTile[numCols, numRows];
            for (int rowIdx = 0; rowIdx < numRows; rowIdx++)
            {
                for (int colIdx = 0; colIdx < numCols; colIdx++)
                {
                    GridPos gridPos = new GridPos(colIdx, rowIdx);
                    tiles[colIdx, rowIdx] = CreateTile(gridPos);
                }
            }

            // Blue is applied after red, so a position listed in both starts blue. Listed
            // positions outside the grid throw.
            foreach (GridPos gridPos in initialRedTiles)
            {
                GetTileAt(gridPos).ownedBy = Owner.Red;
            }
            foreach (GridPos gridPos in initialBlueTiles)
            {
                GetTileAt(gridPos).ownedBy = Owner.Blue;
            }
        }

        private GameTile CreateTile(GridPos pos)
        {
            GameTile tile = Instantiate(tilePrefab);
            tile.transform.parent = transform;
            // Grid coordinates map straight to local position, so tile (3, 5) sits 3 units along x
            // and 5 along y from the grid's origin.
            tile.transform.localPosition = new Vector3(pos.col, pos.row);
            tile.gameObject.name = "Tile [" + pos.col + ", " + pos.row + "]";
            return tile;
        }

        private GameTile tilePrefab => _tilePrefab;
        /// <summary>
        /// A null array from serialization is treated as empty, so the loops in Awake need no null
        /// checks.
        /// </summary>
        private GridPos[] initialRedTiles => (_initialRedTiles != null) ? _initialRedTiles : new GridPos[0];
        private GridPos[] initialBlueTiles => (_initialBlueTiles != null) ? _initialBlueTiles : new GridPos[0];
        private GameTile[,] tiles => _tiles;
    }
}
