/*
 * Shows a GameTile's state each frame. The centre sprite takes the owner's colour, and the outline
 * shader gets left and right colours from the two players' selection flags. Selection highlights
 * pulse between white and the player's colour on a sine wave. The wave's phase restarts whenever
 * the tile changes owner, which Update detects by comparing with the owner it saw last frame.
 */
using UnityEngine;

namespace Transmission
{
    [RequireComponent(typeof(GameTile))]
    public class GameTileRender : MonoBehaviour
    {
        [SerializeField] private SpriteRenderer _outlineRenderer;
        private Material _outlineMat;
        [SerializeField] private SpriteRenderer _centreRenderer;
        private Material _centreMat;

        private GameTile _gameTile;
        private Owner _wasOwnedBy;
        private float _lastOwnershipChangedTime;

        [SerializeField] private Color _neutralColor = Color.white;
        [SerializeField] private Color _blueCentreColor = Color.blue;
        [SerializeField] private Color _redCentreColor = Color.red;
        [SerializeField] private Color _blueHighlightColor = Color.blue;
        [SerializeField] private Color _redHighlightColor = Color.red;
        [SerializeField] private float highlightFadeSpeed = 1f;

        private void Awake()
        {
            _gameTile = GetComponent<GameTile>();

            // Reading Renderer.material gives each tile its own material instance, so colour
            // changes here affect only this tile.
            _outlineMat = outlineRenderer.material;
            _centreMat = centreRenderer.material;
        }

        private void Update()
        {
            // Resets the pulse timer on any ownership change, so a newly captured tile starts its
            // highlight at the same point of the wave.
            if (gameTile.ownedBy != _wasOwnedBy)
            {
                _lastOwnershipChangedTime = Time.time;
                _wasOwnedBy = gameTile.ownedBy;
            }

            centreMat.color = tileCentreColor;
            _outlineMat.SetColor("_LeftColor", leftHighlightColor);
            _outlineMat.SetColor("_RightColor", rightHighlightColor);
        }

        private Color tileCentreColor
        {
            get
            {
                switch (gameTile.ownedBy)
                {
                    case Owner.Neutral: return _neutralColor;
                    case Owner.Blue: return _blueCentreColor;
                    case Owner.Red: return _redCentreColor;
                }
                // Fallback for any Owner value not listed above.
                return _neutralColor;
            }
        }

        private Color leftHighlightColor
        {
            get
            {
                bool isRed = gameTile.isRedSelected;
                bool isBlue = gameTile.isBlueSelected;

                // I want to show Red even when both are selected
                if (isRed) return redHighlightColor;
                else if (isBlue) return blueHighlightColor;
                else return _neutralColor;
            }
        }

        private Color rightHighlightColor
        {
            get
            {
                bool isRed = gameTile.isRedSelected;
                bool isBlue = gameTile.isBlueSelected;

                // I want to show Blue even when both are selected
                if (isBlue) return blueHighlightColor;
                else if (isRed) return redHighlightColor;
                else return _neutralColor;
            }
        }

        /// <summary>
        /// Seconds since the last ownership change seen by Update; this drives the pulse phase.
        /// </summary>
        private float highlightTime => Time.time - _lastOwnershipChangedTime;
        // [0..1]
        private float normalizedHighlightFade => 0.5f * (Mathf.Sin(highlightFadeSpeed * 2f * Mathf.PI * highlightTime) + 1f);
        // [0.33..1]
        private float highlightFade => (normalizedHighlightFade + 0.5f) / 1.5f;

        /// <summary>
        /// Example with highlightFadeSpeed 1: at 0 s the sine is 0, so the blend is 0.67 of the way
        /// to the player colour. At 0.25 s it peaks at 1 (full colour), and at 0.75 s it falls to
        /// 0.33. One cycle lasts 1/highlightFadeSpeed seconds.
        /// </summary>
        private Color blueHighlightColor => Color.Lerp(Color.white, _blueHighlightColor, highlightFade);
        private Color redHighlightColor => Color.Lerp(Color.white, _redHighlightColor, highlightFade);

        private SpriteRenderer outlineRenderer => _outlineRenderer;
        private Material outlineMat => _outlineMat;
        private SpriteRenderer centreRenderer => _centreRenderer;
        private Material centreMat => _centreMat;
        private GameTile gameTile => _gameTile;
    }
}
