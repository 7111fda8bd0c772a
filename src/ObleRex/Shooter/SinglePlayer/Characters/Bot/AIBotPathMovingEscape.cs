namespace ObleRex.Shooter.SinglePlayer.Characters.Bot
{
	/// <summary>
	/// The ground animals' AI: it behaves as the birds' one, under the name its callers use.
	/// </summary>
	public class AIBotPathMovingEscape : AIBotPathMovingEscapeForBirds
	{
	}
}
