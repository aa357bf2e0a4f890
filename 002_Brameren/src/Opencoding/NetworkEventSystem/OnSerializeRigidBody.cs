/*
 * Rigidbody serialize options, explicit values 0 to 2, with All the widest.
 */
namespace Opencoding.NetworkEventSystem
{
	public enum OnSerializeRigidBody
	{
		OnlyVelocity = 0,			
		OnlyAngularVelocity = 1,	
		All = 2,					
	}
}
