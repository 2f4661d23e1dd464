/*
 * Each frame, in edit mode too, copies its fillAmount into the assigned sprite, doing nothing
 * while sprite is null.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIFilledSpriteAnimation : MonoBehaviour
{
	public float fillAmount = 0.0f;
	public UISprite sprite;
	
	void Start(){}
	void Update()
	{
		if(sprite != null)
		{
			sprite.fillAmount = fillAmount;
		}
	}
	
}
