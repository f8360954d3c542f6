/*
 * Tracks the share of grid tiles owned by red and by blue and eases the displayed shares toward
 * the real counts at a capped rate. It shows them as percentages and through two shader properties
 * on a copied material. A second resilience bar moves each frame by the gap between the red and
 * blue shares. When it reaches 1 red wins, at 0 blue wins, and after that it stops moving. Update
 * runs territory, then resilience, then winner, so resilience uses the shares damped in the same
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Transmission
{
    public class GameInfo : MonoBehaviour
    {
        [SerializeField]
        private TileGrid _tileGrid = null;
        private Material _territoryMat = null;
        [SerializeField]
        private Image _territoryImage = null;
        [SerializeField]
        private TMP_Text _redTerritoryPercentageTextUI = null;
        [SerializeField]
        private TMP_Text _blueTerritoryPercentageTextUI = null;

        [SerializeField]
        private float _proportionChangeSpeed = 1f;

        private Material _resilienceMat = null;
        [SerializeField]
        private Image _resilienceImage = null;
        [SerializeField]
        private TMP_Text _redResiliencePercentageTextUI = null;
        [SerializeField]
        private TMP_Text _blueResiliencePercentageTextUI = null;

        [SerializeField]
        private float _resilienceChangePerSecondPerTerritory = 1f;

        private float _dampedBlueProportion;
        private float _dampedRedProportion;
        public float blueTerritoryProportion { get { return _dampedBlueProportion; } }
        public float redTerritoryProportion { get { return _dampedRedProportion; } }

        /// <summary>
        /// Starts midway; 1 means the bar is fully red and 0 fully blue.
        /// </summary>
        private float _resilienceProportion = .5f;
        public float resilienceProportion { get { return _resilienceProportion; } }

        private Owner _gameWinner = Owner.Neutral;
        public Owner gameWinner { get { return _gameWinner; } }

        void Awake()
        {
            // Copy the material so changes to this image don't affect the shared material.
            _territoryMat = new Material(_territoryImage.material);
            _territoryImage.material = _territoryMat;
            // Copy the material so changes to this image don't affect the shared material.
            _resilienceMat = new Material(_resilienceImage.material);
            _resilienceImage.material = _resilienceMat;
        }

        void Start()
        {
            // Seeds the damped shares with the real counts so the bars do not ease up from zero at
            // startup.
            CalculateTerritoryProportions(out _dampedBlueProportion, out _dampedRedProportion);
        }

        void Update()
        {
            UpdateTerritoryInfo();
            UpdateResilienceInfo();
            UpdateGameWinner();
        }

        private void UpdateTerritoryInfo()
        {
            CalculateTerritoryProportions(out float blueProportion, out float redProportion);
            // MoveTowards never overshoots, e.g. at speed 1 and 0.02 s per frame a share moves at
            // most 0.02 toward its target.
            float maxChange = _proportionChangeSpeed * Time.deltaTime;
            _dampedBlueProportion = Mathf.MoveTowards(_dampedBlueProportion, blueProportion, maxChange);
            _dampedRedProportion = Mathf.MoveTowards(_dampedRedProportion, redProportion, maxChange);
            _territoryMat.SetFloat("_RightProportion", _dampedBlueProportion);
            _territoryMat.SetFloat("_LeftProportion", _dampedRedProportion);

            // Each share is rounded on its own and neutral tiles are not shown, so the two texts
            // need not sum to 100.
            int blueAmount = Mathf.RoundToInt(_dampedBlueProportion * 100f);
            int redAmount = Mathf.RoundToInt(_dampedRedProportion * 100f);
            _redTerritoryPercentageTextUI.text = $"{redAmount}%";
            _blueTerritoryPercentageTextUI.text = $"{blueAmount}%";
        }

        private void UpdateResilienceInfo()
        {
            // Once a winner exists the resilience value, bar and texts stop updating.
            if (_gameWinner == Owner.Neutral)
            {
                float difference = redTerritoryProportion - blueTerritoryProportion;
                float change = _resilienceChangePerSecondPerTerritory * difference;
                float deltaChange = change * Time.deltaTime;

                _resilienceProportion += deltaChange;
                // Clamping makes the value land exactly on 0 or 1, which the exact equality checks
                // in UpdateGameWinner rely on.
                _resilienceProportion = Mathf.Clamp01(_resilienceProportion);
                float leftProportion = _resilienceProportion;
                float rightProportion = 1f - _resilienceProportion;
                _resilienceMat.SetFloat("_LeftProportion", leftProportion);
                _resilienceMat.SetFloat("_RightProportion", rightProportion);

                int redAmount = Mathf.RoundToInt(leftProportion * 100f);
                int blueAmount = Mathf.RoundToInt(rightProportion * 100f);
                _redResiliencePercentageTextUI.text = $"{redAmount}%";
                _blueResiliencePercentageTextUI.text = $"{blueAmount}%";
            }
        }

        private void UpdateGameWinner()
        {
            // This class only ever sets a winner and never resets it to Neutral.
            if (_resilienceProportion == 1f)
            {
                _gameWinner = Owner.Red;
            }
            else if (_resilienceProportion == 0f)
            {
                _gameWinner = Owner.Blue;
            }
        }

        /// <summary>
        /// Counts tiles by owner and throws on any Owner value outside the three known ones.
        /// </summary>
        private void CalculateTerritoryProportions(out float blueProportion, out float redProportion)
        {
            int blueTerritories = 0;
            int redTerritories = 0;
            int neutralTerritories = 0;
            foreach (GameTile tile in _tileGrid.allTiles)
            {
                switch (tile.ownedBy)
                {
                    case Owner.Blue:
                        blueTerritories++;
                        break;
                    case Owner.Red:
                        redTerritories++;
                        break;
                    case Owner.Neutral:
                        neutralTerritories++;
                        break;
                    default:
                        throw new System.NotImplementedException();
                }
            }

            // Neutral tiles stay in the denominator, so blue plus red can be under 1; a grid with
            // no tiles divides 0 by 0 and gives NaN.
            int totalTerritories = blueTerritories + redTerritories + neutralTerritories;
            blueProportion = blueTerritories / (float)totalTerritories;
            redProportion = redTerritories / (float)totalTerritories;
        }
    }
}
