/*
 * Holds one feature unlock as a name and an untyped value.
 */
namespace ValviTix.Services
{
    public class FeatureUnlock
    {
        public FeatureUnlock()
        {
        }

        public string Name { get; set; }

        public object Value { get; set; }
    }
}
