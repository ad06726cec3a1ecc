/*
 * Colours a buoy for the player that owns it. Primary meshes take the player colour, and secondary
 * meshes take the secondary colour of the palette entry whose primary matches. Flags get fixed
 * shader wave values, and logos are hidden for players other than index 0.
 */
using UnityEngine;

public class BouyTeamColor : MonoBehaviour
{
	public MeshRenderer[] primaryTeamMeshes;
	public MeshRenderer[] secondaryTeamMeshes;
	public MeshRenderer[] flags;
	public GameObject[] tordatraLogos;
	public Color PrimaryTestColor;
	public Color SecondaryTestColor;
	private void Start ()
	{


		var player = BasePlayer.FindPlayerFromChild(this.transform);

		for(int i = 0; i < primaryTeamMeshes.Length; i++)
		{
			ColorMesh(primaryTeamMeshes[i], player.color);
		}

		// Colours are matched through their hex strings; with no match the secondary colour stays
		// white, and with several matches the last one wins.
		string hexColor = HexConverter.ColorToHex(player.color);

		Color secondaryColor = Color.white;
		foreach( var PlayerColor in SingletonInstantiatingMonoBehaviour<PlayerColorController>.Instance.availableColors)
		{
			if(HexConverter.ColorToHex(PlayerColor.primaryColor) == hexColor)
			{
				secondaryColor = PlayerColor.secondaryColor;
			}
		}

		for(int i = 0; i < secondaryTeamMeshes.Length; i++)
		{	
			ColorMesh(secondaryTeamMeshes[i],secondaryColor);
		}

		for(int i = 0; i < flags.Length; i++)
		{
			flags[i].material.SetFloat("_Length", 2f);
			flags[i].material.SetFloat("_Speed", 20f);
		}

		if (player.index != 0)
		{
			for (int i = 0; i < tordatraLogos.Length; i++)
			{
				tordatraLogos[i].SetActive(false);
			}
		}
	}

	private void ColorMesh(MeshRenderer mRenderer, Color color)
	{
		mRenderer.material.color = color;
	}


}
