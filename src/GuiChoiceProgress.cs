/*
 * Draws a row of progress dots in an NGUI table, with a filled dot marking the current question.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiChoiceProgress : MonoBehaviour
{
	[SerializeField]
	private GuiEduQuestions guiEduQuestions;

	
	[SerializeField]
	private UITable progressTable;
	
	[SerializeField]
	private GameObject progressSprite;
	
	private List<GameObject> progressSpriteList = new List<GameObject>();

	
	public void ShowCurrentProgress(int currentIndex, int length)
	{
		//destroy list
		foreach(GameObject temp in progressSpriteList)
		{
			// Destroyed immediately rather than at frame end, so the Reposition below lays out
			// only the new dots.
			DestroyImmediate(temp);
		}
		
		//clear list
		progressSpriteList.Clear();
		
		// Creates length+1 dots: for example, length 4 gives five dots, and the one at
		// currentIndex is filled.
		for(int i =0; i < length+1; i++)
		{
			GameObject temp = NGUITools.AddChild(progressTable.gameObject, progressSprite);
			if(i == currentIndex)
			{
				temp.GetComponent<UISprite>().spriteName = "progress_dot_filled";
			}
			else
			{
				temp.GetComponent<UISprite>().spriteName = "progress_dot_empty";
			}
			progressSpriteList.Add(temp);
		}
		
		progressTable.Reposition();
	}

}
