/*
 * Turns one player's key bindings into Player calls each frame. Key-downs for the four directions
 * become a grid offset, and fire key-down and key-up become OnChargeStarted and OnChargeEnded.
 * _wasFirePressed tracks whether a press is open, so each end call follows a start call, even when
 * both edges land in the same frame. Input is ignored while the time scale is zero.
 */
using UnityEngine;

namespace Transmission
{
    public class PlayerInput : MonoBehaviour
    {
        [SerializeField] private KeyCode _leftKey;
        [SerializeField] private KeyCode _rightKey;
        [SerializeField] private KeyCode _upKey;
        [SerializeField] private KeyCode _downKey;
        [SerializeField] private KeyCode _fireKey;
        [SerializeField] private Player _player;

        private bool _wasFirePressed;

        private void Awake()
        {

        }

        private void Update()
        {
            // A fire release that happens while the time scale is zero is not seen. The press then
            // stays open until a later key-up.
            if (Time.timeScale > 0f)
            {
                ReadMoveInput();
                ReadFireInput();
            }
        }

        private void ReadMoveInput()
        {
            // Offsets from all direction keys pressed this frame are summed into one move.
            GridPos dirPerKeyPress = GridPos.zero;

            if (Input.GetKeyDown(_leftKey))
            {
                dirPerKeyPress += GridPos.left;
            }
            if (Input.GetKeyDown(_rightKey))
            {
                dirPerKeyPress += GridPos.right;
            }
            if (Input.GetKeyDown(_downKey))
            {
                dirPerKeyPress += GridPos.down;
            }
            if (Input.GetKeyDown(_upKey))
            {
                dirPerKeyPress += GridPos.up;
            }

            // Called even with a zero offset, which Player treats as no move.
            player.OffsetSelectionPos(dirPerKeyPress);
        }

        private void ReadFireInput()
        {
            bool wasFirePressedThisFrame = Input.GetKeyDown(_fireKey);
            bool wasFireRelasedThisFrame = Input.GetKeyUp(_fireKey);

            // With a press open, only a release matters. A press in the same frame can only follow
            // that release, so the order is end, then start.
            if (wasFirePressed)
            {
                // If we're still firing this frame
                if (wasFireRelasedThisFrame)
                {
                    // Fire was released, we're done firing
                    OnFirePressEnded();

                    // If fire was pressed this frame (e.g. released and pressed quickly)
                    // begin a new fire
                    if (wasFirePressedThisFrame)
                    {
                        OnFirePressStarted();
                    }
                }
            }
            else
            {
                // We haven't started firing
                if (wasFirePressedThisFrame)
                {
                    // Fire was pressed, we begin firing
                    OnFirePressStarted();

                    // If fire was also released this frame (e.g. pressed and released quickly)
                    // end the fire straight away
                    if (wasFireRelasedThisFrame)
                    {
                        OnFirePressEnded();
                    }
                }
            }
        }

        private void OnFirePressStarted()
        {
            player.OnChargeStarted();
            _wasFirePressed = true;
        }

        private void OnFirePressEnded()
        {
            player.OnChargeEnded();
            _wasFirePressed = false;
        }

        private Player player => _player;
        private bool wasFirePressed => _wasFirePressed;
    }
}
