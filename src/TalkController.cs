/*
 * Shows text from story tiles in range, moving to the next tile on each talk input, Caps Lock or
 * Space press. The index wraps to zero after the last tile and resets when no tiles are in range.
 */
using UnityEngine;

public class TalkController : MonoBehaviour
{
    private GameplayInput _gameplayInput;
    private int _currentTileIndex;

    private void OnEnable()
    {
        if (_gameplayInput == null)
        {
            _gameplayInput = GameplayInput.Instance;
        }
    }

    private void Update()
    {
        if (StoryTile.StoryTilesInRange.Count == 0)
        {
            _currentTileIndex = 0;
        }

        if (_gameplayInput.TalkPressedThisFrame ||
            Input.GetKeyDown(KeyCode.CapsLock) ||
            Input.GetKeyDown(KeyCode.Space))
        {
            TalkToSomeone();
        }
    }

    private void TalkToSomeone()
    {
        // If the list shrinks below the index without emptying, that press shows nothing and the
        // index stays put.
        if (StoryTile.StoryTilesInRange.Count > 0 && StoryTile.StoryTilesInRange.Count > _currentTileIndex)
        {
            StoryTile curTile = StoryTile.StoryTilesInRange[_currentTileIndex];
            curTile.ShowText();

            // With three tiles in range, presses show tiles 0, 1, 2 and then 0 again.
            _currentTileIndex++;
            if (_currentTileIndex >= StoryTile.StoryTilesInRange.Count)
                _currentTileIndex = 0;
        }
    }
}
