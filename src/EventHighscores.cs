/*
 * Keeps the event's highscore board: entries saved by players, loaded from and rewritten to one
 * XML file, plus 15 built-in entries that are never saved. CurrentHighscores and IsScoreTop15 both
 * work on the union of the two lists, and SaveHighScore appends one entry and rewrites the whole
 * file. OutputHighscore exports only the saved entries to a timestamped CSV, whose path
 * OpenExportedFile opens later.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using System.Linq;
using System.IO;

public class EventHighscores : MonoBehaviour 
{
	public DrillGameHighscoreGUI scoreGUI;
	[Serializable] 
	public class Highscore
	{ 
		public int points;
		public string playerName;
		public string playerEmail;
		public string timeStamp;
		
		public Highscore(){}
		
		public Highscore(int score, string name, string email)
		{
			points = score;
			playerName = name;
			playerEmail = email;
			timeStamp = System.DateTime.Now.ToString(); 
		}
	}
	
	/// <summary>
	/// Saved entries; Awake creates this list before loading, so it stays empty when no file
	/// exists.
	/// </summary>
	List<Highscore> storedHighscores;
	List<Highscore> fakeHighscores;
	/// <summary>
	/// Returns a new list, saved entries first and built-in ones after, in no sorted order.
	/// </summary>
	public List<Highscore> CurrentHighscores
	{
		get
		{
			List<Highscore> values = new List<Highscore>(storedHighscores);
			values.AddRange(fakeHighscores);
			return values;
		}
	}
	
	/// <summary>
	/// Holds the last export's path, and "None" until OutputHighscore has run.
	/// </summary>
	string exportedFilePath = "None";
	public string ExportedFilePath
	{
		get
		{
			return exportedFilePath;
		}
	}
	
	#region init and highscore behavior
	void Awake()
	{
		storedHighscores = new List<Highscore>();
		LoadHighScore();
		
		// Built-in entries are recreated at each Awake and are never written to the file, so
		// ResetHighscores leaves them on the board.
		fakeHighscores = new List<Highscore>();
		
		fakeHighscores.Add(new Highscore(157, "Ricky", "player@highscores.example"));
		fakeHighscores.Add(new Highscore(142, "Julian", "player@highscores.example"));
		fakeHighscores.Add(new Highscore(131, "Bubbles", "player@highscores.example"));
		fakeHighscores.Add(new Highscore(128, "Jim", "player@highscores.example"));
		
		fakeHighscores.Add(new Highscore(114, "Randy", "player@highscores.example"));
		fakeHighscores.Add(new Highscore(102, "Lucy", "player@highscores.example"));
		fakeHighscores.Add(new Highscore(96, "Sarah", "player@highscores.example"));
		fakeHighscores.Add(new Highscore(84, "Jamie", "player@highscores.example"));
		
		fakeHighscores.Add(new Highscore(72, "Cory", "player@highscores.example"));
		fakeHighscores.Add(new Highscore(68, "Trevor", "player@highscores.example"));
		fakeHighscores.Add(new Highscore(54, "Barbera", "player@highscores.example"));
		fakeHighscores.Add(new Highscore(41, "Trinity", "player@highscores.example"));
		fakeHighscores.Add(new Highscore(35, "Ray", "player@highscores.example"));
		fakeHighscores.Add(new Highscore(23, "Jacob", "player@highscores.example"));
		fakeHighscores.Add(new Highscore(11, "Conky", "player@highscores.example"));
	}
	
	/// <summary>
	/// The stored entries (real players only) live in one XML file under persistentDataPath.
	/// </summary>
	string StorePath
	{
		get { return Path.Combine(Application.persistentDataPath, "EventHighscores.xml"); }
	}
	
	public void DisplayHighscores()
	{
		scoreGUI.DisplayHighscore(CurrentHighscores);
	}
	
	public bool IsScoreTop15(int score)
	{
		List<Highscore> allScores = new List<Highscore>(storedHighscores);
		allScores.AddRange(fakeHighscores);
		
		Highscore newScore = new Highscore(score, string.Empty, string.Empty);
		allScores.Add(newScore);
		
		List<Highscore> rankingList = allScores.OrderByDescending(h => h.points).ToList();
		
		// The loop stops at the first entry equal to the score, so a tie takes the tied entry's
		// place. With no saved entries the 15 built-in scores fill ranks 1 to 15, the lowest being
		// 11: a score of 11 stops at index 14 and qualifies, while 10 lands at index 15 and does
		// not.
		var index = 0;
		foreach(var highscore in rankingList)
		{
			if(highscore.points == score)
			{
				break;
			}
			index++;
		}
		
		return index < 15;
	}
	
	void LoadHighScore()
	{
		if(!File.Exists(StorePath))
		{
			return;
		}
		XmlSerializer serializer = new XmlSerializer(typeof(List<Highscore>));
		using(StreamReader reader = new StreamReader(StorePath))
		{
			// Deserializing replaces the empty list made in Awake with the file's contents.
			storedHighscores = (List<Highscore>)serializer.Deserialize(reader);
		}
	}
	
	/// <summary>
	/// Each save rewrites the whole file with every saved entry.
	/// </summary>
	public void SaveHighScore(int points, string playerName = "", string playerEmail = "")
	{
		storedHighscores.Add(new Highscore(points, playerName, playerEmail));
		WriteHighscores();
	}
	
	void WriteHighscores()
	{
		XmlSerializer serializer = new XmlSerializer(typeof(List<Highscore>));
		// Opening the writer on the path replaces the file's previous contents.
		using(StreamWriter writer = new StreamWriter(StorePath))
		{
			serializer.Serialize(writer, storedHighscores);
		}
	}
	
	/// <summary>
	/// Writes the stored entries, best first, to a new semicolon-separated file for the operator.
	/// </summary>
	public void OutputHighscore()
	{
		List<string> lines = new List<string>();
		lines.Add("Points;Name;Email;Time");
		foreach(Highscore highscore in storedHighscores.OrderByDescending(h => h.points))
		{
			lines.Add(highscore.points + ";" + highscore.playerName + ";" + highscore.playerEmail + ";" + highscore.timeStamp);
		}
		// The file name carries the export time to the second, so exports made in different
		// seconds go to separate files.
		exportedFilePath = Path.Combine(Application.persistentDataPath, "Highscores_" + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + ".csv");
		File.WriteAllLines(exportedFilePath, lines.ToArray());
		Debug.Log("Highscores exported to " + exportedFilePath);
	}
	
	/// <summary>
	/// Clears only the saved entries, then rewrites the file and refreshes the display; the
	/// built-in entries stay.
	/// </summary>
	public void ResetHighscores()
	{
		storedHighscores.Clear();
		WriteHighscores();
		DisplayHighscores();
	}
	
	public void OpenExportedFile()
	{
		if(!File.Exists(exportedFilePath))
		{
			Debug.LogWarning("No exported highscore file to open");
			return;
		}
		// Opens the exported file through a file URL, handled by the system's default program.
		Application.OpenURL("file://" + exportedFilePath);
	}
	
	
	#endregion
}
