/*
 * Asset holding the array of playable characters.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewPlayerCardDatabase", menuName = "Game Data/Player Card Database")]
public class PlayerCardDatabase : ScriptableObject
{
    public PlayerCharacter[] characters;
}
