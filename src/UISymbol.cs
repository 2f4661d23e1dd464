/*
 * Displays one reel cell as a SymbolInfo in normal, active or extra-active form. SetActive and
 * SetExtraActive start named coroutines that show their state for a time and then call SetNormal,
 * and SetNormal stops both by name. Each state change goes through SetState for sprite, animator
 * and optional prefab, then SetFrame for the frame and background child renderers. The
 * activeUntilSpin flag pins the active state until SetNormal(true).
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(SpriteRenderer))]
public class UISymbol : MonoBehaviour 
{
	private class AnimInfo
	{
		public float time;
		public Color color;
		public FrameInfo frameInfo;
		
		public AnimInfo(float _time, Color _color, FrameInfo _frameInfo)
		{
			time = _time;
			color = _color;
			frameInfo = _frameInfo;
		}
	}
	
	public SymbolInfo symbol;
	
	SpriteRenderer spriteSymbol;
	SpriteRenderer spriteFrame;
	SpriteRenderer spriteFrameBg;
	Animator animator;
	GameObject objectState;
	
	public void Awake()
	{
		// RequireComponent ensures a SpriteRenderer, so the cast of renderer holds; an Animator is
		// added here at runtime.
		spriteSymbol = (SpriteRenderer)this.renderer;
		animator = this.gameObject.AddComponent<Animator>();
	}
	
	bool isActive = false;
	bool activeUntilSpin = false;
	
	public void SetNormal(bool resetState = false)
	{
		if(resetState)
		{
			activeUntilSpin = false;
		}
		
		// A pinned view ignores plain SetNormal calls, including the one at the end of
		// ActiveAnimation.
		if(activeUntilSpin) return;
		
		spriteSymbol.enabled = true;
		
		isActive = false;
		SetState(symbol.normalSprite, symbol.normalAnim, SlotGame.current.normalDept);
		SetFrame(null, Color.white);
		
		// Stopping by name works because both coroutines are started by their string names.
		StopCoroutine("ActiveAnimation");
		StopCoroutine("ExtraActiveAnimation");
	}
	
	public void SetActive(float time, Color color, bool _activeUntilSpin = false)
	{
		if(_activeUntilSpin) activeUntilSpin = true;
		// A pinned view that is already lit is not restarted.
		if(activeUntilSpin && isActive) return;

		StopCoroutine("ActiveAnimation");
		
		FrameInfo frameInfo = null;
		
		if(symbol.useActiveFrame)
			frameInfo = SlotGame.current.GetFrameInfo(symbol.activeFrameId);

		// A time of zero or less falls back to symbol.activeTime, so 0 gives the default 2 s.
		AnimInfo info = new AnimInfo(time > 0 ? time : symbol.activeTime, color, frameInfo);
		StartCoroutine("ActiveAnimation", info);
	}
	
	IEnumerator ActiveAnimation(AnimInfo info)
	{
		isActive = true;
		
		SetState(symbol.activeSprite, symbol.activeAnim, SlotGame.current.activeDept, symbol.ActivePrefab);
		SetFrame(info.frameInfo, info.color);
		
		yield return new WaitForSeconds(info.time);
		
		SetNormal();
	}

	public void SetExtraActive(float time, Color color)
	{
		StopCoroutine("ExtraActiveAnimation");
		// Clears any lit or frame state first; a pinned view skips this step.
		SetNormal();
		
		FrameInfo frameInfo = null;
		
		if(symbol.useExActiveFrame)
			frameInfo = SlotGame.current.GetFrameInfo(symbol.activeExFrameId);
		
		AnimInfo info = new AnimInfo(time > 0 ? time : symbol.activeTime, color, frameInfo);
		StartCoroutine("ExtraActiveAnimation", info);
	}
	
	IEnumerator ExtraActiveAnimation(AnimInfo info)
	{
		SetState(symbol.activeExSprite, symbol.activeExAnim, SlotGame.current.activeExDept, symbol.activeExPrefab);
		SetFrame(info.frameInfo, info.color);
		
		yield return new WaitForSeconds(info.time);
		
		SetNormal();
	}
	
	private void SetState(Sprite spr, RuntimeAnimatorController anim, int dept, GameObject obj = null)
	{	
		// A null sprite keeps the current one, and a null controller disables the animator.
		if(spr != null)
		{
			spriteSymbol.sprite = spr;
		}

		if(animator != null)
		{
			animator.runtimeAnimatorController = anim;
			animator.enabled = anim != null;
			animator.Rebind();
		}

		// Any new state removes the previous prefab instance.
		if (objectState != null)
			DestroyImmediate(objectState);

		if (obj != null)
		{
			objectState = (GameObject)Instantiate(obj, Vector3.zero, Quaternion.identity);
			objectState.transform.parent = transform;
			objectState.transform.localScale = new Vector3(100, 100);
			
			objectState.transform.localPosition = new Vector3(0, 0);
			
			spriteSymbol.enabled = false;
		}
		
		// Sorting order is set only when no prefab instance is shown; SetFrame reads it right
		// after, so SetState must run first.
		if (objectState == null)
		{
			spriteSymbol.sortingOrder = dept;
		}
	}
	
	private void SetFrame(FrameInfo frameInfo, Color _color)
	{
		if(frameInfo == null)
		{
			// DestroyImmediate leaves the field holding a destroyed object, which Unity's null
			// check treats as null, so the next SetSpriteFrame creates a new child.
			if(spriteFrame != null)
				DestroyImmediate(spriteFrame.gameObject);
			
			if(spriteFrameBg != null)
				DestroyImmediate(spriteFrameBg.gameObject);
			
			return;
		}
		
		// The frame sits one sorting step below the symbol and the background two; only the frame
		// takes the line colour, and only when withLineColor is set.
		SetSpriteFrame(ref spriteFrame, frameInfo.frameSprite, frameInfo.frameAnim, spriteSymbol.sortingOrder - 1, frameInfo.withLineColor ? _color : Color.white);
		SetSpriteFrame(ref spriteFrameBg, frameInfo.bgSprite, frameInfo.bgAnim, spriteSymbol.sortingOrder - 2, Color.white);
	}
	
	/// <summary>
	/// ref lets a renderer created here be stored in the caller's field and reused on later calls.
	/// </summary>
	private void SetSpriteFrame(ref SpriteRenderer srp, Sprite spr, RuntimeAnimatorController anim, int dept, Color color)
	{	
		if(srp == null)
			srp = NGUITools.AddChild<SpriteRenderer>(gameObject);
		
		srp.sortingOrder = dept;
		
		srp.sprite = spr;
		srp.color = color;
		
		if(srp.GetComponent<Animator>() == null)
			srp.gameObject.AddComponent<Animator>();

		srp.GetComponent<Animator>().runtimeAnimatorController = anim;
		srp.GetComponent<Animator>().Rebind();
	}
	
	public void MoveToPosition(Vector3 targetPosition, System.Action onFinish, float time)
	{
		// UIReel passes its settle callback through onFinish.
		TweenPosition.Begin(this.gameObject, time , targetPosition, onFinish);
	}
}
