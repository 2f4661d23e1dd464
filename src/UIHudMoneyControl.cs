/*
 * Shows the player's money on a label. Drops are shown at once, while gains count up over 0.6 s.
 */
using UnityEngine;

public class UIHudMoneyControl : MonoBehaviour
{
    public UILabel labelMoney;

    void Awake()
    {
        Player.OnPlayerMoney1Changed += OnMoneyChanged;
		labelMoney.text = string.Format("{0:$ 0.##}", Player.current.money1);
    }

    void OnDestroy()
    {
        Player.OnPlayerMoney1Changed -= OnMoneyChanged;
    }

    void OnMoneyChanged(float oldValue, float newValue)
    {
        if (oldValue >= newValue)
        {
            // A drop or no change is written immediately with up to two decimals.
            labelMoney.text = string.Format("{0:$ 0.##}", newValue);
        }
        else
        {
            string format = "{0:$ 0.##}";
            // Checks whether newValue is whole: 1500 shows as "$ 1500", while 12.5 keeps "$ 12.5".
            if(newValue*100f == Mathf.Round(newValue)*100f){
                format = "{0:$ 0}";
            }
            TweenValue.BeginLabel(labelMoney, 0.6f, oldValue, newValue, format);
        }
    }
}
