/*
 * Holds one virtual good as a name and an untyped value.
 */
namespace ValviTix.Services
{
    public class VirtualGood
    {
        public VirtualGood()
        {
        }

        public string Name { get; set; }

        public object Value { get; set; }
    }
}
