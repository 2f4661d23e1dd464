/*
 * Paged pay table dialog: it fades in over 0.3 s, shows one page at a time with prev and next
 * buttons, and fades out before destroying itself on return or back.
 */
using UnityEngine;

public class UIPayTable : UIDialogBase 
{
	private int current_page;
	public Transform[] pages;
	public UIButton buttonNext;
	public UIButton buttonPrev;

	// Use this for initialization
	void Awake () 
	{
		TweenAlpha t = TweenAlpha.Begin (gameObject, 0.3f, 1f);
		t.from = 0f;

		SetPage(0);
	}

	private void SetPage(int id) 
	{
		// Clamps to the page range: with 3 pages, id 5 becomes 2 and -1 becomes 0, and the button
		// at that end is then disabled.
		if (id >= pages.Length)
			id = pages.Length - 1;
		if (id < 0)
			id = 0;

		buttonPrev.GetComponent<UIButton>().isEnabled = (id == 0)? false: true;
		buttonNext.GetComponent<UIButton>().isEnabled = (id == (pages.Length - 1))? false: true;

		for (int i = 0; i < pages.Length; i++)
			pages[i].gameObject.SetActive(i == id);

		current_page = id;
	}

	public void OnPrevClick()
	{
		SetPage(--current_page);
	}

	public void OnNextClick()
	{
		SetPage(++current_page);
	}

	public void OnReturnToGameClick()
	{
		TweenAlpha t = TweenAlpha.Begin (gameObject, 0.3f, 0f);
		t.from = 1f;
		t.onFinishAction = OnFinishAlpha;
	}

	private void OnFinishAlpha()
	{
		Destroy(gameObject);
	}

	public override void OnBackClick ()
	{
		OnReturnToGameClick();
	}
}
