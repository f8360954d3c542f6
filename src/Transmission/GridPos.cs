/*
 * A board cell's column and row as a value type, with unit steps and addition for moving between
 * cells. Equality and hashing use both coordinates, so positions can serve as dictionary keys and
 * set members.
 */
using System;
using DalbeVel.Utils.Hash;
using UnityEngine;

namespace Transmission
{
    /// <summary>
    /// A tile's column and row. Tiles sit at localPosition (col, row), so up is row + 1 and right
    /// is col + 1.
    /// </summary>
    [Serializable]
    public struct GridPos : IEquatable<GridPos>
    {
        [SerializeField] private int _col;
        [SerializeField] private int _row;

        public GridPos(int col, int row)
        {
            _col = col;
            _row = row;
        }

        public int col => _col;
        public int row => _row;

        public static GridPos zero => new GridPos(0, 0);
        public static GridPos left => new GridPos(-1, 0);
        public static GridPos right => new GridPos(1, 0);
        public static GridPos up => new GridPos(0, 1);
        public static GridPos down => new GridPos(0, -1);

        /// <summary>
        /// Addition does no bounds check: (0, 0) + left gives (-1, 0), which is off the board.
        /// </summary>
        public static GridPos operator +(GridPos lhs, GridPos rhs) => new GridPos(lhs.col + rhs.col, lhs.row + rhs.row);
        public static bool operator ==(GridPos lhs, GridPos rhs) => lhs.Equals(rhs);
        public static bool operator !=(GridPos lhs, GridPos rhs) => !lhs.Equals(rhs);

        public bool Equals(GridPos other) => col == other.col && row == other.row;
        public override bool Equals(object obj) => obj is GridPos other && Equals(other);
        /// <summary>
        /// Equal positions combine the same two ints, so their hashes match, as Dictionary and
        /// HashSet require.
        /// </summary>
        public override int GetHashCode() => HashUtils.Combine(col, row);
    }
}
