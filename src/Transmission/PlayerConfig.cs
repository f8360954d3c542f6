/*
 * Asset listing the fire levels a player can release and the projectile prefab to spawn. Player
 * asks it which level a held charge reaches. The answer is the last level in list order whose
 * chargeTime the charge meets, or null when none is met.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Transmission
{
    [CreateAssetMenu(menuName = "Transmission/PlayerConfig")]
    public class PlayerConfig : ScriptableObject
    {
        [SerializeField] private List<ActionInfo> _fireLevels;
        [SerializeField] private Projectile _projectilePrefab;

        public ActionInfo GetFireLevelForChargeTime(float chargeTime)
        {
            int fireLevelIndex = GetFireLevelIndexForChargeTime(chargeTime);
            return fireLevelIndex >= 0 ? fireLevels[fireLevelIndex] : null;
        }

        public Projectile projectilePrefab => _projectilePrefab;

        private int GetFireLevelIndexForChargeTime(float chargeTime)
        {
            // Scans from the end. With thresholds 0.5, 2 and 4, a charge of 3 skips 4 and returns
            // index 1. A charge of 0.2, or an empty list, gives -1.
            for (int levelIndex = numFireLevels - 1; levelIndex >= 0; levelIndex--)
            {
                ActionInfo fireLevel = fireLevels[levelIndex];
                if (chargeTime >= fireLevel.chargeTime)
                {
                    return levelIndex;
                }
            }
            return -1;
        }

        private void Awake()
        {
            // Runs the checks only in play mode, not when the asset loads in the editor.
            if (Application.isPlaying)
            {
                CheckFireLevels();
            }
        }

        private void CheckFireLevels()
        {
            float lastChargeTime = 0f;
            for (int lvlIdx = 0; lvlIdx < numFireLevels; lvlIdx++)
            {
                var lvl = fireLevels[lvlIdx];
                // Calls Check on each level in list order.
                lvl.Check();

                float currChargeTime = lvl.chargeTime;
                lastChargeTime = currChargeTime;
            }
        }

        private int numFireLevels => _fireLevels.Count;
        private IReadOnlyList<ActionInfo> fireLevels => _fireLevels;
    }
}
