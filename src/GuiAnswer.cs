/*
 * Serializable answer records: a chosen option index, where -1 means none, or free text, grouped
 * per task.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GuiAnswer
{
	public int choiceId = -1;
	public string textAnswer = string.Empty;
}
[System.Serializable]
public class TaskAnswer
{
	public string taskName;
	public List<GuiAnswer> answers;
}
