/*
 * Pulses a text's alpha between 0.5 and 1 on unscaled time, so it keeps animating while paused.
 */
using UnityEngine;
using TMPro;

namespace Transmission
{
    [RequireComponent(typeof(TMP_Text))]
    public class TextFader : MonoBehaviour
    {
        private TMP_Text _text;

        [SerializeField]
        private float _fadeSpeed = 1f;

        private float alpha
        {
            get { return _text.alpha; }
            set { _text.alpha = value; }
        }

        void Awake()
        {
            _text = GetComponent<TMP_Text>();
        }

        void Update()
        {
            // _fadeSpeed is cycles per second; at 1 the alpha peaks once each second.
            alpha = .25f * (Mathf.Cos(_fadeSpeed * 2f * Mathf.PI * Time.unscaledTime) + 3f);
        }
    }
}
