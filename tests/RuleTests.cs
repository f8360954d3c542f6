/*
 * Checks rule helpers without driving the game: choosing a fire level for a charge time, the hash
 * combiner's formula and folding, and the null-or-default checks.
 */
using System.Collections.Generic;
using DalbeVel.Utils;
using DalbeVel.Utils.Hash;
using Transmission;
using UnityEngine;
using Xunit;

namespace Transmission.Tests
{
    public class RuleTests
    {
        /// <summary>
        /// Builds a fire level that differs only in its charge threshold.
        /// </summary>
        private static ActionInfo Level(float chargeTime) => new ActionInfo().SetField("_chargeTime", chargeTime);

        [Fact]
        public void FireLevelIsTheHighestReachedAndNoneBelowTheLowest()
        {
            // Thresholds ascend with a duplicate 1.5; 2.9 must return the later duplicate, and
            // anything under 0.5 or an empty list gives null.
            var levels = new List<ActionInfo> { Level(0.5f), Level(1.5f), Level(1.5f), Level(3f) };
            PlayerConfig config = ScriptableObject.CreateInstance<PlayerConfig>(("_fireLevels", levels));

            Assert.Null(config.GetFireLevelForChargeTime(0.49f));
            Assert.Same(levels[0], config.GetFireLevelForChargeTime(0.5f));
            Assert.Same(levels[2], config.GetFireLevelForChargeTime(2.9f));
            Assert.Same(levels[3], config.GetFireLevelForChargeTime(10f));
            Assert.Null(ScriptableObject.CreateInstance<PlayerConfig>(("_fireLevels", new List<ActionInfo>())).GetFireLevelForChargeTime(10f));
        }

        [Fact]
        public void HashCombineAppliesTheXorLastAndFoldsArraysInOrder()
        {
            int magic = unchecked((int)0xE1C88647);
            // Recomputes Combine(5, 7) by hand: the constant and the shifts of the first value are
            // added to the second, and the xor with the first comes last.
            Assert.Equal(5 ^ (7 + magic + (5 << 6) + (5 >> 2)), HashUtils.Combine(5, 7));
            // The array form folds from left to right, returns a single element unchanged and
            // throws on an empty array.
            Assert.Equal(HashUtils.Combine(HashUtils.Combine(1, 2), 3), HashUtils.Combine(new[] { 1, 2, 3 }));
            Assert.Equal(42, HashUtils.Combine(new[] { 42 }));
            Assert.ThrowsAny<System.IndexOutOfRangeException>(() => HashUtils.Combine(new int[0]));
            Assert.NotEqual(new GridPos(1, 2).GetHashCode(), new GridPos(2, 1).GetHashCode());
        }

        [Fact]
        public void NullChecksTreatDefaultValuesAsNull()
        {
            Assert.True(RefUtils.IsNull<string>(null));
            Assert.False(RefUtils.IsNull("x"));
            // Value types count as null when they hold their default value, such as 0 or
            // GridPos.zero.
            Assert.True(RefUtils.IsNullOrDefault(0));
            Assert.True(RefUtils.IsNullOrDefault(GridPos.zero));
            Assert.False(RefUtils.IsNullOrDefault(GridPos.up));
        }
    }
}
