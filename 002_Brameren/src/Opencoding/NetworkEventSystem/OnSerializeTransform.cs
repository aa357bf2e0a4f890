/*
 * Transform serialize options, explicit values 0 to 4, with All the highest.
 */
namespace Opencoding.NetworkEventSystem
{
	public enum OnSerializeTransform
	{
		OnlyPosition = 0,
		OnlyRotation = 1,
		OnlyScale = 2,
		PositionAndRotation = 3,
		All = 4,
	}

}
