/*
 * Shows the player's level on a label, set at Awake and updated on each level change.
 */
using UnityEngine;

public class UIHudLevelControl : MonoBehaviour
{
    public UILabel labelLevel;

    void Awake()
    {
        Player.OnPlayerLevelChanged += LevelUp;

        LevelUp(Player.current.level);
    }

    void OnDestroy()
    {
        Player.OnPlayerLevelChanged -= LevelUp;
    }

    void LevelUp(int level)
    {
        labelLevel.text = level.ToString();
    }
}
