/*
 * Fades a canvas group in when shown, pausing game time, and swaps the music for celebration audio
 * while the object is active. It labels and colours the winner's text and reloads the "Game" scene
 * on Space after a separate fade screen fully covers the view. The fade uses unscaled time because
 * showing sets timeScale to 0. It starts hidden and inactive; setting isShown true reactivates it,
 * and once hidden with alpha at 0 it deactivates itself.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using System.Collections;

namespace Transmission
{
    [RequireComponent(typeof(CanvasGroup))]
    public class GameOverScreen : MonoBehaviour
    {
        private CanvasGroup _canvasGroup;
        [SerializeField]
        private float _fadeSpeed = 1f;

        [SerializeField]
        private FadeScreen _fadeScreen = null;
        [SerializeField]
        private TMP_Text _xWinsText = null;
        [SerializeField]
        private Color _redColor = Color.red;
        [SerializeField]
        private Color _blueColor = Color.blue;
        [SerializeField]
        private GameInfo _gameInfo = null;

        private float _targetAlpha = 0f;
        public bool isShown
        {
            get { return _isShown; }
            // Only true activates the object and pauses time; false just retargets the fade, and
            // Update deactivates the object when alpha reaches 0.
            set
            {
                _isShown = value;
                if (value) 
                {
                    gameObject.SetActive(true);
                    Time.timeScale = 0f;
                }
                _targetAlpha = value ? 1f : 0f;
            }
        }
        private bool _isShown = false;
        private bool _isReloading;

        [SerializeField]
        private AudioSource _celebrationAudio = null;
        [SerializeField]
        private AudioSource _musicAudioSource = null;

        private float currentAlpha
        {
            get { return _canvasGroup.alpha; }
            set { _canvasGroup.alpha = value; }
        }

        void Awake()
        {
            _canvasGroup = GetComponent<CanvasGroup>();
            currentAlpha = 0f;
            // Update does not run while the object is inactive, so the Space key is read only once
            // the screen has been shown.
            gameObject.SetActive(false);
        }

        void OnEnable()
        {
            _musicAudioSource.Stop();
            _celebrationAudio.Play();
        }

        void OnDisable()
        {
            _celebrationAudio.Stop();
        }

        void Update()
        {
            if (_targetAlpha != currentAlpha)
            {
                currentAlpha = Mathf.MoveTowards(currentAlpha, _targetAlpha, _fadeSpeed * Time.unscaledDeltaTime);
            }

            if (_isReloading == false && Input.GetKeyDown(KeyCode.Space))
            {
                _isReloading = true;
                StartCoroutine(ReloadGameCoroutine());
            }

            if (isShown)
            {
                Owner winner = _gameInfo.gameWinner;
                if (winner != Owner.Neutral)
                {
                    Color color = winner == Owner.Red ? _redColor : _blueColor;
                    _xWinsText.faceColor = color;
                    _xWinsText.text = $"{winner} Won!";
                }
            }

            if (isShown == false && currentAlpha == 0f)
            {
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Waits frame by frame for full cover, then restores time scale before loading, since
        /// timeScale is global and stays at 0 across the scene load.
        /// </summary>
        private IEnumerator ReloadGameCoroutine()
        {
            _fadeScreen.isShown = true;

            while (_fadeScreen.isFullyShown == false)
            {
                yield return null;
            }

            Time.timeScale = 1f;
            SceneManager.LoadScene("Game");
        }
    }
}
