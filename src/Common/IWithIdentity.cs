/*
 * Declares a read-only integer Id for objects that expose an identity.
 */
namespace CALVILIO.Common
{
	public interface IWithIdentity
	{
		int Id { get; }
	}
}
