/*
 * Declares validating an entity of type T into a Notification.
 */
namespace CALVILIO.Common.Validation
{
	public interface IValidator<T>
	{
		Notification Validate(T entity);
	}
}
