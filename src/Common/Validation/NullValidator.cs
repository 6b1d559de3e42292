/*
 * Validator that accepts any entity: it returns a fresh, empty and therefore valid Notification.
 */
namespace CALVILIO.Common.Validation
{
    public class NullValidator<T> : IValidator<T>
    {
        public Notification Validate(T entity)
        {
            return new Notification();
        }
    }
}
