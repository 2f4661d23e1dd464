/*
 * Fills a progress sprite with the player's experience as a fraction of the current level range.
 * It sets the value at once on Awake and animates later changes.
 */
using UnityEngine;

public class UIHudExperienceControl : MonoBehaviour
{
    public UISprite experienceSprite;
    private float timeProgress = 0.6f;

    void Awake()
    {
        Player.OnPlayerExperienceChanged += SetProgress;

        // Fraction = experience / (next - prev); prev 100, next 300 and experience 50 give 0.25.
        // next must differ from prev, or the float division gives infinity or NaN.
        float levelRange = Player.current.experience_next - Player.current.experience_prev;
        SetExp(Player.current.experience_current / levelRange);
    }

    void OnDestroy()
    {
        Player.OnPlayerExperienceChanged -= SetProgress;
    }

    void SetProgress(float oldExp, float newExp)
    {
        float levelRange = Player.current.experience_next - Player.current.experience_prev;
        float oldExpPosition = oldExp / levelRange;
        float newExpPosition = newExp / levelRange;

        // Animates the fill from the old fraction to the new one over 0.6 s, calling SetExp on
        // each step.
        TweenValue.Begin(gameObject, timeProgress, oldExpPosition, newExpPosition, SetExp);
    }

    void SetExp(float val)
    {
        experienceSprite.fillAmount = val;
    }
}
