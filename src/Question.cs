/*
 * Serializable question with type, choices and answer text, grouped into a task's list.
 */
using System.Collections.Generic;

[System.Serializable]
public class Question
{
	public string question;
	public string type;
	public string[] choice;
	public string answer;
}


[System.Serializable]
public class Task
{
	public List<Question> Questions;

}
