/*
 * Shows a game download as a bar whose x scale is 50 times the loader's progress, polled every 0.1
 * seconds once Init runs, so a progress of 0.5 gives 25.
 */
using UnityEngine;
using System.Collections;

public class UIDownloadProgress : MonoBehaviour 
{
	public SpriteRenderer progressLineSprite;
	
	public void Init(GameItemInfo gi)
	{
		StartCoroutine (LoadProgress(gi));
	}

	public void SetDownloadProgress(float progress)
	{
		progressLineSprite.transform.localScale = new Vector3(50 * progress, 1, 1);
	}

	private IEnumerator LoadProgress(GameItemInfo gi)
	{
		while (gameObject) 
		{
			if (gi.loader != null)
			{
				SetDownloadProgress(gi.loader.progress);
			}

			yield return new WaitForSeconds(0.1f);
		}
		
		yield return 0;
	}
}
