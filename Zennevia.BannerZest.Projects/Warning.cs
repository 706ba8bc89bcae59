/*
 * Holds a warning id and message; two warnings are equal when their ids match and the hash comes
 * from the id alone, so the message never affects comparisons or hashing.
 */
namespace Zennevia.BannerZest.Projects
{
    public class Warning : IWarning
    {
        public WarningIds Id { get; set; }
        public string Message { get; set; }

        public override bool Equals(object obj)
        {
            bool result = false;

            Warning warning = obj as Warning;
            if (warning != null)
            {
                result = this.Id == warning.Id;
            }

            return result;
        }

        public override int GetHashCode()
        {
            return this.Id.GetHashCode();
        }
    }
}
