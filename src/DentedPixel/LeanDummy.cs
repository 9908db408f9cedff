/*
 * Declares an empty class in the DentedPixel namespace, with no members.
 */
using DentedPixel;

namespace DentedPixel
{
    public class LeanDummy
    {
    }
}
