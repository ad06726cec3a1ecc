/*
 * Finds oil and gas pockets in a splat map texture and stores them on a ScriptableObject asset.
 * BuildPockets copies the texture into a 2D colour grid and scans it row by row. Each pocket pixel
 * not yet visited seeds ProcessPixel, which floods the connected region, widens the shared
 * startX/endX/startY/endY box and collects pixels in pocketPixels. The colour at the box's centre
 * then decides whether the region becomes the oil pocket, a gas pocket or neither.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An x, y cell of the splat map grid, where x is the column and y the row.
/// </summary>
[System.Serializable]
public struct Pixel
{
	public int x;
	public int y;

	public override bool Equals(object other)
	{
		if (other == null)
		{
			return false;
		}
		else if (other is Pixel)
		{
			Pixel otherP = (Pixel)other;
			return ((this.x == otherP.x) && (this.y == otherP.y));
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// x XOR y: (1, 2) and (2, 1) both hash to 3, and only Equals tells them apart.
	/// </summary>
	public override int GetHashCode()
	{
		return this.x ^ this.y;
	}
}

[System.Serializable]
public class LevelTerrain : ScriptableObject
{
	/// <summary>
	/// One detected region: the centre of its bounding box, plus the pixels the fill reached, which
	/// are stored for gas pockets only.
	/// </summary>
	[System.Serializable]
	public struct TerrainPocket
	{
		public int				midPointX;
		public int				midPointY;
		[HideInInspector]
		public Pixel[]			pixels;
	}

	public Texture2D			splatMap;
	public TerrainPocket		oilPocket;
	public List<TerrainPocket>	gasPockets;

	/// <summary>
	/// pixels[x, y] holds the splat colour. processedPixels marks cells already visited or
	/// rejected, so no region is filled twice.
	/// </summary>
	private Color[,]			pixels;
	private bool[,]				processedPixels;

	private int					startX;
	private int					endX;

	private int					startY;
	private int					endY;

	private int					splatWidth;
	private int					splatHeight;

	private List<Pixel>			pocketPixels;

	public void BuildPockets()
	{
		gasPockets = new List<TerrainPocket>();
		oilPocket = new TerrainPocket();

		// GetPixels returns rows one after another, so index j + i * width maps to column j, row
		// i. For example, on a 256-wide map index 513 is (1, 2).
		Color[] rawSplatMapText = splatMap.GetPixels();
		splatWidth = splatMap.width;
		splatHeight = splatMap.height;

		pixels = new Color[splatWidth, splatHeight];
		for (int i = 0; i < splatHeight; i++)
			for (int j = 0; j < splatWidth; j++)
			{
				pixels[j, i] = rawSplatMapText[j + i * splatWidth];
			}

		processedPixels = new bool[splatWidth, splatHeight];
		for (int i = 0; i < splatHeight; i++)
			for (int j = 0; j < splatWidth; j++)
			{
				processedPixels[j, i] = false;
			}

		pocketPixels = new List<Pixel>();
	
		Pixel tempPixel = new Pixel();

		for (int i = 0; i < splatHeight; i++)
		{
			for (int j = 0; j < splatWidth; j++)
			{
				tempPixel.x = j;
				tempPixel.y = i;

				// A pocket pixel is any pixel with alpha above zero, or with red, green and blue
				// all below 0.1.
				if (pixels[j,i].a > 0f || 
					(pixels[j, i].r < 0.1f && pixels[j, i].g < 0.1f && pixels[j, i].b < 0.1f))
				{
					if (!processedPixels[j, i])
					{
						// The box starts as this one pixel, and ProcessPixel widens it.
						startX = j;
						endX = j;
						startY = i;
						endY = i;

						ProcessPixel(tempPixel);

						// Centre of the box, rounded down: startX 10 and endX 15 give 10 +
						// (int)2.5 = 12.
						int midPointX = startX + (int)(((float)endX - startX) * 0.5f);
						int midPointY = startY + (int)(((float)endY - startY) * 0.5f);

						// A centre darker than 0.5 on every channel marks the oil pocket, and a
						// later dark region overwrites an earlier one. Otherwise, alpha above 0.1
						// makes a gas pocket. A region matching neither is dropped.
						if (pixels[midPointX, midPointY].r < 0.5f &&
							pixels[midPointX, midPointY].g < 0.5f &&
							pixels[midPointX, midPointY].b < 0.5f)
						{
							oilPocket.midPointX = midPointX;
							oilPocket.midPointY = midPointY;

							Debug.Log("Processed a oil pocket");
						}
						else if (pixels[midPointX, midPointY].a > 0.1f)
						{
							TerrainPocket pocket = new TerrainPocket();
							pocket.midPointX = midPointX;
							pocket.midPointY = midPointY;
							pocket.pixels = pocketPixels.ToArray();

							gasPockets.Add(pocket);

							Debug.Log("Processed a gas pocket");
						}

						// pocketPixels is shared across regions, so it must be emptied before the
						// next seed.
						pocketPixels.Clear();
						System.GC.Collect();
					}
				}
				else
				{
					processedPixels[j, i] = true;
				}
			}
		}
	}

	bool pixelIsValid(Pixel pixel)
	{
		if (pixel.x < 0 || pixel.x >= splatWidth || pixel.y < 0 || pixel.y >= splatHeight)
		{ return false; }
		return true;
	}

	/// <summary>
	/// Four-way flood fill that also widens the bounding box. A stack of pixels, each with the
	/// neighbour it tries next, takes the place of recursion, so a large pocket cannot overflow the
	/// call stack and pixels are still taken in the order of a recursive fill.
	/// </summary>
	void ProcessPixel(Pixel pixel)
	{
		Stack<KeyValuePair<Pixel, int>> pending = new Stack<KeyValuePair<Pixel, int>>();
		processedPixels[pixel.x, pixel.y] = true;
		pending.Push(new KeyValuePair<Pixel, int>(pixel, 0));
		while (pending.Count > 0)
		{
			// Each entry holds a pixel and the next direction to try: 0 up (y + 1), 1 right, 2
			// left, 3 down. A pixel resumed with 4 has no directions left and is dropped.
			pixel = pending.Peek().Key;
			int neighbour = pending.Pop().Value;
			Pixel newPixel = new Pixel();

			bool secondIsProcessed = false;
			if (neighbour <= 0)
			{
				newPixel.x = pixel.x;
				newPixel.y = pixel.y + 1;

				if (pixelIsValid(newPixel))
				{
					secondIsProcessed = processedPixels[newPixel.x, newPixel.y];
				}
				else
				{
					secondIsProcessed = true;
				}

				if (newPixel.y < splatHeight && !secondIsProcessed)
				{
					if (pixels[newPixel.x, newPixel.y].a > 0f ||
						(pixels[newPixel.x, newPixel.y].r < 0.1f && pixels[newPixel.x, newPixel.y].g < 0.1f && pixels[newPixel.x, newPixel.y].b < 0.1f))
					{
						if (newPixel.y > endY)
						{
							endY = newPixel.y;
						}

						pocketPixels.Add(newPixel);
						processedPixels[newPixel.x, newPixel.y] = true;
						// The current pixel is pushed back with the following direction before the
						// new pixel is pushed, so the new one is explored first and the old one
						// resumes afterwards. Marking the new pixel before pushing keeps it from
						// being queued twice.
						pending.Push(new KeyValuePair<Pixel, int>(pixel, 1));
						pending.Push(new KeyValuePair<Pixel, int>(newPixel, 0));
						continue;
					}

					else if (!secondIsProcessed)
					{
						processedPixels[newPixel.x, newPixel.y] = true;
					}
				}
				else if (!secondIsProcessed)
				{
					processedPixels[newPixel.x, newPixel.y] = true;
				}
			}

			secondIsProcessed = false;
			if (neighbour <= 1)
			{
				newPixel.x = pixel.x + 1;
				newPixel.y = pixel.y;

				if (pixelIsValid(newPixel))
				{
					secondIsProcessed = processedPixels[newPixel.x, newPixel.y];
				}
				else
				{
					secondIsProcessed = true;
				}

				if (newPixel.x < splatWidth && !secondIsProcessed)
				{
					if (pixels[newPixel.x, newPixel.y].a > 0f ||
						(pixels[newPixel.x, newPixel.y].r < 0.1f && pixels[newPixel.x, newPixel.y].g < 0.1f && pixels[newPixel.x, newPixel.y].b < 0.1f))
					{
						if (newPixel.x > endX)
						{
							endX = newPixel.x;
						}

						pocketPixels.Add(newPixel);
						processedPixels[newPixel.x, newPixel.y] = true;
						pending.Push(new KeyValuePair<Pixel, int>(pixel, 2));
						pending.Push(new KeyValuePair<Pixel, int>(newPixel, 0));
						continue;
					}

					else if (!secondIsProcessed)
					{
						processedPixels[newPixel.x, newPixel.y] = true;
					}
				}
				else if (!secondIsProcessed)
				{
					processedPixels[newPixel.x, newPixel.y] = true;
				}
			}

			secondIsProcessed = false;
			if (neighbour <= 2)
			{
				newPixel.x = pixel.x - 1;
				newPixel.y = pixel.y;

				if (pixelIsValid(newPixel))
				{
					secondIsProcessed = processedPixels[newPixel.x, newPixel.y];
				}
				else
				{
					secondIsProcessed = true;
				}

				if (newPixel.x > 0 && !secondIsProcessed)
				{
					if (pixels[newPixel.x, newPixel.y].a > 0f ||
						(pixels[newPixel.x, newPixel.y].r < 0.1f && pixels[newPixel.x, newPixel.y].g < 0.1f && pixels[newPixel.x, newPixel.y].b < 0.1f))
					{
						if (newPixel.x < startX)
						{
							startX = newPixel.x;
						}

						pocketPixels.Add(newPixel);
						processedPixels[newPixel.x, newPixel.y] = true;
						pending.Push(new KeyValuePair<Pixel, int>(pixel, 3));
						pending.Push(new KeyValuePair<Pixel, int>(newPixel, 0));
						continue;
					}

					else if (!secondIsProcessed)
					{
						processedPixels[newPixel.x, newPixel.y] = true;
					}
				}
				else if (!secondIsProcessed)
				{
					processedPixels[newPixel.x, newPixel.y] = true;
				}
			}

			secondIsProcessed = false;
			if (neighbour <= 3)
			{
				newPixel.x = pixel.x;
				newPixel.y = pixel.y - 1;

				if (pixelIsValid(newPixel))
				{
					secondIsProcessed = processedPixels[newPixel.x, newPixel.y];
				}
				else
				{
					secondIsProcessed = true;
				}

				if (newPixel.y > 0 && !secondIsProcessed)
				{
					if (pixels[newPixel.x, newPixel.y].a > 0f ||
						(pixels[newPixel.x, newPixel.y].r < 0.1f && pixels[newPixel.x, newPixel.y].g < 0.1f && pixels[newPixel.x, newPixel.y].b < 0.1f))
					{
						if (newPixel.y < startY)
						{
							startY = newPixel.y;
						}

						pocketPixels.Add(newPixel);
						processedPixels[newPixel.x, newPixel.y] = true;
						pending.Push(new KeyValuePair<Pixel, int>(pixel, 4));
						pending.Push(new KeyValuePair<Pixel, int>(newPixel, 0));
						continue;
					}

					else if (!secondIsProcessed)
					{
						processedPixels[newPixel.x, newPixel.y] = true;
					}
				}
				else if (!secondIsProcessed)
				{
					processedPixels[newPixel.x, newPixel.y] = true;
				}
			}
		}
	}
}
