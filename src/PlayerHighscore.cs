/*
 * Holds the rank, name and points labels of one highscore row.
 */
using UnityEngine;

public class PlayerHighscore : MonoBehaviour
{
	public UILabel rankLabel;
	public UILabel nameLabel;
	public UILabel pointLabel;
}
