/*
 * Moves a spawned shot toward its target tile and applies its ActionInfo on arrival. Player calls
 * Setup right after Instantiate; it stores the launcher, target, grid and action and places the
 * shot at the launcher's HQ. Start and Update depend on those fields. On arrival Update builds an
 * ActionApplier to change tile ownership, then a coroutine removes the object.
 */
using UnityEngine;
using System.Collections;

namespace Transmission
{
    /// <summary>
    /// Flies from the launcher's HQ to the target tile, claims tiles once on arrival, then hides
    /// itself until it is destroyed three seconds later.
    /// </summary>
    public class Projectile : MonoBehaviour
    {
        [SerializeField] private SpriteRenderer _renderer;
        [SerializeField] private ParticleSystem _particles;
        [SerializeField] private AudioClip _launchAudio;
        [SerializeField] private AudioClip _explodeAudio;

        [SerializeField] private Color _blueColor = Color.blue;
        [SerializeField] private Color _redColor = Color.red;

        private bool _hasBeenSetup;
        private bool _hasExploded;

        private Player _launchPlayer;
        private GridPos _targetPos;
        private TileGrid _tileGrid;
        private ActionInfo _actionInfo;

        public void Setup(Player launchPlayer, GridPos targetPos, TileGrid tileGrid, ActionInfo actionInfo)
        {
            _launchPlayer = launchPlayer;
            _hasBeenSetup = true;
            _targetPos = targetPos;
            _tileGrid = tileGrid;
            _actionInfo = actionInfo;

            // Parented to the launching player, so it is destroyed along with that player's
            // object.
            transform.SetParent(launchPlayer.transform);
            transform.position = _launchPlayer.hqPosition;
            _renderer.color = ColorForPlayerColor(launchPlayer.color);
        }

        private void Awake()
        {

        }

        private void Start()
        {
            _launchPlayer.audioSource.PlayOneShot(_launchAudio);
        }

        private void Update()
        {
            // Moves at most travelSpeed × deltaTime world units per frame. MoveTowards returns the
            // target itself once within that distance, so the exact equality below is reached.
            // Example: at speed 1, a 4-unit flight takes about 4 seconds.
            transform.position = Vector3.MoveTowards(transform.position, targetPosition, _actionInfo.travelSpeed * Time.deltaTime);

            // The Vector2 cast drops z, so only x and y must match. _hasExploded stops the action
            // from applying again while the object lingers at the target.
            if (!_hasExploded && (Vector2)transform.position == targetPosition)
            {
                _hasExploded = true;
                _launchPlayer.audioSource.PlayOneShot(_explodeAudio);

                ApplyActionToTargetTile();

                _renderer.enabled = false;
                var particlesEmission = _particles.emission;
                // Turning off emission rather than the whole system stops new particles but lets
                // existing ones play out during the delay.
                particlesEmission.enabled = false;

                StartCoroutine(DelayedDestroyCoroutine());
            }
        }

        private IEnumerator DelayedDestroyCoroutine()
        {
            yield return new WaitForSeconds(3f);
            Destroy(gameObject);
        }

        private void ApplyActionToTargetTile()
        {
            new ActionApplier(_launchPlayer, _targetPos, _tileGrid, _actionInfo).Apply();
        }

        private Color ColorForPlayerColor(PlayerColor playerColor)
        {
            switch (playerColor)
            {
                case PlayerColor.Red: return _redColor;
                case PlayerColor.Blue: return _blueColor;
            }
            // Reached only for colours other than Red and Blue.
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Reads the tile's position every frame, so the shot follows the tile if it moves.
        /// </summary>
        private Vector2 targetPosition => target.transform.position;
        private GameTile target => _tileGrid.GetTileAt(_targetPos);
    }
}
