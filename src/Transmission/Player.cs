/*
 * Keeps one player's cursor on the grid and runs its charge-and-fire cycle. PlayerInput forwards
 * moves and fire presses and releases. Moves land only on tiles this player owns, and the cursor
 * jumps back to its starting tile once its tile is lost. Holding fire raises a charge level each
 * frame. Releasing picks a fire level from PlayerConfig, spawns a Projectile aimed at the cursor,
 * and starts a cooldown that drains the charge to zero before charging can start again.
 */
using UnityEngine;

namespace Transmission
{
    public class Player : MonoBehaviour
    {
        [SerializeField] private PlayerColor _color;
        [SerializeField] private GridPos _initialSelectionPos;
        [SerializeField] private TileGrid _tileGrid;
        [SerializeField] private PlayerConfig _playerConfig;
        [SerializeField] private Transform _hqTransform;

        [SerializeField] private float _initialChargeLevel;
        [SerializeField] private float _chargeSpeed = 1f;
        [SerializeField] private float _coolDownSpeed = 2f;
        [SerializeField] private float _maxChargeLevel = 5f;

        [SerializeField] private AudioClip _clickAudio;
        [SerializeField] private AudioSource _audioSource;
        [SerializeField] private AudioSource _chargingAudioSource;

        private GridPos _selectionPos;
        private bool _isCharging;
        private bool _isCoolingDown;
        private float _chargeLevel;
        /// <summary>
        /// Set while fire is held, so a press made during cooldown starts charging once the
        /// cooldown ends.
        /// </summary>
        private bool _chargeRequested;

        public PlayerColor color => _color;
        public GridPos selectionPos => _selectionPos;
        public Vector2 hqPosition => _hqTransform.position;
        public bool isCoolingDown => _isCoolingDown;
        public float chargeTime => _chargeLevel;
        public AudioSource audioSource => _audioSource;

        /// <summary>
        /// The offset may be zero or combine several keys. A zero offset never moves or clicks,
        /// because the clamped position equals the current one.
        /// </summary>
        public void OffsetSelectionPos(GridPos offset)
        {
            TryMoveSelectionPos(selectionPos + offset);
        }

        public void OnChargeStarted()
        {
            // During cooldown only the request is recorded. Update starts charging later from the
            // drained level rather than from _initialChargeLevel.
            _chargeRequested = true;

            // We can only actually start charging if we're not cooling down
            if (!_isCoolingDown)
            {
                _isCharging = true;
                _chargeLevel = _initialChargeLevel;
            }
        }

        public void OnChargeEnded()
        {
            _chargeRequested = false;

            if (_isCharging)
            {
                // Charging stops even when no level is reached. The charge then drains at
                // _chargeSpeed, with no cooldown.
                ActionInfo fireLevel = playerConfig.GetFireLevelForChargeTime(_chargeLevel);
                if (fireLevel != null)
                {
                    LaunchProjectile(selectionPos, fireLevel);
                    // Cooldown drains from the chosen level's threshold, not from the amount held.
                    // Example: with thresholds 0, 2 and 4, a release at 3.1 picks the threshold-2
                    // level, so the level becomes 2 and drains in 1 s at the default cool-down
                    // speed of 2.
                    _chargeLevel = fireLevel.chargeTime;
                    _isCoolingDown = true;
                }
                _isCharging = false;
            }
        }

        private void TryMoveSelectionPos(GridPos newPos)
        {
            // Clamping keeps indexes inside the grid. Pushing against an edge clamps back to the
            // current tile and is ignored.
            GridPos clampedNewPos = ClampedPos(newPos);
            if (clampedNewPos != selectionPos && IsTileOwned(clampedNewPos))
            {
                // The old flag is cleared before the new one is set, so the selection moves rather
                // than spreads.
                SetTileSelected(selectionPos, false);
                _selectionPos = clampedNewPos;
                SetTileSelected(clampedNewPos, true);

                _audioSource.PlayOneShot(_clickAudio);
            }
        }

        private void Awake()
        {
            _selectionPos = _initialSelectionPos;
        }

        private void Start()
        {
            // The flag is written in Start, after scene Awake calls such as TileGrid's, which
            // creates the tiles.
            SetTileSelected(selectionPos, true);
        }

        private void Update()
        {
            // If we're on a tile we no longer own, warp back to initial tile
            if (!IsTileOwned(selectionPos))
            {
                SetTileSelected(selectionPos, false);
                // If the initial tile is also unowned, this re-flags that same tile every frame.
                _selectionPos = _initialSelectionPos;
                SetTileSelected(selectionPos, true);
            }

            // If we were "asked to charge" and aren't right now, let's charge now
            if (!_isCharging && !isCoolingDown && _chargeRequested)
            {
                // Resumes from the current level, which is zero right after cooldown ends, rather
                // than from _initialChargeLevel.
                _isCharging = true;
            }

            // Charge or cool an itsy-bitsy teeny-weeny amoun-eee bit!
            if (_isCharging)
            {
                _chargeLevel += _chargeSpeed * Time.deltaTime;
            }
            else
            {
                // When idle the level falls at _chargeSpeed; during cooldown it falls at
                // _coolDownSpeed.
                float speed = isCoolingDown ? _coolDownSpeed : _chargeSpeed;
                _chargeLevel -= speed * Time.deltaTime;
            }

            // Clamp the charge level into the allowed range [0..max]
            _chargeLevel = Mathf.Clamp(_chargeLevel, 0f, _maxChargeLevel);

            // If our charge level has dropped back to zero, finish cooling down
            if (_chargeLevel == 0f)
            {
                // Exact zero is reached because the clamp turns any undershoot below zero into 0.
                _isCoolingDown = false;
            }

            // The charging sound starts only after 1.5 units of charge. It stops once charging
            // ends or the level is at or below 1.5.
            if (_isCharging && _chargeLevel > 1.5f)
            {
                if (!_chargingAudioSource.isPlaying)
                {
                    _chargingAudioSource.Play();
                }
            }
            else
            {
                _chargingAudioSource.Stop();
            }
            
        }

        private void LaunchProjectile(GridPos targetPos, ActionInfo actionInfo)
        {
            // The projectile gets its player, target, grid and action through Setup, called right
            // after Instantiate and before its Start runs.
            Projectile projectileGO = Instantiate(projectilePrefab);
            projectileGO.Setup(this, targetPos, tileGrid, actionInfo);
        }

        private bool IsTileOwned(GridPos pos)
        {
            GameTile tile = tileGrid.GetTileAt(pos);
            // Throws through desiredOwner for colours other than Blue and Red, and through
            // GetTileAt for positions outside the grid.
            return tile.ownedBy == desiredOwner;
        }

        private Owner desiredOwner
        {
            get
            {
                switch (color)
                {
                    case PlayerColor.Blue: return Owner.Blue;
                    case PlayerColor.Red: return Owner.Red;
                }
                throw new System.NotImplementedException();
            }
        }

        private GridPos ClampedSelectionPos()
        {
            return ClampedPos(selectionPos);
        }

        private GridPos ClampedPos(GridPos pos)
        {
            // Example: on a 10-column grid, column -1 becomes 0 and column 10 becomes 9.
            int col = Mathf.Clamp(pos.col, 0, tileGrid.numCols - 1);
            int row = Mathf.Clamp(pos.row, 0, tileGrid.numRows - 1);
            return new GridPos(col, row);
        }

        private void SetTileSelected(GridPos pos, bool selected)
        {
            GameTile tile = tileGrid.GetTileAt(pos);
            switch (color)
            {
                case PlayerColor.Blue: tile.isBlueSelected = selected; break;
                case PlayerColor.Red: tile.isRedSelected = selected; break;
                default: throw new System.NotImplementedException();
            }
        }

        private Projectile projectilePrefab => playerConfig.projectilePrefab;
        private TileGrid tileGrid => _tileGrid;
        private PlayerConfig playerConfig => _playerConfig;
    }
}
