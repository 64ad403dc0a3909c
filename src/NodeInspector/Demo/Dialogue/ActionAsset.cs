/*
 * Declares dialogue item kinds and the two owner roles, Actor and Opponent.
 */
using UnityEngine;

namespace NodeInspector.Demo.Dialogue
{
	public enum ItemType
	{
		Key,
		Persimmon,
		_SpokeWithBender
	}
	public enum Owner
	{
		Actor ,
		Opponent 
	}
}
