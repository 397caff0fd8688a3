/*
 * Three price levels, numbered 0 to 2: none, one dollar, and one and a half dollars.
 */
namespace RagdollGame.SettingsSystem
{
	public enum PriceType
	{
		NO_PRICE,
		ONE_DOLLAR,
		ONE_AND_HALF_DOLLAR
	}
}
