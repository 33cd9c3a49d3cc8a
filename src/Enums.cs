/*
 * Enumerations for message dialogs, overall game state and the two play modes.
 */
using UnityEngine;

public class Enums : MonoBehaviour {

	public enum MessageType
	{
		Exit, OK, Selling
	}

	public enum GameState
	{
		loading, menu, start, play, paused, gameOver
	}

	public enum GameMode
	{
		street, stadium
	}

}
