/*
 * Plain position and size of an ad, stored as four floats.
 */
namespace BradaVik.Ad
{
    public class AdRect
    {
        public float x;
        public float y;
        public float width;
        public float height;
    }
}
