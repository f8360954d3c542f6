/*
 * Polls GameInfo each frame and, the first time it reports a winner other than Neutral, logs the
 * winner and shows the game-over screen.
 */
using UnityEngine;

namespace Transmission
{
    public class GameOverDetector : MonoBehaviour
    {
        private bool _detectedGameOver;

        [SerializeField]
        private GameInfo _gameInfo = null;
        [SerializeField]
        private GameOverScreen _gameOverScreen = null;

        void Awake()
        {
        }

        void Update()
        {
            if (_detectedGameOver == false)
            {
                Owner winner = _gameInfo.gameWinner;
                if (winner != Owner.Neutral)
                {
                    // Latched so the log message and the screen request happen just once.
                    _detectedGameOver = true;
                    Debug.Log($"{winner} wins!");
                    _gameOverScreen.isShown = true;
                }
            }
        }
    }
}
