/*
 * Animates a tk2dTextMesh by corrupting a few positions of a message and gradually restoring them,
 * with an optional prefix and suffix around it. Scramble stores the settings and creates count
 * independent letters. Update then runs every frame while TextToScamble is set, and EndScramble
 * stops it by clearing that reference, which leaves the last text shown. Each letter scrambles
 * only its current position and restores it before moving on, so at most count positions differ
 * from the message at any time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ScrambleText : MonoBehaviour
{
	public tk2dTextMesh TextToScamble;

	[SerializeField]
	private string prefix;
	[SerializeField]
	private string suffix;
	[SerializeField]
	private string message;
	private string scrambledMessage = string.Empty;

	private float switchChance = 0.1f;
	private float switchDelay = 1f;

	[Serializable]
	public class ScrambledLetter
	{
		public int scrambledChar;
		public float waitDelay;
		public float waitTime;

		/// <summary>
		/// The random start index and the random first wait within delay keep letters from all
		/// firing on the same frame.
		/// </summary>
		public ScrambledLetter (int randomTo, float delay)
		{
			scrambledChar = UnityEngine.Random.Range (0, randomTo);
			waitDelay = delay;
			waitTime = UnityEngine.Random.Range (0f, delay);
		}
	}

	private List<ScrambledLetter> ScrambledLetters = new List<ScrambledLetter>();

	public void Scramble(tk2dTextMesh textMesh, string text, int count, float speed = 0.1f, float changeChance = 0.1f, float changeDelay = 1f, string prefix = "", string suffix = "")
	{
		TextToScamble = textMesh;
		message = text;
		this.prefix = prefix;
		this.suffix = suffix;
		switchChance = changeChance;
		switchDelay = changeDelay;
		scrambledMessage = message;

		ScrambledLetters.Clear();

		for( int j = 0; j < count; j++)
		{
			ScrambledLetters.Add(new ScrambledLetter( message.Length, speed));
		}
	}

	public void EndScramble()
	{
		TextToScamble = null;
	}

	private void Update()
	{
		if( TextToScamble != null)
		{
			char[] scrambled2 = scrambledMessage.ToCharArray();

			foreach ( ScrambledLetter letter in ScrambledLetters)
			{
				letter.waitTime -= Time.deltaTime;
				if( letter.waitTime < 0f)
				{
					letter.waitTime = letter.waitDelay;
					// Range(0,100) yields 0 to 99, so a changeChance of 0.1 restores a character
					// on 11 of 100 draws.
					if( UnityEngine.Random.Range(0,100) <= switchChance * 100f)
					{
						letter.waitTime = switchDelay;
						scrambled2[letter.scrambledChar] = message[letter.scrambledChar];
						letter.scrambledChar = UnityEngine.Random.Range(0, scrambled2.Length);
					}
					else
					{
						// Range(32,127) picks a printable ASCII code from 32 to 126, which is then
						// forced to upper case.
						scrambled2[letter.scrambledChar] = char.ToUpper(Convert.ToChar(UnityEngine.Random.Range(32, 127)));
					}
				}
			}

			scrambledMessage = new string(scrambled2);
			TextToScamble.text = prefix + scrambledMessage + suffix;
		}
	}

	private int GetNextRandomLetter( int max)
	{
		int ret = -1;
		do
		{
			ret = UnityEngine.Random.Range(0, max);
		} while( max < ScrambledLetters.Count && !ScrambledLetters.TrueForAll( letter => letter.scrambledChar != ret) );

		return ret;
	}

}
