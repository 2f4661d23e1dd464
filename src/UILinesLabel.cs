/*
 * Label that mirrors SlotGame line changes as active over maximum lines, for example 10/20.
 */
using UnityEngine;

public class UILinesLabel: MonoBehaviour
{
	public UILabel labelLines;
	
	void Start()
	{
		SlotGame.OnLinesChanged += SetContent;
	}
	
	void OnDestroy()
	{
		SlotGame.OnLinesChanged -= SetContent;
	}
	
	void SetContent(int lines, int max_lines)
	{
		labelLines.text = lines+"/"+max_lines;
	}
}
