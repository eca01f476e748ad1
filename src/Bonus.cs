using UnityEngine;

/// <summary>
/// A bonus button of the bonus list.
/// </summary>
public class Bonus : MonoBehaviour
{
	public int BonusId;
	public BonusType bonusType;
	public bool isLegendary;

	public enum BonusType
	{
		LargeBall,
		SmallBall,
		LargePlayer,
		SmallPlayer,
		LargeGates,
		SmallGates,
		Injured,
		HeavyBall,
		Bounce,
		AddTime,
		Freezed,
		MoveReverse,
		Clone,
		Mixed,
		PowerKick,
		SpeedIncrease,
		SpeedDecrease,
		JumpIncrease,
		JumpDecrease
	}
}
