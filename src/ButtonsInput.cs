/*
 * Holds the latest on-screen control input in static fields: setters called by UI handlers such as
 * ControlButtons store move, jump, kick and bonus values, and getters let other code read them.
 * The overloads that take a condition write or return only when it is true.
 */
using UnityEngine;

public static class ButtonsInput
{
	static int move;
	static bool jump;
	static bool kick;
	static bool kickUp;
	static bool isMoving;
	static bool blockJump;
	static int bonusId;

	public static void Move (int input)
	{
		move = input;
	}

	public static void Jump (bool input)
	{
		jump = input;
	}

	public static void Kick (bool input)
	{
		kick = input;
	}

	/// <summary>
	/// When condition is false the write is skipped and kick keeps its value.
	/// </summary>
	public static void Kick (bool input, bool condition)
	{
		if(condition == true)
			kick = input;
	}

	public static void KickUp (bool input)
	{
		kickUp = input;
	}

	public static void KickUp (bool input, bool condition)
	{
		if (condition == true)
			kickUp = input;
	}

	public static void TapBonus (int tappedBonusId)
	{
		bonusId = tappedBonusId;
	}

	public static int GetMoveValue ()
	{
		return move;
	}

	/// <summary>
	/// While blockJump is set, jump reads false whatever was pressed; each call writes the raw
	/// value to the Bolt console.
	/// </summary>
	public static bool GetJumpBool ()
	{
		if(blockJump == true)
		{
			BoltConsole.Write("jump: " + jump.ToString() + " block: true");
			return false;
		}

		BoltConsole.Write("jump: " + jump.ToString() + " block: false");
		return jump;
	}

	public static bool GetKickBool()
	{
		return kick;
	}

	public static bool GetKickBool(bool condition)
	{
		if(condition == true)
			return kick;
		else
			return false;
	}

	public static bool GetKickUpBool()
	{
		return kickUp;
	}

	public static bool GetKickUpBool(bool condition)
	{
		if(condition == true)
			return kickUp;
		else
			return false;
	}

	/// <summary>
	/// Returns the id stored by TapBonus; the argument does not affect the result.
	/// </summary>
	public static int GetBonus(int bonusId)
	{
		return ButtonsInput.bonusId;
	}

	public static void SetKickBool(bool input)
	{
		kick = input;
	}

	public static void SetKickUpBool(bool input)
	{
		kickUp = input;
	}

	public static void SetJumpBool(bool input)
	{
		jump = input;
	}

	public static void SetBlockJump(bool input)
	{
		blockJump = input;
	}
}
