/*
 * Draws one player's charge as a UI bar each frame by writing a fill proportion and a colour into
 * shader properties on the image's material. _fillFromRight chooses between the left and right
 * property pairs. The colour switches to the cooldown colour while the player is cooling down.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Transmission
{
    public class ChargeBar : MonoBehaviour
    {
        [SerializeField] private bool _fillFromRight;
        [SerializeField] private Player _player;
        [SerializeField] private Image _uiImage;

        [SerializeField] private float _maxChargeTime = 9f;
        [SerializeField] private Color _chargingColor = Color.white;
        [SerializeField] private Color _cooldownColor = Color.grey;
        private Material _material;

        private void Awake()
        {
            // Works on a copy of the material, so these property writes reach only this image and
            // not other users of the source material.
            _material = new Material(_uiImage.material);
            _uiImage.material = _material;
        }

        private void Update()
        {
            float chargeTime = _player.chargeTime;
            bool isCoolingDown = _player.isCoolingDown;

            // Example: a charge of 4.5 with the default maximum of 9 gives 0.5; values above the
            // maximum clamp to 1.
            float fillProportion = Mathf.Clamp01(chargeTime / _maxChargeTime);
            Color fillColor = isCoolingDown ? _cooldownColor : _chargingColor;
            string propName = _fillFromRight ? "_RightProportion" : "_LeftProportion";
            string colorPropName = _fillFromRight ? "_RightColor" : "_LeftColor";

            _material.SetFloat(propName, fillProportion);
            _material.SetColor(colorPropName, fillColor);
        }
    }
}
