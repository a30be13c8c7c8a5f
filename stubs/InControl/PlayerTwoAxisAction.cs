// Stand-in for InControl's PlayerTwoAxisAction: an X/Y value made of four actions of a set
// (X = positive X - negative X, Y = positive Y - negative Y, kept within the unit circle).
using UnityEngine;

namespace InControl
{
	public class PlayerTwoAxisAction : TwoAxisInputControl
	{
		readonly PlayerAction m_NegativeX;
		readonly PlayerAction m_PositiveX;
		readonly PlayerAction m_NegativeY;
		readonly PlayerAction m_PositiveY;

		internal PlayerTwoAxisAction(PlayerActionSet owner, PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY, PlayerAction positiveY)
		{
			Owner = owner;
			m_NegativeX = negativeX;
			m_PositiveX = positiveX;
			m_NegativeY = negativeY;
			m_PositiveY = positiveY;
		}

		public PlayerActionSet Owner { get; private set; }

		internal void Update()
		{
			Vector2 value = new Vector2(m_PositiveX.Value - m_NegativeX.Value, m_PositiveY.Value - m_NegativeY.Value);
			if (value.sqrMagnitude > 1f)
				value = value.normalized;
			Commit(value);
		}
	}
}
