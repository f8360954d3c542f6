using UnityEngine;

namespace Transmission
{
    /// <summary>
    /// A full-screen cover that fades in while isShown is true and out while it is false, using
    /// unscaled time so it also moves while game time is frozen.
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class FadeScreen : MonoBehaviour
    {
        private CanvasGroup _canvasGroup;
        [SerializeField]
        private float _fadeSpeed = 1f;

        public bool isShown { get; set; }
        public bool isFullyShown => currentAlpha == 1f;

        private float currentAlpha
        {
            get { return _canvasGroup.alpha; }
            set { _canvasGroup.alpha = value; }
        }

        void Awake()
        {
            _canvasGroup = GetComponent<CanvasGroup>();
            currentAlpha = 0f;
        }

        void Update()
        {
            float targetAlpha = isShown ? 1f : 0f;
            currentAlpha = Mathf.MoveTowards(currentAlpha, targetAlpha, _fadeSpeed * Time.unscaledDeltaTime);
        }
    }
}
